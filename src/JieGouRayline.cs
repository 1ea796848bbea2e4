/*
 * Resizes and positions the selected cabinet box held in MBaseEvent.Instane.CubeObj, and switches
 * its editing overlays on or off. Dragging a handle named "0" to "7" projects the mouse onto the
 * box's top plane and constrains it to a local axis or a diagonal. SetScale then rescales the box
 * between that point and the opposite handle. Typed distances go through InputValue, which casts a
 * ray from a face point, and then KeyCtrPos, which moves the box so that face sits the given
 * millimetres off the hit surface. MBaseEvent is a lazily built singleton whose static events
 * route visibility changes back into InitMgr here and into JieGouAddHole.
 */
using GameTool;
using System.Collections.Generic;
using UnityEngine;

public class JieGouRayline {
    /// <summary>
    /// Gate for typed input: KeyCtrPos only moves the box while this is enter, and each run that
    /// acts sets it back to canle, so one enter allows one move.
    /// </summary>
    public enum KeyModel
    {
        enter,
        canle,
    }
    /// <summary>
    /// InitMgr(false) sets this to close; nothing in this class sets it back to open.
    /// </summary>
    public enum CancleUpdate
    {
        open,
        close,
    }
    /// <summary>
    /// Shown or hidden together with inputList by InitMgr.
    /// </summary>
    public static List<GameObject> renderLineArr = new List<GameObject>();//线列表
    public static List<GameObject> inputList = new List<GameObject>();
    /// <summary>
    /// Destroyed and emptied by CleanData.
    /// </summary>
    public static List<GameObject> dragList = new List<GameObject>();//拖拽移动列表
    public static KeyModel keyModel = KeyModel.canle;//默认
    public static CancleUpdate cancleUpdate = CancleUpdate.open;//默认

    /// <summary>
    /// 初始化
    /// </summary>
    public static void InitMgr(bool bl)
    {
        // Hiding also marks cancleUpdate close; showing leaves it as it was.
        if (!bl)
        {
            cancleUpdate = CancleUpdate.close;
        }

        for (int i = 0; i < renderLineArr.Count; i++)
        {
            // The Unity bool check skips entries whose objects were destroyed.
            if (renderLineArr[i]) renderLineArr[i].SetActive(bl);
        }
        for (int i = 0; i < inputList.Count; i++)
        {
            if (inputList[i]) inputList[i].SetActive(bl);
        }
        // Runs on both show and hide, so the transform tool is always cleared here.
        GameToolCtr.ActiveTool(null);
    }

    public static void OnDrag(GameObject obj)
    {
        if (obj.name.Contains("rotation")) return;
        // Nothing happens unless a handle object and a selected box both exist.
        if (!obj || !MBaseEvent.Instane.CubeObj)
        {
            return;
        }

        //屏幕将Z轴转换为相机距离处，得到世界坐标
        Vector3 desPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 100);
        // A screen point 100 units in front of the camera is converted to world space and then
        // given the box's world y, so only its horizontal position is used.
        desPoint = Camera.main.ScreenToWorldPoint(desPoint);
        desPoint.y = MBaseEvent.Instane.CubeObj.transform.position.y;
        //得到世界坐标转化为物体局部坐标
        Vector3 localPoint = MBaseEvent.Instane.CubeObj.transform.InverseTransformPoint(desPoint);

