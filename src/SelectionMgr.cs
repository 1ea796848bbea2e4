/*
 * Handles selection of closet pieces on every frame once InitialSelectionMgr hooks UpdateEvtHdl. A
 * left press raycasts the Board layer, or Board and Closet in closet mode, and picks the hit or
 * its parent. It outlines the pick, calls SelectingObjEvt and the per-type callbacks and opens the
 * attribute panel. A release shows the open button for doors and drawers, and Delete destroys the
 * selection. Loaded objects are dropped at the mouse, layered by type and kept in allObjs for
 * Clear. Selections sit on layer 0 while layerSaver holds their old layers.
 */
using System;
using System.Collections.Generic;
using Alchemy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using script.common;

/// <summary>
/// 选择对象管理
/// </summary>
public class SelectionMgr
{
    /// <summary>
    /// Holds the most recently constructed instance unless it is replaced through the setter.
    /// </summary>
    private static SelectionMgr instance;   //实例

    public delegate void SelectionCallback(GameObject selection);
    /// <summary>
    /// Static, so registrations are shared by all instances and outlive UnInitialSelectionMgr.
    /// </summary>
    private static Dictionary<BoxType, List<SelectionCallback>> dicCallback = new Dictionary<BoxType, List<SelectionCallback>>();
    public bool couldSelected;
    public bool couldAddHandle = true;
    /// <summary>
    /// True after LoadedObjEvtHdl places an object; while it is set a press over UI still goes on
    /// to the raycast, and the next left release clears it.
    /// </summary>
    public bool isLoadedObj;

    public static GameObject selectedObj;   //所在选择的物体

    public static GameObject lastSelectedObj;

    public static GameObject selectedFrame;

    public static GameObject selectedCupboard;

    public List<GameObject> allObjs = new List<GameObject>();
    public static Action<GameObject> SelectingObjEvt;

    #region initialize
    /// <summary>
    /// Original layers of objects that ChangeChildsLayer moved to layer 0, read back when
    /// restoring.
    /// </summary>
    private Dictionary<GameObject, int> layerSaver = new Dictionary<GameObject, int>();
    /// <summary>
    /// 1 from a left press until its release, 0 otherwise; a loaded object arriving while it is 0
    /// is destroyed.
    /// </summary>
    private int mouseState = 0;
    private float fix;
    public SelectionMgr()
    {
        instance = this;
    }


    public static SelectionMgr Instance
    {
        set
        {
            instance = value;
        }
        get
        {
            return instance;
        }
    }

    public void InitialSelectionMgr()
    {
        // Removing before adding keeps repeated initialisation from subscribing a handler twice.
        UFrame.UpdateEvt -= UpdateEvtHdl;
        UFrame.UpdateEvt += UpdateEvtHdl;
        YiGui_BanJianDownLoad.LoadedObjEvt -= LoadedObjEvtHdl;
        YiGui_BanJianDownLoad.LoadedObjEvt += LoadedObjEvtHdl;

        SystemEvt.CleanData -= Clear;
        SystemEvt.CleanData += Clear;
    }

    public void UnInitialSelectionMgr()
    {
        UFrame.UpdateEvt -= UpdateEvtHdl;
        CommonUtils.SetDel(false, null);
        YiGui_BanJianDownLoad.LoadedObjEvt -= LoadedObjEvtHdl;

        SystemEvt.CleanData -= Clear;
        BoundsLine.CancelAllDraw();
    }
    #endregion

    #region other Func

    /// <summary>
    /// Callbacks keep registration order; a callback added twice is called twice.
    /// </summary>
    public static void AddSelectionEvtListener(SelectionCallback callback, BoxType type)
    {
        if (dicCallback.ContainsKey(type))
            dicCallback[type].Add(callback);
        else
        {
            dicCallback.Add(type, new List<SelectionCallback>());
            dicCallback[type].Add(callback);
        }
    }

