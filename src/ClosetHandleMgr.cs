/*
 * Tracks the handle fitted to each door or drawer board and applies handle edits coming from the
 * attribute panel. The static dicHandle maps a board to the OnEditHandle that holds its handle
 * object and its position, angle and offset settings. Selecting a door or drawer opens the panel
 * with that entry. Edit messages then move, replace or delete the handle, and an add request is
 * stored in lastHandleData until the downloaded model arrives in LoadHandleCpl. The static loaders
 * swap in downloaded handles, door boards or drawers across a list of objects, which
 * UpdateHandleData can collect from the current selection, and they move dicHandle entries to the
 * new objects.
 */
using Alchemy;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MessageDef;

public class ClosetHandleMgr
{
    /// <summary>
    /// Static, so it is shared by every instance and by the static loaders. Keys are board objects,
    /// so an entry is lost unless a loader re-keys it when its board is replaced.
    /// </summary>
    public static Dictionary<GameObject, OnEditHandle> dicHandle = new Dictionary<GameObject, OnEditHandle>();

    /// <summary>
    /// 添加把手成功后的回调
    /// </summary>
    public static Action<GameObject /*原始对象（平板抽屉 or 门）*/, GameObject /*克隆出来的对象（加入把手之后的新的对象）*/> AddHandleEvt;
    /// <summary>
    /// Bundles a handle with its texture, position, style and application set; TransitionToObjs and
    /// TransitionToData convert it to and from a five-slot array.
    /// </summary>
    private class HandleData
    {
        public GameObject handle;
        public Texture2D tex;
        public YiGuiSystem.AnZhuangPosition pos;
        public YiGuiSystem.AnZhuangStyle style;
        public YiGuiSystem.ApplicationSet set;
    }
    /// <summary>
    /// Doors and drawers share SelectedChanged. AddHandleEvt is static, so every instance adds
    /// AddHandleEvtHdl to it, and a second instance would make each raise try to add the same key
    /// twice.
    /// </summary>
    public ClosetHandleMgr()
    {
        SelectionMgr.AddSelectionEvtListener(SelectedChanged, BoxType.Door);
        SelectionMgr.AddSelectionEvtListener(SelectedChanged, BoxType.Drawer);

        SelectionMgr.SelectingObjEvt += SelectingObjEvtHdl;
        GameMessage<OnEditHandle>.msgHandler += HandleValChanged;

        AddHandleEvt += AddHandleEvtHdl;
    }
    /// <summary>
    /// 选择对象改变
    /// </summary>
    void SelectedChanged(GameObject door)
    {
        // A board with no entry passes null, so the panel opens with no current handle. Here the
        // third argument is true and the handle goes in the sixth slot.
        OnEditHandle handle = null;
        if (dicHandle.ContainsKey(door))
        {
            handle = dicHandle[door];
        }
        CommInter.OnOpenWindow(PanelName.UICommonAttribute, new UICommonAttributeData(
                        false, null, true, null, null, handle, null, "0", null));
    }
    /// <summary>
    /// 当前进行选择的对象改变 getmouse down
    /// </summary>
    void SelectingObjEvtHdl(GameObject obj)
    {
        // CreateBshouUI(false) is called for any object that is not a registered Door, including
        // objects missing from dicClosets.
        if (Alchemy.ClosetTools.dicClosets.ContainsKey(obj))
        {
            var tea = Alchemy.ClosetTools.dicClosets[obj];
            if (tea.type != BoxType.Door)
            {
                YiGui_BaShou.CreateBshouUI(false);
            }
        }
        else
        {
            YiGui_BaShou.CreateBshouUI(false);
        }
    }
    /// <summary>
    /// 当前把手的属性改变
    /// </summary>
    void HandleValChanged(OnEditHandle newData)
    {
        switch (newData.arg_type)
        {
            case EditHandleType.editor:
                // Requires dicHandle to have an entry for the selected object; the indexer throws
                // KeyNotFoundException otherwise. The settings are stored even when the entry has
                // no handle object.
                OnEditHandle data = dicHandle[SelectionMgr.selectedObj];
                if (data.arg_obj)
                {
                    data.arg_obj.transform.position = Get9Pos(SelectionMgr.selectedObj, data.arg_obj, newData.arg_position);
                    // The offset is rotated into the door's orientation and scaled by 0.001, so an
                    // arg_dist of (20,0,0) shifts the handle 0.02 units along the door's rotated x
                    // axis.
                    data.arg_obj.transform.position += SelectionMgr.selectedObj.transform.rotation * (Vector3)newData.arg_dist * 0.001f;
                    data.arg_obj.transform.localEulerAngles = new Vector3(0, 0, newData.arg_angle);
                }

                data.arg_angle = newData.arg_angle;
                data.arg_dist = newData.arg_dist;
                data.arg_position = newData.arg_position;
                break;
            case EditHandleType.add:
                // 需要根据data中的id创建把手
                lastHandleData = newData;
                string url = script.common.IUrl.goods_info + newData.arg_id;
                AssetDownloadMgr.LoadModel(url, LoadHandleCpl, SelectionMgr.selectedObj);
                break;
            case EditHandleType.delete:
                // Same precondition as the editor case: without an entry for the selected object
                // the indexer throws.
                OnEditHandle handle = dicHandle[SelectionMgr.selectedObj];
                UnityEngine.Object.Destroy(handle.arg_obj);
                dicHandle.Remove(SelectionMgr.selectedObj);
                break;
            default:
                break;
        }
    }
    public OnEditHandle lastHandleData;
    private void LoadHandleCpl(GameObject handle, object data)
    {
        // data is the object selected when the add request was made, which was passed to
        // LoadModel. Any existing handle object on it is destroyed and its entry reused; otherwise
        // a fresh entry is created.
        GameObject target = data as GameObject;
        OnEditHandle handleData = null;
        if (dicHandle.ContainsKey(target))
        {
            handleData = dicHandle[target];
        }
        if (handleData != null)
        {
            UnityEngine.Object.Destroy(handleData.arg_obj);
        }
        else
        {
            // Assigns handleData inside the Add call so the lines below fill the same stored
            // instance.
            dicHandle.Add(target, handleData = new OnEditHandle());
        }

        handleData.arg_obj = handle;
        handleData.arg_rawImg = lastHandleData.arg_rawImg;
        // Get9Pos also parents the handle under the target. The stored arg_dist is not applied
        // here, only position and angle.
        handleData.arg_obj.transform.position = Get9Pos(target, handleData.arg_obj, lastHandleData.arg_position);
        handleData.arg_obj.transform.localEulerAngles = new Vector3(0, 0, lastHandleData.arg_angle);
        handleData.arg_position = lastHandleData.arg_position;
        handleData.arg_angle = lastHandleData.arg_angle;
    }
    /// <summary>
    /// 加载对应模型
    /// </summary>
    /// <param name="url">模型资源的路径</param>
    /// <param name="handleData">柜体大小的平板对象</param>
    public static void LoadHanldeModelAll(string url, List<GameObject> handleData, AttrType attrType)
    {
        // The handle and cover-door paths download once and clone the model per list entry. The
        // drawer path downloads once per item because LoadDrawerAll places the downloaded object
        // itself rather than a clone.
        if (attrType == AttrType.handleStyle)
        {
            AssetDownloadMgr.LoadModel(url, LoadHandleAll, handleData);
        }
        else if (attrType == AttrType.coverTheDoorStyle)
        {
            AssetDownloadMgr.LoadModel(url, LoadCoverDoorAll, handleData);
        }
        else if (attrType == AttrType.drawerStyle)
        {
            foreach (var item in handleData)
            {
                AssetDownloadMgr.LoadModel(url, LoadDrawerAll, item);
            }
        }
    }
    /// <summary>
    /// 加载把手，将所有到平板上的把手替换成要求的把手
    /// </summary>
    /// <param name="handle"></param>
    /// <param name="data"></param>
    static void LoadHandleAll(GameObject handle, object data)
    {
        // Only the first collider named with "Handle" on each board is replaced because of the
        // break. The clone takes the old handle's pose and parent. An existing dicHandle entry for
        // the board is replaced with one holding only the new object, so its position, angle and
        // offset settings are dropped.
        List<GameObject> handleData = data as List<GameObject>;
        List<GameObject> oldHandle = new List<GameObject>();
        for (int i = 0; i < handleData.Count; i++)
        {
            Collider[] colliders = handleData[i].GetComponentsInChildren<Collider>();

            foreach (Collider item in colliders)
            {
                if (item.name.Contains("Handle"))
                {
                    GameObject webHandle = UnityEngine.Object.Instantiate(handle);
                    webHandle.transform.position = item.transform.position;
                    webHandle.transform.rotation = item.transform.rotation;
                    webHandle.transform.SetParent(item.transform.parent);
                    oldHandle.Add(item.gameObject);
                    if (dicHandle.ContainsKey(handleData[i]))
                    {
                        dicHandle.Remove(handleData[i]);
                        dicHandle.Add(handleData[i], new OnEditHandle(){ arg_obj = webHandle });
                    }
                    break;
                }
            }
        }
        //通过上边的遍历 已经新创建了相同个数的把手到对应的平板上了
        //将之前平板下的把手全部销毁
        foreach (var item in oldHandle)
        {
            UnityEngine.Object.Destroy(item);
        }
        oldHandle.Clear();
        // The downloaded model only serves as the template for the clones and is removed
        // afterwards.
        UnityEngine.Object.Destroy(handle);
    }
    public static List<GameObject> handleParentList = new List<GameObject>();
    public static void UpdateHandleData(PartType type)
    {
        // The list is rebuilt from scratch on each call; for any part type other than coverTheDoor
        // or drawer it stays empty. Needs a non-null selection.
        handleParentList.Clear();
        if (type == PartType.coverTheDoor)
        {
            Collider[] colliders = SelectionMgr.selectedObj.GetComponentsInChildren<Collider>();
            foreach (Collider item in colliders)
            {
                if (item.name.Contains("pingbanmen"))
                {
                    handleParentList.Add(item.gameObject);
                }
            }
        }
        else if (type == PartType.drawer)
        {
            Collider[] colliders = SelectionMgr.selectedObj.GetComponentsInChildren<Collider>();
            foreach (Collider item in colliders)
            {
                if (item.name.Contains("chouti_"))
                {
                    handleParentList.Add(item.gameObject);
                }
            }
        }
    }
    /// <summary>
    /// 当是轴门时进行加载（更换选项在非移门基础上挪动）
    /// </summary>
    /// <param name="coverDoor"></param>
    /// <param name="data"></param>
    static void LoadCoverDoorAll(GameObject coverDoor, object data)
    {
        // Each listed board is replaced by a clone of the downloaded door with the same pose and
        // parent, rescaled to the old board's collider size.
        List<GameObject> handleData = data as List<GameObject>;
        foreach (var item in handleData)
        {
            //根据之前获取到全部要替换为的对象 并进行赋值
            GameObject webHandle = UnityEngine.Object.Instantiate(coverDoor);
            webHandle.transform.position = item.transform.position;
            webHandle.transform.rotation = item.transform.rotation;
            webHandle.transform.parent = item.transform.parent;
            BoxCollider itemCollider = item.GetComponent<BoxCollider>();
            BoxCollider webCollider = webHandle.GetComponent<BoxCollider>();
            Vector3 webScale = webHandle.transform.localScale;
            //处理缩放关系（由于缩放问题导致大小出现错误）
            webScale.x = itemCollider.size.x * item.transform.localScale.x / webCollider.size.x;
            webScale.y = itemCollider.size.y * item.transform.localScale.y / webCollider.size.y;
            webScale.z = itemCollider.size.z * item.transform.localScale.z / webCollider.size.z;
            webHandle.transform.localScale = webScale;

            Collider[] colliders = item.GetComponentsInChildren<Collider>();

            foreach (Collider collider in colliders)
            {
                // Handles are moved under the new board before the old one is destroyed, so they
                // survive the swap.
                if (collider.name.Contains("Handle"))
                {
                    collider.transform.SetParent(webHandle.transform);
                }
            }

            // Moves the existing entry to the new board so that later selection of the new board
            // still finds its handle data.
            if (dicHandle.ContainsKey(item))
            {
                OnEditHandle moved = dicHandle[item];
                dicHandle.Remove(item);
                dicHandle[webHandle] = moved;
            }

            UnityEngine.Object.Destroy(item);
        }
        UnityEngine.Object.Destroy(coverDoor);
    }