        float db0 = 0, db1 = 0;
        // Edge handles 1 and 5 sit on the front and back top edges, and 3 and 7 on the right and
        // left. Each keeps only its own local axis component, so the handle slides along the box's
        // local z or x axis through its pivot and the other dimension is untouched.
        if (obj.name == "1" || obj.name == "3" || obj.name == "5" || obj.name == "7")
        {
            switch (obj.name)
            {
                case "1":
                    localPoint = new Vector3(0, 0, localPoint.z);
                    break;
                case "3":
                    localPoint = new Vector3(localPoint.x, 0, 0);
                    break;
                case "5":
                    localPoint = new Vector3(0, 0, localPoint.z);
                    break;
                case "7":
                    localPoint = new Vector3(localPoint.x, 0, 0);
                    break;
            }
            desPoint = MBaseEvent.Instane.CubeObj.transform.TransformPoint(localPoint);
        }
        else if (obj.name == "0" || obj.name == "2" || obj.name == "4" || obj.name == "6")
        {
            // Corner handles: 0 and 4 form one top-face diagonal, 2 and 6 the other.
            Vector3 pos0 = mGetWorldPos(0), pos4 = mGetWorldPos(4), pos2 = mGetWorldPos(2), pos6 = mGetWorldPos(6);

            float distance07 = Vector3.Distance(pos0, pos2);
            float distance01 = Vector3.Distance(pos0, pos6);
            float distance34 = Vector3.Distance(pos0, pos4);
            // db0 is width over diagonal and db1 is depth over diagonal. For example, a 3 by 4 top
            // gives a diagonal of 5, db0 0.6 and db1 0.8. SetScale multiplies these by the new
            // diagonal, so the proportions are kept.
            db0 = distance07 / distance34;//长宽比
            db1 = distance01 / distance34;

            // 得到两条水平线的交点
            if (obj.name == "0" || obj.name == "4")//y=ax+b直线公式
            {
                // This is the foot of the perpendicular from the mouse point to the 0–4 diagonal
                // in the XZ plane, with the line written as z = k(x - x4) + z4. For example, k =
                // 1, pos4 at (0,0) and the mouse at (2,0) give x = 2/2 = 1 and z = 1, the point
                // (1,1).
                float k = (pos0.z - pos4.z) / (pos0.x - pos4.x);//求出k
                                                                //设垂足的x坐标为xx,则垂足横坐标为 
                float x = (k * k * pos4.x + k * (desPoint.z - pos4.z) + desPoint.x) / (k * k + 1);
                //设垂足的z坐标为zz，垂足纵坐标为 
                float z = k * (x - pos4.x) + pos4.z;
                //由于寻找的是垂足,它是介于直线之中的。所以垂足横纵坐标显然满足直线方程 
                desPoint = new Vector3(x, desPoint.y, z);
            }
            else if (obj.name == "2" || obj.name == "6")
            {
                // The same projection onto the 2–6 diagonal, so a corner handle can only move
                // along its own diagonal.
                float k = (pos2.z - pos6.z) / (pos2.x - pos6.x);
                float x = (k * k * pos6.x + k * (desPoint.z - pos6.z) + desPoint.x) / (k * k + 1);
                float z = k * (x - pos6.x) + pos6.z;
                //由于寻找的是垂足,它是介于直线之中的。所以垂足横纵坐标显然满足直线方程 
                desPoint = new Vector3(x, desPoint.y, z);
            }
        }

