/*
 * The history of what the user did to the placed goods: each placement, move, copy or removal
 * appends a record, oldest first. HistroyData.type is the kind of the action as a number
 * ("0" = a good was added, see MgrType); layer is the good's layer code.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class HistroyData
{
    public string type;
    public string objName;
    public JsonData json;
    public string state;
    public string face;
    public string layer;
    public Vector3 pos;
    public Vector3 scale;
    public Vector3 euler;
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
            json = json,
            state = state,
            face = face,
            layer = type,
            pos = pos,
            scale = scale,
            euler = euler,
        });
    }
}
