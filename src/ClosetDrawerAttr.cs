/*
 * Keeps drawer attributes in step between the scene and the common attribute panel. The
 * constructor subscribes one selection handler for drawers, floor sections and ceiling sections,
 * plus one handler for part-attribute messages. When something is selected, SelectionEvt reads
 * textures and material names from the drawer's meshes into a PartContent and opens the panel with
 * it. When a drawer attribute message arrives, ChangeDrawerTexture writes its texture onto the
 * boards of the target drawer, or onto the boards of each drawer directly under a floor or ceiling
 * section.
 */
using Alchemy;
using System;
using System.Collections.Generic;
using UnityEngine;
using MessageDef;

/// <summary>
/// Holds no state of its own; all work happens in the two handlers wired up by the constructor,
/// which read ClosetTools box data and write mesh materials.
/// </summary>
public class ClosetDrawerAttr
{
    /// <summary>
    /// Each new instance adds another set of subscriptions, so with two instances every handler
    /// would run twice per event.
    /// </summary>
    public ClosetDrawerAttr()
    {
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.Drawer);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetFloor);
        SelectionMgr.AddSelectionEvtListener(SelectionEvt, BoxType.ClosetCeil);
        GameMessage<PartAttrStruct>.msgHandler += ChangeDrawerTexture;
    }
    /// <summary>
    /// 改变柜抽皮肤
    /// </summary>
    private void ChangeDrawerTexture(PartAttrStruct _data)
    {
        // Attribute messages for any other part type are ignored here.
        if (_data.arg_partType == PartType.drawer)
        {
            GameObject obj = _data.arg_attr.obj;
            BoxData data = ClosetTools.GetData(obj);
            // A drawer target gets the texture on each of its boards. A floor or ceiling section
            // instead passes it to the boards of each direct child whose box type is Drawer and
            // skips its other children, so drawers nested deeper than one level are not reached.
            switch (data.type)
            {
                case BoxType.Drawer:
                    foreach (KeyValuePair<GameObject, BoxData> item in data.boards)
                    {
                        // In Unity, reading .material gives each renderer its own material
                        // instance, so setting mainTexture changes only this board and not others
                        // that share the original material.
                        item.Value.box.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D as Texture;
                    }
                    break;
                case BoxType.ClosetCeil:
                    // Only direct transform children are walked, and ClosetTools.GetData is looked
                    // up on each one.
                    foreach (Transform item in obj.transform)
                    {
                        BoxData dataS = ClosetTools.GetData(item.gameObject);
                        switch (dataS.type)
                        {
                            case BoxType.Drawer:
                                foreach (KeyValuePair<GameObject, BoxData> item2 in dataS.boards)
                                {
                                    item2.Value.box.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D as Texture;
                                }
                                break;
                        }
                    }
                    break;
                // Same walk as the ceiling case, applied to a floor section's direct children.
                case BoxType.ClosetFloor:
                    foreach (Transform item in obj.transform)
                    {
                        BoxData dataS = ClosetTools.GetData(item.gameObject);
                        switch (dataS.type)
                        {
                            case BoxType.Drawer:
                                foreach (KeyValuePair<GameObject, BoxData> item2 in dataS.boards)
                                {
                                    item2.Value.box.GetComponent<MeshRenderer>().material.mainTexture = _data.arg_attr.texture2D as Texture;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 选择事件
    /// </summary>
    ///<param name="obj">选择的柜子</param>
    void SelectionEvt(GameObject obj)
    {
        // A drawer opens the panel for itself; a floor or ceiling section opens it for the first
        // drawer found among its boards.
        BoxData boxData = ClosetTools.GetData(obj);
        switch (boxData.type)
        {
            case BoxType.Drawer:
                // When this holds, no panel is opened for the drawer.
                if (SelectionMgr.selectedObj.transform == obj.transform.parent)
                {
                    // 如果 选择对象和父对象一致 说明该对象为子级 并不是正在选择的
                }
                else
                {
                    // Four entries are built in a fixed order: style, material, surface style and
                    // surface plate. Each key is added with Add, so a key must not repeat.
                    PartContent partContent = new PartContent();
                    partContent.type = PartType.drawer;
                    //平板抽屉
                    AttrData doorFlatDrawerStyle = new AttrData();
                    doorFlatDrawerStyle.obj = obj;
                    doorFlatDrawerStyle.name = "平板抽屉";
                    // GetChild(0) expects the drawer's first child to carry a MeshRenderer. The
                    // style and surface-style entries reuse that child's texture and differ only
                    // in their name strings.
                    doorFlatDrawerStyle.texture2D = obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                    partContent.attrDic.Add(AttrType.drawerStyle, doorFlatDrawerStyle);
                    //材质
                    AttrData material = new AttrData();
                    material.obj = obj;
                    Material tempMat = obj.transform.GetChild(0).GetComponent<MeshRenderer>().material;
                    material.texture2D = tempMat.mainTexture as Texture2D;
                    material.name = tempMat.name;
                    partContent.attrDic.Add(AttrType.material, material);
                    //轴面样式
                    AttrData doorSurfaceStyle = new AttrData();
                    doorSurfaceStyle.obj = obj;
                    doorSurfaceStyle.name = "平板轴面";
                    doorSurfaceStyle.texture2D = obj.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                    partContent.attrDic.Add(AttrType.coverTheDoorStyle, doorSurfaceStyle);
                    //轴骨板
                    AttrData surfacePlate = new AttrData();
                    surfacePlate.obj = obj;
                    Material surfacePlateMat = null;
                    // If several children are named "choutimenban", the last one visited sets the
                    // material.
                    foreach (Transform item in obj.transform)
                    {
                        if (item.name == "choutimenban")
                        {
                            surfacePlateMat = item.transform.GetComponent<MeshRenderer>().material;
                        }
                    }
                    surfacePlate.texture2D = surfacePlateMat.mainTexture as Texture2D;
                    surfacePlate.name = surfacePlateMat.name;
                    partContent.attrDic.Add(AttrType.converTheDoorMaterial, surfacePlate);
                    // PartContent goes in the fifth argument. ClosetHandleMgr opens the same panel
                    // with a handle object in the sixth argument instead.
                    CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(
                        false, null, false, null, partContent, null, null, "0", null));
                }
                break;
            case BoxType.ClosetCeil:
            case BoxType.ClosetFloor:
                // Only the first Drawer board is used, because the break after opening the panel
                // ends the loop. A section holding three drawers therefore shows the attributes of
                // whichever drawer comes first in boards.
                foreach (var item in boxData.boards)
                {
                    if (item.Value.type == BoxType.Drawer)
                    {
                        PartContent partContent = new PartContent();
                        partContent.type = PartType.drawer;
                        //平板抽屉
                        AttrData doorFlatDrawerStyle = new AttrData();
                        // obj here is the selected section, while the textures below are read from
                        // the drawer (item.Key).
                        doorFlatDrawerStyle.obj = obj;
                        doorFlatDrawerStyle.name = "平板抽屉";
                        doorFlatDrawerStyle.texture2D = item.Key.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                        partContent.attrDic.Add(AttrType.drawerStyle, doorFlatDrawerStyle);
                        //材质
                        AttrData material = new AttrData();
                        material.obj = obj;
                        Material tempMat = item.Key.transform.GetChild(0).GetComponent<MeshRenderer>().material;
                        material.texture2D = tempMat.mainTexture as Texture2D;
                        material.name = tempMat.name;
                        partContent.attrDic.Add(AttrType.material, material);
                        //轴面样式
                        AttrData doorSurfaceStyle = new AttrData();
                        doorSurfaceStyle.obj = obj;
                        doorSurfaceStyle.name = "平板轴面";
                        doorSurfaceStyle.texture2D = item.Key.transform.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                        partContent.attrDic.Add(AttrType.coverTheDoorStyle, doorSurfaceStyle);
                        //轴骨板
                        AttrData surfacePlate = new AttrData();
                        surfacePlate.obj = obj;
                        Material surfacePlateMat = null;
                        foreach (Transform items in item.Key.transform)
                        {
                            if (items.name == "choutimenban")
                            {
                                surfacePlateMat = items.transform.GetComponent<MeshRenderer>().material;
                            }
                        }
                        surfacePlate.texture2D = surfacePlateMat.mainTexture as Texture2D;
                        surfacePlate.name = surfacePlateMat.name;
                        partContent.attrDic.Add(AttrType.converTheDoorMaterial, surfacePlate);

                        // Filled only if some child of the drawer has "Handle" in its name;
                        // otherwise no handleStyle entry is added.
                        AttrData handleAttr = new AttrData();

                        foreach (Transform items in item.Key.transform)
                        {
                            if (items.name.Contains("Handle"))
                            {
                                handleAttr.obj = obj;
                                Material surfacePlateMats = null;
                                // A handle with children takes the material of its last child that
                                // has a MeshRenderer; a handle without children uses its own
                                // renderer.
                                if (items.childCount > 0)
                                {
                                    foreach (Transform temp in items)
                                    {
                                        if (temp.GetComponent<MeshRenderer>())
                                        {
                                            surfacePlateMats = temp.GetComponent<MeshRenderer>().material;
                                        }
                                    }
                                }
                                else
                                {
                                    surfacePlateMats = items.GetComponent<MeshRenderer>().material;
                                }

                                handleAttr.texture2D = surfacePlateMats.mainTexture as Texture2D;
                                handleAttr.name = surfacePlateMats.name;
                                // Uses the indexer rather than Add because several children may
                                // match "Handle": each later match overwrites the entry, where a
                                // second Add would throw.
                                partContent.attrDic[AttrType.handleStyle] = handleAttr;
                            }
                        }

                        CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(
                            false, null, false, null, partContent, null, null, "0", null));
                        break;
                    }
                }
                break;
        }
    }
}
