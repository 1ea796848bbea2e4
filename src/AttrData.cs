/*
 * The attributes of a cabinet part as the attribute panels show and change them.
 * AttrData is one attribute value: the picked catalogue item (index, name, id, its image) and the
 * object it applies to. PartContent holds the attribute values of one part, by attribute.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttrData
{
    public int index;
    public string name;
    /// <summary> Catalogue id of the picked item (a number in text). </summary>
    public string id;
    public Texture2D texture2D;
    public GameObject obj;
}

public class PartContent
{
    public PartType type;
    public Dictionary<AttrType, AttrData> attrDic = new Dictionary<AttrType, AttrData>();
}