        //给对称的点赋值缩放系数 
        switch (obj.name)
        {
            // Each handle is paired with the one across the box, which stays fixed while the box
            // is stretched to the dragged point. Edge pairs scale one axis; corner pairs scale
            // both with the kept ratios.
            case "1":
                SetScale("5", desPoint, "forward", db0, db1);
                break;
            case "3":
                SetScale("7", desPoint, "right", db0, db1);
                break;
            case "5":
                SetScale("1", desPoint, "forward", db0, db1);
                break;
            case "7":
                SetScale("3", desPoint, "right", db0, db1);
                break;
            case "0":
                SetScale("4", desPoint, "dengbi", db0, db1);
                break;
            case "2":
                SetScale("6", desPoint, "dengbi", db0, db1);
                break;
            case "4":
                SetScale("0", desPoint, "dengbi", db0, db1);
                break;
            case "6":
                SetScale("2", desPoint, "dengbi", db0, db1);
                break;
        }
    }
    /// <summary>
    /// Returns the world position of handle i on the top face of the box collider: corners 0
    /// (-x,+z), 2 (+x,+z), 4 (+x,-z) and 6 (-x,-z), and edge midpoints 1 (+z), 3 (+x), 5 (-z) and 7
    /// (-x), each offset from the collider centre by half its size. Any other i gives the world
    /// origin.
    /// </summary>
    static Vector3 mGetWorldPos(int i)
    {
        Vector3 pos = Vector3.zero;
        Vector3 center = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>().center;//得到center
        Vector3 htSize = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>().size * 0.5f;//得到长宽高的一半
        switch (i)
        {
            case 0:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x - htSize.x, center.y + htSize.y, center.z + htSize.z));
                break;
            case 4:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x + htSize.x, center.y + htSize.y, center.z - htSize.z));
                break;
            case 2:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x + htSize.x, center.y + htSize.y, center.z + htSize.z));
                break;
            case 6:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x - htSize.x, center.y + htSize.y, center.z - htSize.z));
                break;
            case 1:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x, center.y + htSize.y, center.z + htSize.z));
                break;
            case 3:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x + htSize.x, center.y + htSize.y, center.z));
                break;
            case 5:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x, center.y + htSize.y, center.z - htSize.z));
                break;
            case 7:
                pos = MBaseEvent.Instane.CubeObj.transform.TransformPoint(new Vector3(center.x - htSize.x, center.y + htSize.y, center.z));
                break;
        }
        return pos;
    }
    /// <summary>
    /// name is the fixed handle, pos is the dragged point, and driction picks which axes change.
    /// db0 and db1 matter only for "dengbi" and are 0 for edge handles.
    /// </summary>
    static void SetScale(string name, Vector3 pos, string driction,float db0,float db1)
    {
        // Starts from the current scale, so the axes a case does not set are kept; y is never
        // changed.
        Vector3 scaleTem = MBaseEvent.Instane.CubeObj.transform.localScale;
        //找到对称点
        Vector3 tempPos = mGetWorldPos(int.Parse(name));
        // The fixed handle is brought to the dragged point's height, so the distance is measured
        // horizontally.
        tempPos.y = pos.y;
        //计算两个物体长宽距离
        float distance = Vector3.Distance(pos, tempPos);
        //计算物体中心点 位置
        Vector3 posTem = (pos + tempPos) / 2;
        // Scale is derived against the collider's unscaled size. For example, size.z 2 and a 3
        // unit gap between handles 1 and 5 give scale.z 1.5.
        Vector3 standardSize = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>().size;
        switch (driction)
        {
            case "forward":
                scaleTem = new Vector3(scaleTem.x, scaleTem.y, distance / standardSize.z);
                break;
            case "right":
                scaleTem = new Vector3(distance / standardSize.x, scaleTem.y, scaleTem.z);
                break;
            // The new diagonal times db0 and db1 gives the new width and depth. For example, db0
            // 0.6, db1 0.8 and a diagonal of 10 give 6 by 8, each divided by the collider's x or z
            // size.
            case "dengbi":
                float tempDis = Vector3.Distance(pos, tempPos);
                scaleTem = new Vector3(db0 * tempDis / standardSize.x, scaleTem.y, db1 * tempDis / standardSize.z);
                break;
        }
        MBaseEvent.Instane.CubeObj.transform.localScale = scaleTem;
        // With the collider centred on the pivot, putting the pivot at the midpoint between the
        // two handles leaves the opposite handle where it was.
        MBaseEvent.Instane.CubeObj.transform.position = posTem;
        // Passes the changed transform to GameToolCtr.ActiveTool after every drag step.
        GameToolCtr.ActiveTool(MBaseEvent.Instane.CubeObj.transform);
    }

    /// <summary>
    /// Both modes hide all overlays through the NONE case of MBaseEvent.VisibleCtr. Any mode other
    /// than "2D" also drops the selected box, after which OnDrag and InputValue do nothing until a
    /// box is selected again.
    /// </summary>
    public static void ViewModeChange(string str)
    {
        if (str == "2D")
        {
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
        }
        else
        {
            MBaseEvent.Instane.mVisibleCtr(MEventType.EngineType.NONE, false);
            MBaseEvent.Instane.CubeObj = null;
        }
    }

    //ui按钮外控
    /// <summary>
    /// UI输入系数
    /// </summary>
    public static void InputValue(string str, string name, StrokeMgr.CabinetType cabinetType, StrokeMgr.DrawLineWay dlWay)
    {
        // str is the typed distance in millimetres and name is the side to measure from. With no
        // selected box, the pending enter is dropped.
        if (!MBaseEvent.Instane.CubeObj)
        {
            keyModel = KeyModel.canle;
            return;
        }
        // Face points in world space, indexed 0 forward, 1 right, 2 back, 3 left, 4 up and 5 down
        // to match the cases below. Which ones are set depends on cabinet type and draw mode in
        // GetPos.
        Vector3[] vec = GetPos(cabinetType, dlWay);

        GameObject parent = MBaseEvent.Instane.CubeObj;
        switch (name)
        {
            case "forward":
                RaycastHit hit;
                // Only the forward ray is limited to WallLayer; the other sides stop at the first
                // collider of any layer.
                if (Physics.Raycast(vec[0], parent.transform.forward, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("WallLayer")))
                    KeyCtrPos(str, hit.normal, hit.point, vec[0], 0, cabinetType, dlWay);
                break;
            case "right":
                if (Physics.Raycast(vec[1], parent.transform.right, out hit, Mathf.Infinity))
                    KeyCtrPos(str, hit.normal, hit.point, vec[1], 1, cabinetType, dlWay);
                break;
            case "back":
                if (Physics.Raycast(vec[2], -parent.transform.forward, out hit, Mathf.Infinity))
                    KeyCtrPos(str, hit.normal, hit.point, vec[2], 2, cabinetType, dlWay);
                break;
            case "left":
                if (Physics.Raycast(vec[3], -parent.transform.right, out hit, Mathf.Infinity))
                    KeyCtrPos(str, hit.normal, hit.point, vec[3], 3, cabinetType, dlWay);
                break;
            case "up":
                if (Physics.Raycast(vec[4], parent.transform.up, out hit, Mathf.Infinity))
                {
                    // The height below is recorded whenever the ray hits, even when KeyCtrPos made
                    // no move because keyModel was not enter.
                    KeyCtrPos(str, hit.normal, hit.point, vec[4], 4, cabinetType, dlWay);
                    // Stays 0 when no FLOOR-tagged collider on FloorLayer is found below.
                    int doffset = 0;
                    int floorLayer = 1 << LayerMask.NameToLayer("FloorLayer");
                    //判断离地高度
                    if (Physics.Raycast(vec[4], -parent.transform.up, out hit, Mathf.Infinity, floorLayer) && hit.collider.tag == "FLOOR")
                    {
                        // Recomputed because KeyCtrPos may have moved the box. The distance from
                        // its new bottom point to the floor, times 1000 and truncated, is the
                        // height in millimetres; for example, 0.8505 m becomes 850.
                        Vector3[] vecs = GetPos(cabinetType, dlWay);
                        doffset = (int)(Vector3.Distance(vecs[5], hit.point) * 1000);
                    }
                    // The height goes into the cabinet's record only if its name is a key, but
                    // always into ClosetScale.offGround and the OnOffground message.
                    if (CabinetData.CabinetObjsDic.ContainsKey(parent.name))
                    {
                        CabinetData.CabinetObjsDic[parent.name].offground = doffset;
                    }
                    ClosetScale.offGround = doffset;
                    GameMessage<MessageDef.OnOffground>.Dispatch(new MessageDef.OnOffground { offground = doffset });
                }
                break;
            case "down":
                if (Physics.Raycast(vec[5], -parent.transform.up, out hit, Mathf.Infinity))
                {

                    //判断离地高度
                    // KeyCtrPos moves the box only on a pending enter with text; only then is the
                    // typed value, in whole millimetres, the height off the ground.
                    bool moved = keyModel == KeyModel.enter && str.Length != 0;
                    KeyCtrPos(str, hit.normal, hit.point, vec[5], 5, cabinetType, dlWay);
                    if (!moved) break;
                    int doffset = (int)float.Parse(str);
                    if (CabinetData.CabinetObjsDic.ContainsKey(parent.name))
                    {
                        CabinetData.CabinetObjsDic[parent.name].offground = doffset;
                    }
                    ClosetScale.offGround = doffset;
                    GameMessage<MessageDef.OnOffground>.Dispatch(new MessageDef.OnOffground { offground = doffset });
                }
                break;
        }
    }

    /// <summary>
    /// 实心得到Pos
    /// 空心直接得到Pos
    /// </summary>
    /// <returns></returns>
    static Vector3[] GetPos(StrokeMgr.CabinetType cbType, StrokeMgr.DrawLineWay dlWay)
    {
        GameObject parent = MBaseEvent.Instane.CubeObj;
        // The world bounds centre brought back to local space is the collider's local centre.
        // offSet is half the unscaled size, so the points are built locally and scaled and rotated
        // by TransformPoint at the end.
        Vector3 pos = parent.GetComponent<BoxCollider>().bounds.center;
        Vector3 offSet = parent.GetComponent<BoxCollider>().size * 0.5f;
        pos = parent.transform.InverseTransformPoint(pos);
        Vector3 p0 = Vector3.zero;
        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        Vector3 p3 = Vector3.zero;
        Vector3 p4 = Vector3.zero;
        Vector3 p5 = Vector3.zero;
        // HOME_DESIGN fills 0 to 3 with the side face centres (+z, +x, -z, -x) and leaves 4 and 5 at
        // the local origin.
        if (cbType == StrokeMgr.CabinetType.HOME_DESIGN)
        {
            p0 = new Vector3(pos.x, pos.y, pos.z + offSet.z);
            p1 = new Vector3(pos.x + offSet.x, pos.y, pos.z);
            p2 = new Vector3(pos.x, pos.y, pos.z - offSet.z);
            p3 = new Vector3(pos.x - offSet.x, pos.y, pos.z);
        }
        else if (cbType == StrokeMgr.CabinetType.HOME_CUSTOMIZATION)
        {
            // HOME_CUSTOMIZATION leaves 0 at the origin. Center uses face centres; Vertex uses top
            // and bottom corners.
            if (dlWay == StrokeMgr.DrawLineWay.Center)
            {
                p1 = new Vector3(pos.x + offSet.x, pos.y, pos.z);
                p2 = new Vector3(pos.x, pos.y, pos.z - offSet.z);
                p3 = new Vector3(pos.x - offSet.x, pos.y, pos.z);
                p4 = new Vector3(pos.x, pos.y + offSet.y, pos.z);
                p5 = new Vector3(pos.x, pos.y - offSet.y, pos.z);
            }
            else if (dlWay == StrokeMgr.DrawLineWay.Vertex)
            {
                p1 = new Vector3(pos.x + offSet.x, pos.y + offSet.y, pos.z + offSet.z);
                p2 = new Vector3(pos.x + offSet.x, pos.y + offSet.y, pos.z - offSet.z);
                p3 = new Vector3(pos.x - offSet.x, pos.y + offSet.y, pos.z + offSet.z);
                p4 = new Vector3(pos.x + offSet.x, pos.y + offSet.y, pos.z + offSet.z);
                p5 = new Vector3(pos.x + offSet.x, pos.y - offSet.y, pos.z + offSet.z);
            }
        }
        // Points not set above are still the local origin, so they come back as the box's pivot in
        // world space. With any other type or draw mode, this holds for all six.
        p0 = parent.transform.TransformPoint(p0);
        p1 = parent.transform.TransformPoint(p1);
        p2 = parent.transform.TransformPoint(p2);
        p3 = parent.transform.TransformPoint(p3);
        p4 = parent.transform.TransformPoint(p4);
        p5 = parent.transform.TransformPoint(p5);

        return new Vector3[] { p0, p1, p2, p3, p4, p5 };
    }

    /// <summary>
    /// 根据输入的值，获取尺寸
    /// </summary>
    /// <param name="str"></param>
    /// <param name="noraml"></param>
    /// <param name="hitPoint"></param>
    /// <param name="start"></param>
    /// <param name="id"></param>
    static void KeyCtrPos(string str, Vector3 noraml, Vector3 hitPoint, Vector3 start, int id, StrokeMgr.CabinetType cabinetType, StrokeMgr.DrawLineWay dlWay)
    {
        // Acts only after enter was pressed. keyModel is reset before parsing, so a non-numeric
        // string makes float.Parse throw with keyModel already canle.
        if (keyModel == KeyModel.enter)
        {
            GameObject parent = MBaseEvent.Instane.CubeObj;
            if (str.Length == 0 || str == null)
            {
                keyModel = KeyModel.canle;
                return;
            }
            keyModel = KeyModel.canle;
            float mm = float.Parse(str);
            // The pivot is first put mm/1000 metres off the hit surface along its normal.
            Vector3 point = hitPoint + mm / 1000 * noraml.normalized;
            parent.transform.position = point;

            Vector3[] facePoints = GetPos(cabinetType, dlWay);
            // Reflecting the face point through the pivot shifts the box by (pivot - face point),
            // which puts face id on that target. For example, a hit at z 5 with normal -z and 100
            // mm gives target 4.9; a front face at 5.2 gives position 4.6, and the face ends at
            // 4.9.
            Vector3 finalPos = parent.transform.position * 2 - facePoints[id];
            parent.transform.position = finalPos;
            // The transform tool is reattached only while no paid project (NONE) is open.
            if (EnumList.payProject == EnumList.PayProjec.NONE)
            {
                GameToolCtr.ActiveTool(parent.transform);
            }
        }
    }

    //制空恢复正常
    static void CleanData()
    {
        // Destroys every dragged object, empties the list and then removes itself from
        // SystemEvt.CleanData, so a later raise of that event no longer calls it.
        for (int i = 0; i < dragList.Count; i++)
        {
            GameObject.Destroy(dragList[i]);
        }
        dragList.Clear();
        // Logged after Clear, so the count shown is always 0.
        CommonUtils.SetLog("数据被清空了++" + dragList.Count);
        script.common.SystemEvt.CleanData -= CleanData;
    }
}

