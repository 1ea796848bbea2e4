/*
 * Tracks material attributes for closet parts and shows them in the common attribute window.
 * Selecting a ClosetFloor, ClosetCeil, Board or Frame object opens the window with that part's
 * current texture. A PartAttrStruct message for a cabinet part stores the new attribute through
 * GetAttrData and applies its texture: to the object itself for a board, or to each direct board
 * child for the container types. dicObjAttrData is the static per-object cache shared by
 * GetAttrData and SetData.
 */
using System.Collections.Generic;
using UnityEngine;
using Alchemy;
using MessageDef;

public class ClosetAttrMgr
{
    public ClosetAttrMgr()
    {
        GameMessage<MessageDef.PartAttrStruct>.msgHandler += ChangeClosetTexture;

        // One SelectionEvt serves four box types; it branches on the type read from
        // ClosetTools.GetData.
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetFloor);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetCeil);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.Board);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.Frame);
    }
    /// <summary>
    /// Container types are added here by GetAttrData, boards only by SetData.
    /// </summary>
    static Dictionary<GameObject, PartContent> dicObjAttrData = new Dictionary<GameObject, PartContent>();
    public static PartContent GetAttrData(GameObject obj,BoxType type)
    {
        PartContent data = null;
        switch (type)
        {
            case BoxType.Frame:
            case BoxType.ClosetCeil:
            case BoxType.ClosetFloor:
                data = new PartContent();
                // When cached, the loop returns the cached entry on its first pass and breaks. A
                // cached object with no children never enters the loop and gets the fresh empty
                // PartContent instead.
                if (dicObjAttrData.ContainsKey(obj))
                {
                    for (int i = 0; i < obj.transform.childCount; i++)
                    {
                        GameObject child = obj.transform.GetChild(i).gameObject;
                        if (dicObjAttrData.ContainsKey(obj))
                        {
                            data = dicObjAttrData[obj];
                        }
                        else
                        {
                            PartContent partData = CreateChildData(obj, type);
                            dicObjAttrData.Add(obj, partData);
                            data = partData;
                        }
                        break;
                    }
                }
                else
                {
                    // CreateChildData reads child 0 for these types, so the object needs at least
                    // one child.
                    PartContent partData = CreateChildData(obj, type);
                    dicObjAttrData.Add(obj, partData);
                    data = partData;
                }
                break;
                case BoxType.Board:
                if(dicObjAttrData.ContainsKey(obj))
                {
                    data = dicObjAttrData[obj];
                }
                else
                {
                    // Built but not cached, so each call for an unsaved board rebuilds from its
                    // current texture.
                    data = CreateChildData(obj,type);
                }
                break;
        }
        return data;
    }
    public static void SetData(PartContent data,BoxType type)
    {
        // The key is SelectionMgr's last selected object, not anything in data, so the call must
        // come while that selection is current.
        GameObject obj = SelectionMgr.lastSelectedObj;
        switch(type)
        {
            case BoxType.Frame:
                case BoxType.ClosetCeil:
                case BoxType.ClosetFloor:
                break;
            case BoxType.Board:
                 // The indexer adds or overwrites, so repeated saves keep one entry per board.
                 dicObjAttrData[obj] = data;
                break;
        }
    }
    private void ChangeClosetTexture(MessageDef.PartAttrStruct _data)
    {
        if (_data.arg_partType == PartType.cabinet)
        {
            GameObject obj = _data.arg_attr.obj;
            BoxData data = ClosetTools.GetData(obj);
            PartContent content = GetAttrData(obj, data.type);
            // Replaces any earlier value for this attribute type.
            content.attrDic[_data.arg_attrType] = _data.arg_attr;
            switch (data.type)
            {
                case BoxType.Board:
                    // Renderer.material gives this renderer its own material copy, so only this
                    // board changes.
                    obj.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D;
                    break;
                case BoxType.Frame:
                    case BoxType.ClosetCeil:
                    case BoxType.ClosetFloor:
                    // Only direct children typed Board that have a MeshRenderer receive the
                    // texture.
                    for(int i = 0;i < obj.transform.childCount;i++)
                    {
                        Transform child = obj.transform.GetChild(i);
                        BoxType type = ClosetTools.GetData(child.gameObject).type;
                        if(type == BoxType.Board)
                        {
                            MeshRenderer renderer = child.GetComponent<MeshRenderer>();
                            if(renderer)
                            {
                                renderer.material.mainTexture = _data.arg_attr.texture2D;
                            }
                        }
                    }
                break;
            }
        }
    }
    /// <summary>
    /// 当选择物体变化、执行时，打开相应属性列表
    /// </summary>
    private void SelectionEvt(GameObject obj)
    {
        BoxData data = ClosetTools.GetData(obj);
        switch (data.type)
        {
            case BoxType.Frame:
                case BoxType.ClosetCeil:
                case BoxType.ClosetFloor:
                // The first Board entry supplies the shown texture and the loop breaks, so at most
                // one window opens and none if no entry is a Board; attr.obj is the container, not
                // that board.
                foreach(var gp in data.boards)
                {
                    if(gp.Value.type == BoxType.Board)
                    {
                        PartContent content = new PartContent();
                        content.type = PartType.cabinet;
                        AttrData attr = new AttrData();
                        attr.obj = obj;
                        attr.name = "板件";
                        attr.texture2D = gp.Key.GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                        content.attrDic.Add(AttrType.material, attr);
                        CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(false, null, false, null, content, null, null,"0"));
                        break;
                    }
                }
                break;
            case BoxType.Board:
                PartContent _content = new PartContent();
                _content.type = PartType.cabinet;
                AttrData _attr = new AttrData();
                _attr.obj = obj;
                _attr.name = "板件";
                // Without a MeshRenderer the texture is left unset and the window still opens.
                if (obj.GetComponent<MeshRenderer>())
                {
                    _attr.texture2D = obj.GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                }
                _content.attrDic.Add(AttrType.material, _attr);
                CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(false, null, false, null, _content, null, null,"0"));
                break;
        }
    }
    private static PartContent CreateChildData(GameObject _obj,BoxType type)
    {
        // For container types the texture is read from the first child.
        GameObject obj = type == BoxType.Board ? _obj : _obj.transform.GetChild(0).gameObject;
        PartContent content = new PartContent();
        content.type = PartType.cabinet;

        AttrData attr = new AttrData();
        attr.id = "ffff";
        attr.index = 1;
        attr.name = "aaa";
        MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
        if (renderer)
        {
            // The as cast yields null when the main texture is not a Texture2D.
            attr.texture2D = renderer.material.mainTexture as Texture2D;
        }

        content.attrDic.Add(AttrType.material, attr);
        return content;
    }
}