    /// <summary>
    /// 当抽屉皮肤改变时 加载响应对象进行替换
    /// </summary>
    /// <param name="drawer"></param>
    /// <param name="data"></param>
    static void LoadDrawerAll(GameObject drawer, object data)
    {
        // No clone is made: the downloaded drawer takes the place of the item, with a scale
        // computed the same way as in LoadCoverDoorAll.
        GameObject webHandle = drawer;

        GameObject item = data as GameObject;
        webHandle.transform.position = item.transform.position;
        webHandle.transform.rotation = item.transform.rotation;
        webHandle.transform.parent = item.transform.parent;

        BoxCollider itemCollider = item.GetComponent<BoxCollider>();
        BoxCollider webCollider = webHandle.GetComponent<BoxCollider>();
        Vector3 webScale = webHandle.transform.localScale;
        Vector3 itemScale = webHandle.transform.localScale;
        webScale.x = itemCollider.size.x * item.transform.localScale.x / webCollider.size.x;
        webScale.y = itemCollider.size.y * item.transform.localScale.y / webCollider.size.y;
        webScale.z = itemCollider.size.z * item.transform.localScale.z / webCollider.size.z;
        webHandle.transform.localScale = webScale;

        UnityEngine.Object.Destroy(item);
    }

    /// <summary>
    /// 克隆回来的对象完成把手绑定
    /// </summary>
    /// <param name="parent">原始对象</param>
    /// <param name="handle">克隆出来的对象</param>
    private void AddHandleEvtHdl(GameObject parent, GameObject handle)
    {
        // Add throws if the original object already has an entry.
        dicHandle.Add(parent, new OnEditHandle() { arg_obj = handle });
    }