/// <summary>
/// Singleton holding the selected box and boundary lines, and relaying pointer, bound and
/// visibility events through static delegates.
/// </summary>
public class MBaseEvent {
    /// <summary>
    /// mAttach returns whatever the last subscriber of BaseEvent returns, so at least one must be
    /// subscribed before it is called.
    /// </summary>
    public delegate bool MBaseDelegateEvent(MEventType.EventType type, Object sender , Vector3 mousePosi);
    public static event MBaseDelegateEvent BaseEvent;
    public delegate void BoundPointDelegateEvent(GameObject obj, MEventType.EventType type);
    public static event BoundPointDelegateEvent BoundEvent;
    public delegate void UnVisibleEvent(MEventType.EngineType type, bool bl);
    public static event UnVisibleEvent VisiEvent;

    /// <summary>
    /// Destroyed and emptied by CleanData.
    /// </summary>
    public List<GameObject> BoundList = new List<GameObject>();//边界线
    private float doorWindth;//门宽
    public float distance;//记录门洞点击到墙面的距离
    private int cubeID;
    private GameObject cubeObj;

    public float DoorWindth
    {
        get
        {
            return doorWindth;
        }

        set
        {
            doorWindth = value;
        }
    }

    public int CubeID
    {
        get
        {
            return cubeID;
        }

        set
        {
            cubeID = value;
        }
    }