    /// <summary>
    /// 每帧监听
    /// </summary>
    void UpdateEvtHdl()
    {
        AttachMgr.dragDir = AttachMgr.GetInputDirection();
        // Runs while Delete is held; once the object is destroyed Unity's null check on
        // selectedObj fails on later frames, so each piece is removed once.
        if (Input.GetKey(KeyCode.Delete) && selectedObj)
        {
            #region 被删除板子处理

            BoxData boxData = null;
            if (ClosetTools.dicClosets.ContainsKey(selectedObj))
            {
                boxData = ClosetTools.dicClosets[selectedObj];
            }

            // A DoorFrame takes its partner door, referenced by hasClone, with it.
            if (boxData != null && boxData.type == BoxType.DoorFrame)
            {
                if (boxData.hasClone)
                {
                    ClosetTools.dicClosets.Remove(boxData.hasClone);
                    UnityEngine.Object.Destroy(boxData.hasClone);
                }
            }

            ClosetTools.dicClosets.Remove(selectedObj);
            UnityEngine.Object.Destroy(selectedObj);

            #endregion
        }

        // Scrolling hides both the delete prompt and the open button; a right click hides only the
        // prompt.
        if (Input.mouseScrollDelta.y != 0)
        {
            CommonUtils.SetDel(false, null);
            UI_OpenDoor.Show(false, UI_OpenDoor.ShowPos.MousePos);
        }
        if (Input.GetMouseButtonDown(1))
        {
            CommonUtils.SetDel(false, null);
        }

        // The press is handled before the release, so a click within one frame selects first and
        // then decides the open button.
        PointDown();
        PointUp();

    }

    void DelCreateObj(GameObject gameObject)
    {
        UnityEngine.Object.Destroy(gameObject);
        CommonUtils.SetDel(false, null);
    }