    Vector3 GetDegree(YiGuiSystem.AnZhuangStyle style)
    {
        // Horizontal turns the handle 90 degrees about z; any other style returns a zero vector.
        switch (style)
        {
            case YiGuiSystem.AnZhuangStyle.Horizontal:
                return new Vector3(0, 0, 90);
            case YiGuiSystem.AnZhuangStyle.Vertical:
                return new Vector3(0, 0, 0);
            default:
                return default;
        }
    }

    Vector3 Get9Pos(GameObject door, GameObject handle, YiGuiSystem.AnZhuangPosition part)
    {
        // Side effect: the handle is parented under the door before its position is computed.
        SidePos temp = Alchemy.ClosetTools.GetSidePos(door, true);
        handle.transform.SetParent(door.transform);
        Vector3 result = new Vector3();
        try
        {
            // Raises the z face by half the handle's depth so it sits on the surface. If the root
            // has no MeshRenderer, the access throws, the exception is caught and logged, and z
            // stays at the face.
            temp.zPlus += handle.GetComponent<MeshRenderer>().bounds.size.z / 2;
        }
        catch
        {
            UFrame.ZDebug("该把手 是多层级模型");
        }
        // Midpoint between the two sides; with xMinus -0.2 and xPlus 0.2, xHalf is 0. Edge
        // positions are inset by 0.06, so Left becomes 0.14.
        float xHalf = (temp.xPlus - temp.xMinus) / 2 + temp.xMinus;
        float yHalf = (temp.yPlus - temp.yMinus) / 2 + temp.yMinus;
        switch (part)
        {
            case YiGuiSystem.AnZhuangPosition.Center:
                result = new Vector3(xHalf, yHalf, temp.zPlus);
                break;
            case YiGuiSystem.AnZhuangPosition.Down:
                result = new Vector3(xHalf, temp.yMinus, temp.zPlus);
                result.y += 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.Left:
                result = new Vector3(temp.xPlus, yHalf, temp.zPlus);
                result.x -= 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.LeftDown:
                result = new Vector3(temp.xPlus, temp.yMinus, temp.zPlus);
                result.x -= 0.06f;
                result.y += 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.LeftUp:
                result = new Vector3(temp.xPlus, temp.yPlus, temp.zPlus);
                result.x -= 0.06f;
                result.y -= 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.Right:
                result = new Vector3(temp.xMinus, yHalf, temp.zPlus);
                result.x += 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.RightDown:
                result = new Vector3(temp.xMinus, temp.yMinus, temp.zPlus);
                result.x += 0.06f;
                result.y += 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.RightUp:
                result = new Vector3(temp.xMinus, temp.yPlus, temp.zPlus);
                result.x += 0.06f;
                result.y -= 0.06f;
                break;
            case YiGuiSystem.AnZhuangPosition.Up:
                result = new Vector3(xHalf, temp.yPlus, temp.zPlus);
                result.y -= 0.06f;
                break;
            default:
                break;
        }
        // Callers assign the returned value directly to the handle's world position. An unlisted
        // position leaves result at zero before this call.
        return SpaceAlgrim.RoByMtx(result, door.transform.rotation);
    }

    object[] TransitionToObjs(HandleData data)
    {
        // The slot order here must match the order TransitionToData reads back.
        object[] result = new object[5];
        result[0] = data.handle;
        result[1] = data.tex;
        result[2] = data.pos;
        result[3] = data.style;
        result[4] = data.set;
        return result;
    }

    HandleData TransitionToData(object[] objs)
    {
        // The value slots are unboxed with casts and throw InvalidCastException if the types don't
        // match. The two reference slots become null on a mismatch.
        return new HandleData()
        {
            handle = objs[0] as GameObject,
            tex = objs[1] as Texture2D,
            pos = (YiGuiSystem.AnZhuangPosition)objs[2],
            style = (YiGuiSystem.AnZhuangStyle)objs[3],
            set = (YiGuiSystem.ApplicationSet)objs[4],
        };
    }
}