    public GameObject CubeObj
    {
        get
        {
            return cubeObj;
        }

        set
        {
            cubeObj = value;
        }
    }

    private static MBaseEvent instane;
    /// <summary>
    /// Built on first access. The three subscriptions are made once, on that instance, and later
    /// reads reuse them.
    /// </summary>
    public static MBaseEvent Instane {
        get {
            if (instane == null)
            {
                instane = new MBaseEvent();
                script.common.SystemEvt.mNull += instane.InitMgr;
                BoundEvent += instane.Bound;
                VisiEvent += instane.VisibleCtr;
            }
            return instane;
        }
    }

    /// <summary>
    /// 基础事件处理
    /// </summary>
    public bool mAttach(Object sender , MEventType.EventType type, Vector3 mousePosi) {
        return BaseEvent(type, sender , mousePosi);
    }

    /// <summary>
    /// 边界处理
    /// </summary>
    public void mBound(GameObject obj , MEventType.EventType type) {
        // Calls Bound on this instance directly rather than raising BoundEvent, so other
        // BoundEvent subscribers are not notified.
        Bound(obj, type);
    }

    /// <summary>
    /// Raises VisiEvent, which the instance getter wired to VisibleCtr; with no subscribers nothing
    /// happens.
    /// </summary>
    public void mVisibleCtr(MEventType.EngineType type, bool bl)
    {
        if (VisiEvent != null)
            VisiEvent(type, bl);
    }