    /// <summary>
    /// 鼠标按下流程
    /// </summary>
    void PointDown()
    {
        if (new QuickKeyCtr().KeyDown(KeyCode.Mouse0))
        {
            RaycastHit hit;
            // State is reset before the UI check, so mouseState is 1 even for a press on UI, which
            // keeps an object that finishes loading during that press.
            fix = 0;
            mouseState = 1;
            ClosetDrag.isAttached = false;
            //点击了 UGUI 或 加载的对象中
            if (EventSystem.current.IsPointerOverGameObject() && !isLoadedObj)
            {
                return;
            }
            Define.SelectStatus mode = Define.selectModel;
            int layer = 0;
            if (mode == Define.SelectStatus.Board)
            {
                layer = 1 << ClosetTools.NTL("Board");
            }
            else
            {
                layer = 1 << ClosetTools.NTL("Board") | 1 << ClosetTools.NTL("Closet");
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, layer))
            {
                // A hit on these tags only offers the delete prompt, which destroys the hit
                // object; the selection is left unchanged.
                switch (hit.collider.tag)
                {
                    case "ClosetQianDang":
                    case "ClosetBoard":
                    case "ClosetDingXian":
                    case "ClosetJiaoXian":
                        {
                            CommonUtils.SetDel(true, () =>
                            {
                                DelCreateObj(hit.collider.gameObject);
                            });
                            return;
                        }
                    default:
                        break;
                }

                couldSelected = false;
                BoxData boarddata = ClosetTools.GetData(hit.collider.gameObject);
                if (mode == Define.SelectStatus.Board)
                {
                    selectedObj = hit.collider.gameObject;
                }
                else
                {
                    // In closet mode a plain Board with a parent selects the parent, so clicking
                    // one board picks its whole cabinet; other types and unparented objects are
                    // picked directly.
                    Transform parObj = hit.collider.transform.parent;
                    if (parObj)
                    {
                        if (boarddata.type != BoxType.Board)
                        {
                            selectedObj = hit.collider.gameObject;
                        }
                        else
                        {
                            selectedObj = parObj.gameObject;
                        }
                    }
                    else
                    {
                        selectedObj = hit.collider.gameObject;
                    }
                }
                MBaseEvent.Instane.CubeObj = selectedObj;

                ClosetScale.offGround = CabinetData.GetOffground(selectedObj.name); //设置离地距离是否要调整

                // The previous selection's layers are restored before the new save; the new
                // selection is restored too in case it was still on layer 0.
                if (lastSelectedObj != null)
                {
                    ChangeChildsLayer(lastSelectedObj, false);
                }
                //选中样式
                ChangeChildsLayer(selectedObj, false);
                // With multi-select on, clicking an object already in dicPrepare removes it,
                // otherwise its bounds are drawn; without multi-select all other outlines are
                // cleared first.
                if (Message_Deal.m_selectModel)//如果 多选按钮按下
                {
                    if (BoundsLine.dicPrepare.ContainsKey(selectedObj))
                    {
                        BoundsLine.dicPrepare.Remove(selectedObj);
                    }
                    else
                    {
                        BoundsLine.DrawLine(selectedObj, UnityEngine.Color.blue);
                    }
                    ClosetTools.AddTopLineCabinet(selectedObj.name, selectedObj);
                }
                else
                {
                    BoundsLine.CancelAllDraw();
                    BoundsLine.DrawLine(selectedObj, UnityEngine.Color.blue);
                }
                ClosetTools.AddTopLineCabinet(selectedObj.name, selectedObj);



                //添加一个道具过程描边
                layerSaver.Clear();
                ChangeChildsLayer(selectedObj, true);

                if (SelectingObjEvt != null)
                {
                    SelectingObjEvt(selectedObj);
                }

                //处理点开的是否是门框
                BoxType type = ClosetTools.GetData(selectedObj).type;
                if (type == BoxType.Frame)
                {
                    selectedFrame = selectedObj;

                    YiMenMgr.UImgr(true);                    
                }
                else if (type == BoxType.KitchenBox)
                {
                    selectedCupboard = selectedObj;
                }
                else
                {
                    YiMenMgr.UImgr(false);
                }

                bool havedoor = false;
                if (type == BoxType.Door)
                {
                    havedoor = true;
                }

                //判断是不是开启边缘属性页面
                BoxData tempData = ClosetTools.GetData(selectedObj);

                CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(true), true);
                CommInter.OnOpenWindow(PanelName.UICommonAttribute,
                   new UICommonAttributeData(false, tempData.name, havedoor), true);

                // The lists are cleared on every hit, so outside closet mode they stay empty.
                UI_OpenDoor.doorList.Clear();
                UI_OpenDrawer.drawerList.Clear();

                List<GameObject> myCallbackObj = new List<GameObject>();

                // Child colliders are sorted by name: pingbanmen or Door goes to the door list,
                // chouti_ to the drawer list, and a name matching both goes to both.
                if (mode == Define.SelectStatus.Closet)
                {
                    BoxCollider[] arr = selectedObj.transform.GetComponentsInChildren<BoxCollider>();

                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i].name.Contains("pingbanmen") || arr[i].name.Contains("Door"))
                        {
                            UI_OpenDoor.doorList.Add(arr[i].gameObject);
                        }
                        if (arr[i].name.Contains("chouti_"))
                        {
                            UI_OpenDrawer.drawerList.Add(arr[i].gameObject);
                        }
                    }
                    // couldAddHandle is false only while the callbacks below run for a closet with
                    // more than one door or drawer; it is reset to true after them.
                    if (UI_OpenDoor.doorList.Count > 1 || UI_OpenDrawer.drawerList.Count > 1)
                    {
                        couldAddHandle = false;
                    }

                    // Each Door and Drawer listener is called once per listed child, and
                    // myCallbackObj collects those children so the type callbacks below can skip
                    // them.
                    if (dicCallback.ContainsKey(BoxType.Door))
                    {
                        foreach (var item in dicCallback[BoxType.Door])
                        {
                            for (int i = 0; i < UI_OpenDoor.doorList.Count; i++)
                            {
                                item(UI_OpenDoor.doorList[i]);
                                if (!myCallbackObj.Contains(UI_OpenDoor.doorList[i])) //去掉重复的
                                {
                                    myCallbackObj.Add(UI_OpenDoor.doorList[i]);
                                }
                            }
                        }
                    }

                    if (dicCallback.ContainsKey(BoxType.Drawer))
                    {
                        foreach (var item in dicCallback[BoxType.Drawer])
                        {
                            for (int i = 0; i < UI_OpenDrawer.drawerList.Count; i++)
                            {
                                item(UI_OpenDrawer.drawerList[i]);
                                if (!myCallbackObj.Contains(UI_OpenDrawer.drawerList[i])) //去掉已经回调过的
                                {
                                    myCallbackObj.Add(UI_OpenDrawer.drawerList[i]);
                                }
                            }
                        }
                    }
                }


                // isHandle turns false when selectedObj is in myCallbackObj, so an object already
                // given door or drawer callbacks is not called again.
                if (dicCallback.ContainsKey(type))
                {
                    bool isHandle = true;
                    foreach (var item in dicCallback[type])
                    {
                        isHandle = true;
                        //去掉重复的回调
                        foreach (var item2 in myCallbackObj)
                        {
                            if (selectedObj == item2)
                            {
                                isHandle = false;
                            }
                        }
                        if (isHandle)
                        {
                            item(selectedObj);
                        }

                    }
                }
                couldAddHandle = true;

                OpenGLOutLine ortline = null;
                // The outline is only set up outside multi-select; the component is added once and
                // reused, and selectedObj is non-null here, so ortline is set before the switch.
                if (!Message_Deal.m_selectModel)
                {
                    if (selectedObj != null)
                    {
                        GameObject lineShow;
                        lineShow = selectedObj;
                        if (!lineShow.GetComponent<OpenGLOutLine>())
                        {
                            lineShow.AddComponent<OpenGLOutLine>();
                        }
                        ortline = lineShow.GetComponent<OpenGLOutLine>();
                        ortline.MGLType = StrokeMgr.GLType.STROKE_RAY_INPUT;
                        ortline.CabinetType = StrokeMgr.CabinetType.HOME_CUSTOMIZATION;
                        ortline.enabled = true;
                    }
                    // Ceiling, floor, frame and pillar are drawn by vertex, boards and board
                    // groups by centre; other types keep the component's current setting.
                    switch (type)
                    {
                        case BoxType.ClosetCeil:
                        case BoxType.ClosetFloor:
                        case BoxType.Frame:
                        case BoxType.Pillar:
                            ortline.DrawLineWay = StrokeMgr.DrawLineWay.Vertex;
                            break;
                        case BoxType.Board:
                            ortline.DrawLineWay = StrokeMgr.DrawLineWay.Center;
                            break;
                        case BoxType.GroupBoards:
                            ortline.DrawLineWay = StrokeMgr.DrawLineWay.Center;
                            break;
                        default:
                            break;
                    }
                }

            }
            else
            {
                // A press that hits nothing clears the selection: the open button, outlines and
                // attribute panel go, and the old object's saved layers return.
                UI_OpenDoor.Show(false, UI_OpenDoor.ShowPos.MousePos);
                BoundsLine.CancelAllDraw();
                CommInter.OnCloseWindow(PanelName.UICommonAttribute);
                ChangeChildsLayer(selectedObj, false);
                selectedObj = null;
                MBaseEvent.Instane.CubeObj = null;
            }
            // After a miss this becomes null, so the next press has no previous object to restore.
            lastSelectedObj = selectedObj;
        }
    }

    void PointUp()
    {
        if (Input.GetMouseButtonUp(0))
        {
            couldSelected = false;
            UI_OpenDoor.Show(false, UI_OpenDoor.ShowPos.MousePos);
            // Restoring on release means layer 0 lasts only while the button is held; the open
            // button shows only for a registered Door or Drawer.
            ChangeChildsLayer(selectedObj, false);
            if (selectedObj && ClosetTools.dicClosets.ContainsKey(selectedObj))
            {
                var boxData = ClosetTools.dicClosets[selectedObj];
                switch (boxData.type)
                {
                    case BoxType.Door:
                    case BoxType.Drawer:
                        UI_OpenDoor.Show(true, UI_OpenDoor.ShowPos.MousePos);
                        break;
                    default:
                        UI_OpenDoor.Show(false, UI_OpenDoor.ShowPos.MousePos);
                        break;
                }
            }
            mouseState = 0;
            // The UI bypass in PointDown ends with this release.
            isLoadedObj = false;
        }
    }

    void LoadedObjEvtHdl(GameObject obj)
    {

        // An object that finishes loading after the release, or with no press yet, is destroyed
        // rather than placed.
        if (mouseState == 0)
        {
            UnityEngine.Object.Destroy(obj);
            return;
        }
        if (!obj)
        {
            return;
        }

        // The object goes to the floor or wall point under the mouse, or the origin on a miss,
        // then rises by half its reported height; a height of 2.4 lifts y by 1.2.
        obj.transform.position = GetMouse3DPos();
        Vector3 objPos = obj.transform.position;
        objPos.y += SpaceAlgrim.GetBoundSize(obj, Quaternion.identity).y / 2;
        obj.transform.position = objPos;

        // Layers are set by type before the save below, so layerSaver stores those layers and not
        // the model's own.
        ObjLoadCplAndPointUp(obj);

        ChangeChildsLayer(selectedObj, false);

        selectedObj = obj;   //所在选择的物体
        if (Message_Deal.m_selectModel)//如果 多选按钮按下
        {
            BoundsLine.DrawLine(selectedObj, UnityEngine.Color.blue);
        }
        else
        {
            BoundsLine.CancelAllDraw();
            BoundsLine.DrawLine(selectedObj, UnityEngine.Color.blue);
        }
        //添加一个道具过程描边
        layerSaver.Clear();
        ChangeChildsLayer(selectedObj, true);

        if (SelectingObjEvt != null)
        {
            SelectingObjEvt(obj);
        }

        isLoadedObj = true;

        //添加缓存
        allObjs.Add(obj);
    }

    /// <summary>
    /// 物体加载、点击完成处理
    /// </summary>
    /// <param name="obj"></param>
    void ObjLoadCplAndPointUp(GameObject obj)
    {
        // Every child board gets the Board layer and the object itself Frame, Closet or Board by
        // type; a child with a destroyed key is skipped.
        BoxData data = ClosetTools.GetData(obj);
        if (data.boards != null)
        {
            foreach (var item in data.boards)
            {
                if (!item.Key)
                {
                    continue;
                }
                item.Value.box.layer = LayerMask.NameToLayer("Board");
            }
        }
        switch (data.type)
        {
            case BoxType.Frame:
                data.box.layer = LayerMask.NameToLayer("Frame");
                break;
            case BoxType.ClosetCeil:
            case BoxType.ClosetFloor:
            case BoxType.GroupBoards:
            case BoxType.Lintel:
            case BoxType.KitchenBox:
            case BoxType.KitchenCeil:
                data.box.layer = LayerMask.NameToLayer("Closet");
                break;
            case BoxType.Board:
            case BoxType.Drawer:
            case BoxType.Door:
            case BoxType.Pillar:
                data.box.layer = LayerMask.NameToLayer("Board");
                break;
            default:
                // A type not listed keeps its layer and is only logged.
                UFrame.ZDebug("该 物体类型 没有定义 Layer 处理______", data.box);
                break;
        }
    }
    #endregion
    #region Utils
    /// <summary>
    /// 返回鼠标对应世界坐标
    /// </summary>
    /// <returns></returns>
    public static Vector3 GetMouse3DPos()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        Vector3 pos = new Vector3();
        // Only floor and wall layers count; with no hit the zero vector is returned.
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << ClosetTools.NTL("FloorLayer") | 1 << ClosetTools.NTL("WallLayer")))
        {
            pos = hit.point;
        }
        return pos;
    }
    /// <summary>
    /// 返回鼠标对应碰撞体的射线数据
    /// </summary>
    /// <returns></returns>
    public static RaycastHit GetHitFromMouse(string layer)
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The Raycast result is not checked; on a miss the default RaycastHit comes back, whose
        // collider is null.
        Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << ClosetTools.NTL(layer));
        return hit;
    }

    /// <summary>
    /// 描边
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="save"></param>
    void ChangeChildsLayer(GameObject obj, bool save)
    {
        if (!obj)
            return;
        if (save)
        {
            // The root keeps its first saved layer if saved twice, but children are added without
            // that check, so a save needs layerSaver free of them; both callers clear it first.
            if (!layerSaver.ContainsKey(obj))
            {
                layerSaver.Add(obj, obj.layer);
            }
            obj.layer = 0;
        }
        else
        {
            if (layerSaver.ContainsKey(obj))
            {
                obj.layer = layerSaver[obj];
            }
        }
        foreach (Transform child in obj.transform)
        {
            if (save)
            {
                layerSaver.Add(child.gameObject, child.gameObject.layer);
                child.gameObject.layer = 0;
            }
            else
            {
                if (layerSaver.ContainsKey(child.gameObject))
                {
                    child.gameObject.layer = layerSaver[child.gameObject];
                }
            }

            // Recursion reaches grandchildren; a restore touches only objects with a saved layer,
            // so anything never saved keeps its layer.
            if (child.transform.childCount > 0)
            {
                ChangeChildsLayer(child.gameObject, save);
            }
        }
    }

    public void Clear()
    {
        // Only for the YiGui pay project or at the LOGIN engine state are placed objects destroyed
        // and removed from CabinetObjsDic by name; otherwise allObjs is kept.
        if (EnumList.payProject == EnumList.PayProjec.YiGui || EnumList.m_EngineState == EnumList.EngineType.LOGIN)
        {
            foreach (var item in allObjs)
            {
                if (item) CabinetData.CabinetObjsDic.Remove(item.name);
                UnityEngine.Object.Destroy(item);
            }
            allObjs.Clear();
        }
    }
    #endregion

}
