/*
 * Acts as a static hub that turns gesture reports into notifications. Each gesture phase has one
 * static event object, with public Add/Remove methods for subscribers and a private Invoke method.
 * Input code calls the public entry points near the bottom (ClickNoUI, ShortClickE, Dragging and
 * others). These filter on the info object's havTarget and finger count before invoking. Because
 * every event field is static, listeners are shared by the whole app rather than by a component
 * instance. DragInfo, RotateInfo and PinchInfo carry the data passed to listeners, while GetTouch
 * and VectorToAngle are standalone helpers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class Gesture : MonoBehaviour {
    /// <summary>
    /// The fields are static and initialised once, so every subscriber shares one event object per
    /// gesture phase. The public ones can also be reached directly by outside code, not only
    /// through the Add/Remove methods.
    /// </summary>
    private static ClickNoUIEvent clickNoUIEvent = new ClickNoUIEvent();
    private static DraggStartEvent draggStartE = new DraggStartEvent();
    private static ShortClickEvent shortClickE = new ShortClickEvent();
    private static DraggingStartEvent onDraggingStartE = new DraggingStartEvent();
    public static DraggingEvent onDraggingE = new DraggingEvent();
    public static DraggingEndEvent onDraggingEndE = new DraggingEndEvent();

    private static RotateStartEvent onRotateStartEvent = new RotateStartEvent();
    public static RotateingEvent onRotateingEvent = new RotateingEvent();
    private static RotateingEdEvent onRotateEdEvent = new RotateingEdEvent();

    /// <summary>
    /// The *2 events carry DragInfo rather than RotateInfo. Dragging feeds onRotateingEvent2 with
    /// two-finger drags, so despite the Rotate names these events report a two-finger pan.
    /// </summary>
    private static RotateStartEvent2 onRotateStartEvent2 = new RotateStartEvent2();
    public static RotateingEvent2 onRotateingEvent2 = new RotateingEvent2();
    private static RotateingEdEvent2 onRotateEdEvent2 = new RotateingEdEvent2();

    private static PinchStartEvent onPinchStartEvent = new PinchStartEvent();
    public static PinchingEvent onPinchingEvent = new PinchingEvent();
    private static PinchEdEvent onPinchEdEvent = new PinchEdEvent();

    //***************点击非UI监听******************
    public static void AddClickNoUIE(UnityAction action)
    {
        clickNoUIEvent.AddListener(action);
    }

    public static void RemoveClickNoUIE(UnityAction action)
    {
        clickNoUIEvent.RemoveListener(action);
    }

    private static void InvokeClickNoUIE()
    {
        clickNoUIEvent.Invoke();
    }
    //***************点击非UI监听******************

    //***************短按监听******************

    public static void AddShortClickE(UnityAction<RaycastHit> action)
    {
        shortClickE.AddListener(action);
    }

    public static void RemoveShortClickE(UnityAction<RaycastHit> action)
    {
        shortClickE.RemoveListener(action);
    }

    /// <summary>
    /// Receives the RaycastHit that TapDetector hands to ShortClickE. RaycastHit is a struct, so
    /// each listener gets its own copy.
    /// </summary>
    private static void InvokeShortClickE(RaycastHit hit)
    {
        shortClickE.Invoke(hit);
    }
    //***************短按监听******************
    //***************按下监听******************

    public static void AddDraggStartE(UnityAction action)
    {
        draggStartE.AddListener(action);
    }

    public static void RemoveDraggStartE(UnityAction action)
    {
        draggStartE.RemoveListener(action);
    }

    private static void InvokeDraggStartE()
    {
        draggStartE.Invoke();
    }
    //***************按下监听******************

    //***************拖动监听******************
    public static void AddDraggingStartEvent(UnityAction<DragInfo> action)
    {
        onDraggingStartE.AddListener(action);
    }

    public static void RemoveDraggingStartEvent(UnityAction<DragInfo> action)
    {
        onDraggingStartE.RemoveListener(action);
    }

    private static void InvokDraggingStartEvent(DragInfo dragInfoData)
    {
        onDraggingStartE.Invoke(dragInfoData);
    }

    public static void AddDraggingEvent(UnityAction<DragInfo> action)
    {
        onDraggingE.AddListener(action);
    }

    public static void RemoveDraggingEvent(UnityAction<DragInfo> action)
    {
        onDraggingE.RemoveListener(action);
    }

    private static void InvokDraggingEvent(DragInfo dragInfoData)
    {
        onDraggingE.Invoke(dragInfoData);
    }

    public static void AddDraggingEndEvent(UnityAction<DragInfo> action)
    {
        onDraggingEndE.AddListener(action);
    }

    public static void RemoveDraggingEndEvent(UnityAction<DragInfo> action)
    {
        onDraggingEndE.RemoveListener(action);
    }

    private static void InvokDraggingEndEvent(DragInfo dragInfoData)
    {
        onDraggingEndE.Invoke(dragInfoData);
    }

    //***************拖动监听******************

    //***************双指平移监听******************

    public static void AddRotateStartEvent2(UnityAction<DragInfo> action)
    {
        onRotateStartEvent2.AddListener(action);
    }

    public static void RemoveRotateStartEvent2(UnityAction<DragInfo> action)
    {
        onRotateStartEvent2.RemoveListener(action);
    }

    private static void InvokRotateStartEvent2(DragInfo dragInfoData)
    {
        onRotateStartEvent2.Invoke(dragInfoData);
    }

    public static void AddRotateingEvent2(UnityAction<DragInfo> action)
    {
        onRotateingEvent2.AddListener(action);
    }

    public static void RemoveRotateingEvent2(UnityAction<DragInfo> action)
    {
        onRotateingEvent2.RemoveListener(action);
    }

    private static void InvokRotateingEvent2(DragInfo dragInfoData)
    {
        onRotateingEvent2.Invoke(dragInfoData);
    }

    public static void AddRotateEdEvent2(UnityAction<DragInfo> action)
    {
        onRotateEdEvent2.AddListener(action);
    }

    public static void RemoveRotateEdEvent2(UnityAction<DragInfo> action)
    {
        onRotateEdEvent2.RemoveListener(action);
    }

    private static void InvokRotateEdEvent2(DragInfo dragInfoData)
    {
        onRotateEdEvent2.Invoke(dragInfoData);
    }
    //***************双指平移监听******************

    //***************双指旋转监听******************

    public static void AddRotateStartEvent(UnityAction<RotateInfo> action)
    {
        onRotateStartEvent.AddListener(action);
    }

    public static void RemoveRotateStartEvent(UnityAction<RotateInfo> action)
    {
        onRotateStartEvent.RemoveListener(action);
    }

    private static void InvokRotateStartEvent(RotateInfo rotateInfo)
    {
        onRotateStartEvent.Invoke(rotateInfo);
    }

    public static void AddRotateingEvent(UnityAction<RotateInfo> action)
    {
        onRotateingEvent.AddListener(action);
    }

    public static void RemoveRotateingtEvent(UnityAction<RotateInfo> action)
    {
        onRotateingEvent.RemoveListener(action);
    }

    private static void InvokRotateingEvent(RotateInfo rotateInfo)
    {
        onRotateingEvent.Invoke(rotateInfo);
    }

    public static void AddRotateEdEvent(UnityAction<RotateInfo> action)
    {
        onRotateEdEvent.AddListener(action);
    }

    public static void RemoveRotateEdEvent(UnityAction<RotateInfo> action)
    {
        onRotateEdEvent.RemoveListener(action);
    }

    private static void InvokRotateEdEvent(RotateInfo rotateInfo)
    {
        onRotateEdEvent.Invoke(rotateInfo);
    }
    //***************双指旋转监听******************

    //***************双指静压监听******************

    public static void AddPinchStartEvent(UnityAction<PinchInfo> action)
    {
        onPinchStartEvent.AddListener(action);
    }

    public static void RemovePinchStartEvent(UnityAction<PinchInfo> action)
    {
        onPinchStartEvent.RemoveListener(action);
    }

    private static void InvokPinchStartEvent(PinchInfo pinchInfo)
    {
        onPinchStartEvent.Invoke(pinchInfo);
    }

    public static void AddPinchingEvent(UnityAction<PinchInfo> action)
    {
        onPinchingEvent.AddListener(action);
    }

    public static void RemovePinchingEvent(UnityAction<PinchInfo> action)
    {
        onPinchingEvent.RemoveListener(action);
    }

    private static void InvokPinchingEvent(PinchInfo pinchInfo)
    {
        onPinchingEvent.Invoke(pinchInfo);
    }

    public static void AddPinchEdEvent(UnityAction<PinchInfo> action)
    {
        onPinchEdEvent.AddListener(action);
    }

    public static void RemovePinchEdEvent(UnityAction<PinchInfo> action)
    {
        onPinchEdEvent.RemoveListener(action);
    }

    private static void InvokPinchEdEvent(PinchInfo pinchInfo)
    {
        onPinchEdEvent.Invoke(pinchInfo);
    }

    //***************双指静压监听******************

    public static Touch GetTouch(int ID)
    {
        // A default Touch has fingerId 0 and position Vector2.zero. It is returned when no current
        // touch has the requested ID, and TapDetector treats that zero position as the finger
        // having lifted.
        Touch t = new Touch();
        if (Input.touchCount > 0)
        {
            // Input.touches holds only this frame's touches, so a finger lifted in an earlier
            // frame is no longer found.
            foreach (Touch tt in Input.touches)
            {
                if (tt.fingerId == ID)
                {
                    t = tt;
                    break;
                }
            }
        }
        return t;
    }

    /// <summary>
    /// Returns the direction's angle in degrees, counter-clockwise from +x, in the range 0 up to
    /// 360. Axis-aligned vectors are handled first, and a zero vector yields 0.
    /// </summary>
    public static float VectorToAngle(Vector2 dir)
    {
        if (dir.x == 0f)
        {
            if (dir.y > 0f)
                return 90f;
            else if (dir.y < 0f)
                return 270f;
            else
                return 0f;
        }
        else if (dir.y == 0f)
        {
            if (dir.x > 0f)
                return 0f;
            else if (dir.x < 0f)
                return 180f;
            else
                return 0f;
        }
        float lengh = Mathf.Sqrt(dir.x * dir.x + dir.y * dir.y);
        // Asin gives an angle between -90 and 90, scaled from radians to degrees; the signs of x
        // and y then pick the quadrant. Example: (-1, 1) has length 1.414 and asin(0.707) = 45,
        // then 180 - 45 = 135.
        float t = Mathf.Asin(dir.y / lengh) * 57.29578f;
        if (dir.y > 0f)
        {
            if (dir.x < 0f)
                t = 180f - t;
        }
        else
        {
            // Below the x axis t is negative. (1, -1) gives -45, shifted to 315; (-1, -1) gives
            // 180 - (-45) = 225.
            if (dir.x > 0f)
                t = 360f + t;
            if (dir.x < 0f)
                t = 180f - t;
        }
        return t;
    }



    //***************************************事件区***************************************

    public static void Rotateing(RotateInfo RI)
    {
        // Forwards every rotation update without filtering, since RotateInfo has no havTarget.
        if (onRotateingEvent != null)
            InvokRotateingEvent(RI);
    }

    public static void Pinching(PinchInfo PI)
    {
        // Pinches whose havTarget is true are dropped here, so listeners only see those with it
        // false.
        if (PI.havTarget) return;
        if (onPinchingEvent != null)
            InvokPinchingEvent(PI);
    }

    public static void DraggStart()
    {
        if (draggStartE != null)
            InvokeDraggStartE();
    }

    public static void DraggingStart(DragInfo dragInfo)
    {
        // This is the opposite filter to Dragging: drag starts are forwarded, and logged, only
        // when havTarget is true.
        if (!dragInfo.havTarget) return;
        if (onDraggingStartE != null)
            InvokDraggingStartEvent(dragInfo);
        CommonUtils.SetLog("DraggingStart");
    }

    public static void Dragging(DragInfo dragInfo)
    {
        // Moves with havTarget true never reach listeners. Otherwise the finger count picks the
        // event: one finger goes to onDraggingE and exactly two go to onRotateingEvent2 as a pan.
        // Three or more fingers are dropped silently.
        if (dragInfo.havTarget)
        {
            return;
        }
        else if (dragInfo.fingerCount > 1)
        {
            if (dragInfo.fingerCount == 2)//双指的拖动走旋转
            {
                if (onRotateingEvent2 != null)
                {
                    InvokRotateingEvent2(dragInfo);
                }
            }

        }
        else
        {
            if (onDraggingE != null)
            {
                InvokDraggingEvent(dragInfo);
                // Only single-finger drags that were forwarded are logged.
                CommonUtils.SetLog("Dragging");
            }
        }
    }

    public static void DraggingEnd(DragInfo dragInfo)
    {
        // Drag ends are forwarded only when havTarget is false, as Dragging forwards the moves;
        // ends with it are only logged.
        if (!dragInfo.havTarget)
        {
            if (onDraggingEndE != null)
                InvokDraggingEndEvent(dragInfo);
            return;
        }
        CommonUtils.SetLog("DraggingEnd");
    }

    public static void ShortClickE(RaycastHit hit)
    {
        // TapDetector calls this when a finger lifts quickly near where it went down.
        if (shortClickE != null)
            InvokeShortClickE(hit);
    }

    public static void ClickNoUI()
    {
        // The log is written before listeners run, so it appears even if a listener throws.
        CommonUtils.SetLog("ClickNoUI");
        if (clickNoUIEvent != null)
            InvokeClickNoUIE();
    }

}

/// <summary>
/// Holds one drag sample. fingerCount decides the routing in Dragging. The constructor overloads
/// differ only in which optional fields they set, and the rest keep their defaults: isFlick false,
/// isMouse false, index 0.
/// </summary>
public class DragInfo
{
    public bool havTarget;
    public Vector2 pos;
    public Vector2 delta;
    public int fingerCount = 1;
    public bool isFlick = false;  //此拖动是不是甩出
    public bool isMouse = false;  //是不是PC端电脑输入的事件（不然移动端也会触发鼠标事件导致启动 2次拖动事件）
    public int index = 0;//触摸点ID
    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount)
    {
        havTarget = bl;

        pos = p;
        delta = dir;

        fingerCount = fCount;
    }

    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount, bool iFlick)
    {
        havTarget = bl;

        pos = p;
        delta = dir;

        fingerCount = fCount;
        isFlick = iFlick;
    }

    public DragInfo(bool bl, Vector2 p, Vector2 dir, int fCount, int ind, bool im)
    {
        havTarget = bl;

        pos = p;
        delta = dir;

        fingerCount = fCount;
        index = ind;
        isMouse = im;
    }

    public DragInfo(bool bo, Vector2 p, Vector2 dir, int fCount, int ind, bool iFlick, bool im)
    {
        havTarget = bo;

        pos = p;
        delta = dir;

        fingerCount = fCount;
        index = ind;
        isFlick = iFlick;
        isMouse = im;
    }

}
/// <summary>
/// Holds a two-finger rotation sample: a magnitude and both finger positions, set once in the
/// constructor.
/// </summary>
public class RotateInfo
{
    public float magnitude;
    public Vector2 pos1, pos2;
    public RotateInfo(float mag, Vector2 p1, Vector2 p2)
    {
        magnitude = mag;
        pos1 = p1;
        pos2 = p2;
    }
}
/// <summary>
/// Has the same shape as RotateInfo plus havTarget, which Pinching checks before forwarding.
/// </summary>
public class PinchInfo
{
    public bool havTarget;

    public float magnitude;
    public Vector2 pos1, pos2;
    public PinchInfo(bool bl, float mag, Vector2 p1, Vector2 p2)
    {
        havTarget = bl;

        magnitude = mag;
        pos1 = p1;
        pos2 = p2;
    }
}