    public void CleanData()
    {
        for (int i = 0; i < BoundList.Count; i++)
        {
            GameObject.Destroy(BoundList[i]);
        }
        BoundList.Clear();
    }

    /// <summary>
    /// 门洞宽度
    /// </summary>
    /// <param name="obj"></param>
    public void ScaleCtr(GameObject obj , Vector3 defaultSize)
    {
        // Depth scale is the wall width over the collider's z size, plus half the wall width. For
        // example, a 0.24 wall and a z size of 1 give 0.24 + 0.12 = 0.36, while x and y come from
        // defaultSize.
        float xx = 0;
        float wide = DHConfig.wallWidth;//墙宽
        Vector3 dooSize = obj.GetComponent<BoxCollider>().size;//原始宽度
        xx = wide / dooSize.z;
        obj.transform.localScale = new Vector3(defaultSize.x , defaultSize.y, xx + DHConfig.wallWidth / 2);
        Debug.Log("添加门洞+尺寸");
    }

    private void Bound(GameObject obj , MEventType.EventType type) {
        // Only NUM_TWO does anything; NUM_FOUR and NUM_SIX take no action.
        switch (type) {
            case MEventType.EventType.NUM_TWO:
                DragRectMgr.GetTwoBoundPos(obj);
                break;
            case MEventType.EventType.NUM_FOUR:
                break;
            case MEventType.EventType.NUM_SIX:
                break;
        }
    }

