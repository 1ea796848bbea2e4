/*
 * The history of what the user did to the placed goods: each placement, move, copy or removal
 * appends a record, oldest first: the kind of the action as a number (HistroyData.type, "0" = a
 * good was added, see MgrType) and the name of the good's object.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class HistroyData
{
    public string type;
    public string objName;
}

public static class HistroyRecodMgr
{
    /// <summary> build: a good was added; normal: moved or changed; copy: copied; destroy: removed. </summary>
    public enum MgrType { build, normal, copy, destroy }

    public static List<HistroyData> HistroyRecodList = new List<HistroyData>();

    public static void RecodData(string objName, object obj, JsonData json, string state, string face,
        Vector3 pos, Vector3 scale, Vector3 euler, string type, MgrType kind)
    {
        HistroyRecodList.Add(new HistroyData
        {
            type = ((int)kind).ToString(),
            objName = objName,
        });
    }
}
