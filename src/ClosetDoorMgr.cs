/*
 * Lets the user restyle closet doors. A selection listener on doors, closet floors and closet
 * ceilings fills a PartContent with the door's current texture and material and opens the common
 * attribute panel. Attribute messages for PartType.coverTheDoor then come back in. A material
 * change puts the new texture straight onto the door's mesh renderers. A model change loads a new
 * door model asynchronously, and LoadDoorCpl resizes it to the old door's bounds, swaps it in and
 * registers it in the closet's boards dictionary and in doorAndTex.
 */
using System.Collections.Generic;
using UnityEngine;
using Alchemy;
using Newtonsoft.Json;
using script.common;

public class ClosetDoorMgr
{
    /// <summary>
    /// Carries the old door, its closet and the requested texture through the asynchronous model
    /// load, so LoadDoorCpl knows what to replace and where to register the result.
    /// </summary>
    public class DoorData
    {
        public GameObject closet;
        public GameObject oldDoor;
        public Texture2D newDoorTex;
    }
    /// <summary>
    /// 门对应的纹理
    /// </summary>
    Dictionary<GameObject, Texture2D> doorAndTex = new Dictionary<GameObject, Texture2D>();
    /// <summary>
    /// Each new instance adds its own listeners and message handler, so every ClosetDoorMgr created
    /// reacts to the same selections and messages.
    /// </summary>
    public ClosetDoorMgr()
    {
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.Door);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetFloor);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetCeil);
        GameMessage<MessageDef.PartAttrStruct>.msgHandler += ChangeDoorAttrMsg;
    }

    /// <summary>
    /// Messages for any other part type, or any other attribute type, are ignored.
    /// </summary>
    private void ChangeDoorAttrMsg(MessageDef.PartAttrStruct _data)
    {
        if (_data.arg_partType == PartType.coverTheDoor)
        {
            switch (_data.arg_attrType)
            {
                case AttrType.converTheDoorMaterial:
                    ChangeTexture(_data);
                    break;
                case AttrType.doorModel:
                    ChangeModel(_data);
                    break;
            }
        }
    }

    /// <summary>
    /// A door target is retextured directly. A floor or ceiling target retextures every door among
    /// its direct children.
    /// </summary>
    private void ChangeTexture(MessageDef.PartAttrStruct _data)
    {
        GameObject closet = _data.arg_attr.obj;
        BoxData tempData = ClosetTools.GetData(closet);
        switch (tempData.type)
        {
            case BoxType.Door:
                {
                    GameObject door = tempData.box;
                    foreach (Transform box in tempData.box.transform)
                    {
                        // Handle children keep their own material, so only the door panels get the
                        // new texture.
                        if (!box.name.Contains("Handle"))
                        {
                            if (box.GetComponent<MeshRenderer>() != null)
                            {
                                box.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D;
                            }
                        }
                    }
                }
                break;
            case BoxType.ClosetCeil:
            case BoxType.ClosetFloor:
                {
                    foreach (Transform item in closet.transform)
                    {
                        BoxData dictmp = ClosetTools.GetData(item.gameObject);
                        if (dictmp != null && dictmp.type == BoxType.Door)
                        {
                            // SerachDoorMR returns the door itself if it has a MeshRenderer, or
                            // else its first non-handle child with one.
                            var tmpdoor = SerachDoorMR(item.gameObject) as GameObject;
                            tmpdoor.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D;
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Starts one model download per affected door. The replacement happens later in LoadDoorCpl,
    /// not when this method returns.
    /// </summary>
    private void ChangeModel(MessageDef.PartAttrStruct _data)
    {
        GameObject closet = _data.arg_attr.obj;
        BoxData tempData = ClosetTools.GetData(closet);
        switch (tempData.type)
        {
            case BoxType.Door:
                {
                    DoorData doorData = new DoorData();
                    doorData.oldDoor = tempData.box;
                    // For a directly selected door, the closet is taken to be the door's transform
                    // parent.
                    doorData.closet = tempData.box.transform.parent.gameObject;
                    doorData.newDoorTex = _data.arg_attr.texture2D;
                    AssetDownloadMgr.LoadModel(IUrl.goods_info + _data.arg_attr.id, LoadDoorCpl, doorData);
                }
                break;
            case BoxType.ClosetCeil:
            case BoxType.ClosetFloor:
                {
                    foreach (Transform item in closet.transform)
                    {
                        BoxData dictmp = ClosetTools.GetData(item.gameObject);
                        if (dictmp != null && dictmp.type == BoxType.Door)
                        {
                            var tmpdoor = item.gameObject;
                            DoorData doorData = new DoorData();
                            doorData.oldDoor = tmpdoor;
                            doorData.closet = closet;
                            doorData.newDoorTex = _data.arg_attr.texture2D;
                            // Each door gets its own DoorData, so each loaded copy replaces the
                            // right door even when several loads finish in any order.
                            AssetDownloadMgr.LoadModel(IUrl.goods_info + _data.arg_attr.id, LoadDoorCpl, doorData);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Runs when a door model has loaded. If the old door was destroyed in the meantime, Unity's
    /// overloaded null check fails and the new model is destroyed instead of being placed.
    /// </summary>
    void LoadDoorCpl(GameObject door, object data)
    {
        DoorData doorData = data as DoorData;
        if (doorData.oldDoor != null)
        {
            GameObject neewdoor = door;
            GameObject olddoor = doorData.oldDoor;
            // The old door's rotation is reset first, so its bounds are measured unrotated and
            // match the frame the new door will use.
            olddoor.transform.rotation = Quaternion.identity;

            Vector3 oldSize = SpaceAlgrim.GetBoundSize(olddoor, olddoor.transform.rotation);
            Vector3 newSize = SpaceAlgrim.GetBoundSize(neewdoor, neewdoor.transform.rotation);

            // itemScale is the new model's size at a scale of one. For example, newSize (4,2,0.2)
            // at localScale (2,2,2) gives itemScale (2,1,0.1). With oldSize (2,1,0.1) the
            // resulting scale is (1,1,1), so the new door fills exactly the old door's box.
            Vector3 itemScale = new Vector3(newSize.x / neewdoor.transform.localScale.x, newSize.y / neewdoor.transform.localScale.y, newSize.z / neewdoor.transform.localScale.z);
            Vector3 scale = new Vector3(oldSize.x / itemScale.x, oldSize.y / itemScale.y, oldSize.z / itemScale.z);

            neewdoor.transform.position = olddoor.transform.position;
            neewdoor.transform.localScale = scale;
            // SetParent keeps the world position by default, so the position copied above survives
            // the reparenting. The local rotation is then zeroed relative to the closet.
            neewdoor.transform.SetParent(olddoor.transform.parent);
            neewdoor.transform.localRotation = Quaternion.identity;

            GameObject.Destroy(olddoor);

            neewdoor.gameObject.layer = ClosetTools.NTL("Board");
            BoxData boardType = new BoxData();
            boardType.box = neewdoor;
            boardType.type = BoxType.Door;
            // Registers the new door as a Door board of its closet so later selections of the
            // floor or ceiling find it. This needs the closet to already be a key in dicClosets.
            ClosetTools.dicClosets[doorData.closet].boards.Add(neewdoor, boardType);
            // Dictionary.Add throws if this door object is already a key.
            doorAndTex.Add(neewdoor, doorData.newDoorTex);

        }
        else
        {
            GameObject.Destroy(door);
        }

    }
    /// <summary>
    /// 点击门
    /// </summary>
    /// <param name="obj"></param>
    void SelectionEvt(GameObject obj)
    {
        BoxData tempData = ClosetTools.GetData(obj);
        switch (tempData.type)
        {
            case BoxType.Door:
                // Opens the panel only when the current selection is not this door's parent.
                if (SelectionMgr.selectedObj.transform != obj.transform.parent)
                {
                    PartContent part = new PartContent();
                    part.type = PartType.coverTheDoor;

                    AttrData styleData = new AttrData();
                    styleData.obj = obj;
                    // The style and the material entries both read the texture from the door's
                    // first rendering mesh.
                    styleData.texture2D = SerachDoorMR(obj).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                    styleData.name = "样式";

                    part.attrDic.Add(AttrType.coverTheDoorStyle, styleData);

                    AttrData metetialData = new AttrData();
                    metetialData.obj = obj;
                    Material tempMat = SerachDoorMR(obj).GetComponent<MeshRenderer>().material;
                    metetialData.texture2D = tempMat.mainTexture as Texture2D;
                    metetialData.name = tempMat.name;

                    part.attrDic.Add(AttrType.converTheDoorMaterial, metetialData);
                    CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(false, null, false, null, part));
                }
                break;
            case BoxType.ClosetFloor:
            case BoxType.ClosetCeil:
                // Destroyed doors are gathered here and removed after the loop, because a
                // dictionary cannot be changed while it is being enumerated.
                List<GameObject> needRemove = new List<GameObject>();
                foreach (KeyValuePair<GameObject, BoxData> item in tempData.boards)
                {
                    if (item.Value.type == BoxType.Door)
                    {
                        // Unity's overloaded == reports destroyed objects as null, but the key
                        // reference itself still exists, so it can be removed later.
                        if (item.Key == null)
                        {
                            needRemove.Add(item.Key);
                            continue;
                        }
                        PartContent part = new PartContent();
                        part.type = PartType.coverTheDoor;

                        AttrData styleData = new AttrData();
                        styleData.obj = obj;
                        styleData.texture2D = SerachDoorMR(item.Key).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                        styleData.name = "样式";

                        part.attrDic.Add(AttrType.coverTheDoorStyle, styleData);

                        AttrData metetialData = new AttrData();
                        metetialData.obj = obj;
                        Material tempMat = SerachDoorMR(item.Key).GetComponent<MeshRenderer>().material;
                        metetialData.texture2D = tempMat.mainTexture as Texture2D;
                        metetialData.name = tempMat.name;

                        part.attrDic.Add(AttrType.converTheDoorMaterial, metetialData);
                        // Only the floor and ceiling path offers the doorModel attribute. Its obj
                        // is the floor or ceiling, which sends ChangeModel down its loop over all
                        // doors.
                        part.attrDic.Add(AttrType.doorModel, new AttrData { obj = obj, texture2D = styleData.texture2D, name = "门板" });

                        AttrData handleMaterialData = new AttrData();
                        foreach (Transform door in item.Key.transform)
                        {
                            if (door.name.Contains("Handle"))
                            {
                                handleMaterialData.obj = obj;
                                Material handleMat = null;
                                // A handle with children takes the material of its last child that
                                // has a MeshRenderer. A handle without children uses its own
                                // renderer.
                                if (door.childCount > 0)
                                {
                                    foreach (Transform handleC in door)
                                    {
                                        if (handleC.GetComponent<MeshRenderer>())
                                        {
                                            handleMat = handleC.GetComponent<MeshRenderer>().material;
                                        }
                                    }
                                }
                                else
                                {
                                    handleMat = door.GetComponent<MeshRenderer>().material;
                                }
                                handleMaterialData.texture2D = handleMat.mainTexture as Texture2D;

                                handleMaterialData.name = handleMat.name;
                                // The indexer is used instead of Add, so with several handle
                                // children the last one wins without a duplicate-key error.
                                part.attrDic[AttrType.handleStyle] = handleMaterialData;
                            }
                        }
                        CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(false, null, false, null, part));
                        // The panel is built from the first live door only. Destroyed entries that
                        // come after it are not collected on this pass.
                        break;
                    }
                }
                foreach (var item in needRemove)
                {
                    tempData.boards.Remove(item);
                }
                break;
            default:
                break;
        }
    }

    void CreateUITexture(GameObject obj)
    {
    }
    /// <summary>
    /// Treats a child as a handle when any underscore-separated part of its name equals "handle",
    /// ignoring case. Returns null when neither the object nor any non-handle child has a
    /// MeshRenderer.
    /// </summary>
    static GameObject SerachDoorMR(GameObject obj)
    {
        if (obj.GetComponent<MeshRenderer>() != null)
        {
            return obj;
        }
        else
        {
            foreach (Transform item in obj.transform)
            {
                string[] tmps = item.name.Split('_');//寻找符合p_handle的名字
                if (!System.Array.Exists(tmps, s => s.ToLower() == "handle"))//不区别大小写
                {
                    if (item.GetComponent<MeshRenderer>() != null)
                    {
                        return item.gameObject;
                    }
                }
            }
            return null;
        }
    }

}