    private void VisibleCtr(MEventType.EngineType type , bool bl)
    {
        // Outside the 2D plan (TwoD), visibility requests are ignored.
        if (EnumList.mType == EnumList.ViewType.TwoD)
        {
            switch (type)
            {
                // NONE shows or hides both overlays and the outline. HOLE and JIEGOU show only
                // their own overlay and always hide the other; DOOR_WINDOW changes nothing.
                case MEventType.EngineType.NONE:
                    JieGouRayline.InitMgr(bl);
                    JieGouAddHole.VisibleCtr(bl);

                    if (CubeObj && CubeObj.GetComponent<OpenGLOutLine>()) CubeObj.GetComponent<OpenGLOutLine>().enabled = bl;
                    break;
                case MEventType.EngineType.HOLE:
                    JieGouAddHole.VisibleCtr(bl);
                    JieGouRayline.InitMgr(false);
                    break;
                case MEventType.EngineType.JIEGOU:
                    JieGouRayline.InitMgr(bl);
                    JieGouAddHole.VisibleCtr(false);
                    if (CubeObj && CubeObj.GetComponent<OpenGLOutLine>()) CubeObj.GetComponent<OpenGLOutLine>().enabled = bl;
                    break;
                case MEventType.EngineType.DOOR_WINDOW:
                    break;
            }
        }
    }

    /// <summary>
    /// Raised through SystemEvt.mNull. Hides all overlays and the outline, which also sets
    /// cancleUpdate to close through JieGouRayline.InitMgr(false).
    /// </summary>
    private void InitMgr()
    {
        JieGouRayline.InitMgr(false);
        JieGouAddHole.VisibleCtr(false);
        if (CubeObj && CubeObj.GetComponent<OpenGLOutLine>()) CubeObj.GetComponent<OpenGLOutLine>().enabled = false;
    }
}
