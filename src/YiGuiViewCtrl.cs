/*
 * Drives the camera controls of a two-camera view: a full-screen main camera and a small corner
 * camera whose viewport the user can resize by dragging a UI handle. YiGuiViewCtr holds the shared
 * static state (mode flags, the corner camera, its drag handle and frame, the line endpoints s and
 * e). It switches the cameras between top-down orthographic and perspective setups in OnTop and
 * On3D, and tears everything down in QuitDingZhi. YiGuiCamerCtr, attached to whichever camera
 * takes the frame-by-frame controls, reads EnumList.yiGuiView in Update and pans or zooms by
 * moving one shared static target, then places the camera relative to it. InCamerAre uses the
 * pointer position to decide whether input belongs to the corner view and records this in incore,
 * which decides which camera moves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using script;
using script.common;

using static script.common.SystemEvt;

/// <summary>
/// Controller component; instances on the main camera and the corner camera share the static
/// target, so panning through either one moves the same pivot.
/// </summary>
public class YiGuiCamerCtr : MonoBehaviour
{
    private Camera _camera;
    /// <summary>
    /// Static pivot shared by every instance; the camera is positioned behind it along its own
    /// forward axis.
    /// </summary>
    public static Transform target;
    /// <summary>
    /// Only the y component is used, as the SmoothDamp velocity that Distance carries between
    /// calls.
    /// </summary>
    private Vector2 velocity;
    private float currentDistance;
    /// <summary>
    /// Only ever assigned by the clamps below, so it goes from its default 0 to minDistance 0.1,
    /// and currentDistance eases toward that.
    /// </summary>
    private float desiredDistance;
    private float distance;
    private float smoothTime = 0.3f;
    private float maxDistance = 20;
    private float minDistance = 0.1f;
    private float zoomDampening = 5.0f;
    private float panSpeed = 0.3f;

    private void Start()
    {
        InitMgr();
    }

    private void InitMgr()
    {
        _camera = GetComponent<Camera>();
        // Created only when no live target exists, at the house center raised to wall height, so
        // repeated InitMgr calls reuse one pivot.
        if (!target)
        {
            target = new GameObject().transform;
            target.name = "tartget";
            target.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
        }
        SelectionMgr.SelectingObjEvt += GetSelect;
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so on first activation InitMgr runs from both.
    /// </summary>
    void OnEnable()
    {
        InitMgr();
    }

    void OnDestroy()
    {
        // The selection event is static, so without this it would keep calling GetSelect on a
        // destroyed component.
        SelectionMgr.SelectingObjEvt -= GetSelect;
    }

    private void Update()
    {
        // SanD always runs CtrMgr0; Top and Front move the camera only while dragAble is open, and
        // they first let InCamerAre route input to the corner view.
        if (EnumList.yiGuiView == EnumList.YiGuiView.SanD)
        {
            CtrMgr0();
        }
        else if (EnumList.yiGuiView == EnumList.YiGuiView.Top && YiGuiViewCtr.dragAble == YiGuiViewCtr.DragAble.open)
        {
            YiGuiViewCtr.InCamerAre();
            CtrMgr1();
        }
        else if (EnumList.yiGuiView == EnumList.YiGuiView.Front && YiGuiViewCtr.dragAble == YiGuiViewCtr.DragAble.open)
        {
            YiGuiViewCtr.InCamerAre();
            CtrMgr2();
        }
        // In the frame the button is released, GetMouseButton(0) is already false, so
        // UpdateDargState reopens dragging.
        if (Input.GetMouseButtonUp(0))
        {
            YiGuiViewCtr.UpdateDargState();
        }

    }

    void GetSelect(GameObject obj)
    {
        // If an object is selected while the button is held, dragging closes and camera panning in
        // Top/Front stops until release.
        YiGuiViewCtr.UpdateDargState();
    }

    /// <summary>
    /// 计算坐标
    /// </summary>
    void CtrMgr2()
    {
        // Runs only while the pointer is not captured by the corner view, and only on the camera
        // tagged MainCamera.
        if (!YiGuiViewCtr.incore)
            if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                if (_camera.tag == "MainCamera")
                {
                    if (Input.GetAxis("Mouse ScrollWheel") != 0)
                    {
                        // The cap is checked before the change, so one scroll step can pass 110
                        // and is pulled back on the next scroll; Distance reads orthographicSize
                        // even though this changes fieldOfView.
                        if (_camera.fieldOfView > 110)
                        {
                            _camera.fieldOfView = 110;
                        }
                        else
                        {
                            _camera.fieldOfView -= Distance(_camera);
                        }
                    }
                    // Matching the target's rotation to the camera makes the self-space Translate
                    // along Vector3.right move along the camera's right axis; the negated axis
                    // makes the view follow the drag.
                    target.rotation = _camera.transform.rotation;
                    target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                    target.Translate(_camera.transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
                    desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                    currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
                    // Start point for the projection below: 0.1 units behind the pivot along the
                    // camera's forward axis.
                    Vector3 targetPos = target.position - _camera.transform.rotation * Vector3.forward * currentDistance;
                    ///求最近点  
                    targetPos.y = YiGuiViewCtr.s.y = YiGuiViewCtr.e.y;
                    ///横坐标 e.z-s.z
                    float a = YiGuiViewCtr.e.z - YiGuiViewCtr.s.z;
                    ///纵坐标 s.x - e.x
                    float b = YiGuiViewCtr.s.x - YiGuiViewCtr.e.x;
                    ///c b * s.y - a * s.x
                    float c = YiGuiViewCtr.s.z * (YiGuiViewCtr.e.x - YiGuiViewCtr.s.x) - YiGuiViewCtr.s.x * (YiGuiViewCtr.e.z - YiGuiViewCtr.s.z);
                    ///组合 a * point.y - b * point.x;
                    float d = a * targetPos.z - b * targetPos.x;

                    // The pair a, b, c describes the line a·x + b·z + c = 0 through s and e in the
                    // XZ plane; x and z become the foot of the perpendicular from targetPos.
                    // Example: s=(0,0), e=(2,2) gives a=2, b=-2, c=0; for targetPos (x=2, z=0),
                    // d=4, x=-(-8)/8=1, z=-(2)/(-2)=1, so the foot is (1,1).
                    float z = 0;
                    float x = 0;
                    ///已知直线竖直  返回x = s.x  y = point.y
                    if (b == 0)
                    {
                        x = YiGuiViewCtr.s.x;
                    }
                    ///已知直线横置 返回x = 点的横坐标  y = s.y = point.y
                    else if (a == 0)
                    {
                        x = targetPos.x;
                    }
                    else
                    {
                        x = -(b * d + a * c) / (b * b + a * a);
                    }
                    if (a == 0)
                    {
                        z = YiGuiViewCtr.s.z;
                    }
                    else if (b == 0)
                    {
                        z = targetPos.z;
                    }
                    else
                    {
                        // Solves the line equation for z; b is nonzero here because the b==0 case
                        // was taken first.
                        z = -(a * x + c) / b;
                    }


                    // The camera sits on the s–e line, pushed out by noraml scaled by dis, at a
                    // fixed eye height of 1.6.
                    targetPos = new Vector3(x, 0, z) + YiGuiViewCtr.noraml * YiGuiViewCtr.dis;

                    targetPos.y = 1.6f;
                    _camera.transform.position = targetPos;
                }

            }

    }




    void CtrMgr1()
    {
        // Top-view control for the main camera; like CtrMgr0 except it runs only when the pointer
        // is outside the corner view.
        if (!YiGuiViewCtr.incore)
            if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                // Scrolling down gives Distance a negative value, so subtracting it enlarges the
                // view; the cap of 20 is tested before the change, so one step may overshoot and
                // is reset on the next scroll-out.
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    if (_camera.orthographicSize > 20)
                    {
                        _camera.orthographicSize = 20;
                    }
                    else
                    {
                        _camera.orthographicSize -= Distance(_camera);
                    }
                }
                else if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    // Scrolling up shrinks the view, with a floor of 1 applied the same way, on
                    // the step after it is crossed.
                    if (_camera.orthographicSize < 1)
                    {
                        _camera.orthographicSize = 1;
                    }
                    else
                    {
                        _camera.orthographicSize -= Distance(_camera);
                    }
                }
                // Left or middle button pans; scrolling alone only zooms.
                if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                {
                    target.rotation = _camera.transform.rotation;
                    target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                    target.Translate(_camera.transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
                }

                desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
                Vector3 pos = target.position - _camera.transform.rotation * Vector3.forward * currentDistance;
                // Height is fixed at 4 regardless of the pivot's height.
                pos.y = 4;
                _camera.transform.position = pos;
            }
    }

    void CtrMgr0()
    {
        // Same pan and zoom as CtrMgr1, but gated the other way: it acts only while incore is
        // true.
        if (YiGuiViewCtr.incore)
            if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                if (Input.GetAxis("Mouse ScrollWheel") < 0)
                {
                    if (_camera.orthographicSize > 20)
                    {
                        _camera.orthographicSize = 20;
                    }
                    else
                    {
                        _camera.orthographicSize -= Distance(_camera);
                    }
                }
                else if (Input.GetAxis("Mouse ScrollWheel") > 0)
                {
                    if (_camera.orthographicSize < 1)
                    {
                        _camera.orthographicSize = 1;
                    }
                    else
                    {
                        _camera.orthographicSize -= Distance(_camera);
                    }
                }
                if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                {
                    target.rotation = _camera.transform.rotation;
                    target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                    target.Translate(_camera.transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
                }

                desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
                Vector3 pos = target.position - _camera.transform.rotation * Vector3.forward * currentDistance;
                pos.y = 4;
                _camera.transform.position = pos;
            }
    }

    public void CtrMgr3(Camera cam)
    {
        // Called by InCamerAre on the corner camera's own controller; it moves the camera passed
        // in, and skips entirely when this component sits on the MainCamera.
        if (YiGuiViewCtr.incore)
            if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
            {
                if (_camera.tag != "MainCamera")
                {
                    if (Input.GetAxis("Mouse ScrollWheel") < 0)
                    {
                        if (cam.orthographicSize > 20)
                        {
                            cam.orthographicSize = 20;
                        }
                        else
                        {
                            cam.orthographicSize -= Distance(cam);
                        }
                    }
                    else if (Input.GetAxis("Mouse ScrollWheel") > 0)
                    {
                        if (cam.orthographicSize < 1)
                        {
                            cam.orthographicSize = 1;
                        }
                        else
                        {
                            cam.orthographicSize -= Distance(cam);
                        }
                    }
                    if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                    {
                        // Moves the same static target the main camera's controller uses.
                        target.rotation = cam.transform.rotation;
                        target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                        target.Translate(cam.transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
                    }
                    desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                    currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
                    Vector3 pos = target.position - cam.transform.rotation * Vector3.forward * currentDistance;
                    pos.y = 4;
                    cam.transform.position = pos;
                }
            }
    }

    float Distance(Camera cam)
    {
        // Smooths orthographicSize toward the pivot's height, then scales it by the scroll amount.
        // Example: if SmoothDamp returns 14.5 and the wheel gives 0.1, the result is 1.45, and
        // callers subtract it, so the size drops by 1.45.
        var distance = Mathf.SmoothDamp(cam.orthographicSize, target.position.y, ref velocity.y, smoothTime) * Input.GetAxis("Mouse ScrollWheel");
        return distance;
    }
}



/// <summary>
/// Static state and mode switches for the corner-view setup; it is not a component, so it has no
/// lifecycle of its own.
/// </summary>
public class YiGuiViewCtr
{
    public enum DragAble { open, close }
    ///0 初始正交视角  1  立体投射视角
    public static int stateValue = 1;
    /// <summary>
    /// Open allows main-camera panning in Top/Front; UpdateDargState closes it while the left
    /// button is held.
    /// </summary>
    public static DragAble dragAble = DragAble.open;
    /// <summary>
    /// The corner camera, created on first OnTop/On3D and destroyed in QuitDingZhi.
    /// </summary>
    public static GameObject topCamera;
    /// <summary>
    /// UI handle at the corner view's bottom-left; dragging it resizes the view.
    /// </summary>
    public static GameObject dragBar;
    /// <summary>
    /// Frame image sized to match the corner camera's viewport.
    /// </summary>
    public static GameObject dragRect;
    public static int selectID = 0;

    /// <summary>
    /// Offset direction and length used by CtrMgr2 to push the Front camera off the s–e line.
    /// </summary>
    public static Vector3 noraml;
    public static float dis = 0;
    /// <summary>
    /// Endpoints of the line CtrMgr2 projects the camera onto; only x and z take part in the
    /// projection.
    /// </summary>
    public static Vector3 s;
    public static Vector3 e;

    /// <summary>
    /// Main camera angles stored on the first On3D call; zero means not yet stored, and OnTop gives
    /// it to a newly created corner camera.
    /// </summary>
    private static Vector3 initEuler = Vector3.zero;
    /// <summary>
    /// 是否在范围内
    /// </summary>
    public static bool incore = false;

    /// <summary>
    /// 更新拖拽状态
    /// </summary>
    public static void UpdateDargState()
    {
        // Held means close and released means open; the else-if test is always true when reached.
        if (Input.GetMouseButton(0))
        {
            dragAble = DragAble.close;
        }
        else if (!Input.GetMouseButton(0))
        {
            dragAble = DragAble.open;
        }
    }


    static Vector3 GetNormal(Vector3 a1, Vector3 a2, Vector3 a3)
    {
        // Forces the third point's height to 1.6, then returns the cross product (a2−a1)×(a3−a1)
        // component by component, without normalizing, so its length depends on the points'
        // spacing.
        a3.y = 1.6f;
        Vector3 normal = Vector3.zero;
        float a = (a2.y - a1.y) * (a3.z - a1.z) - (a2.z - a1.z) * (a3.y - a1.y);
        float b = (a2.z - a1.z) * (a3.x - a1.x) - (a3.z - a1.z) * (a2.x - a1.x);
        float c = (a2.x - a1.x) * (a3.y - a1.y) - (a3.x - a1.x) * (a2.y - a1.y);

        normal = new Vector3(a, b, c);
        return normal;
    }

    /// <summary>
    /// 原生2d
    /// </summary>
    public static void OnTop()
    {
        // Main camera becomes an orthographic top-down view (size 15, looking straight down at the
        // house center); the corner camera becomes the perspective view.
        stateValue = 0;
        // CameraMY is disabled, presumably so its own control does not fight the fixed top-down
        // pose.
        Camera.main.GetComponent<CameraMY>().enabled = false;
        //绘制风格本来就为正交视图
        Camera.main.orthographic = true;
        Camera.main.orthographicSize = 15;
        Camera.main.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
        Camera.main.transform.eulerAngles = new Vector3(90, 0, 0);
        // First call builds the corner camera; later calls reconfigure it and move the
        // YiGuiCamerCtr from it to the main camera.
        if (!topCamera)
        {
            topCamera = CreateTopCam(DrawHouseUnit.unique.Center(DHConfig.wallHeight), initEuler);
            topCamera.AddComponent<YiGuiCamerCtr>();
        }
        else
        {
            // Perspective with a Camera3D controller; any existing Camera3D is re-enabled instead
            // of duplicated.
            topCamera.GetComponent<Camera>().orthographic = false;
            topCamera.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
            if (topCamera.GetComponent<YiGuiCamerCtr>())
                UnityEngine.Object.Destroy(topCamera.GetComponent<YiGuiCamerCtr>());
            if (!topCamera.GetComponent<Camera3D>())
                topCamera.AddComponent<Camera3D>();

            else
                topCamera.GetComponent<Camera3D>().enabled = true;
            if (!Camera.main.GetComponent<YiGuiCamerCtr>())
            {
                Camera.main.gameObject.AddComponent<YiGuiCamerCtr>();
            }
        }
    }

    public static GameObject CreateTopCam(Vector3 v, Vector3 euler)
    {
        // Corner camera for OnTop: perspective with Camera3D.
        GameObject t = new GameObject();
        t.name = "YiGui_TopCam";
        t.transform.position = v;
        t.transform.eulerAngles = euler;
        t.AddComponent<Camera>();
        t.AddComponent<Camera3D>();
        Camera check;
        check = t.GetComponent<Camera>();

        // A depth above the main camera's -1 (set in QuitDingZhi) makes this view draw on top of
        // it.
        check.depth = -0.5f;
        // Viewport spans x 0.85–1.0 and y 0.65–0.9, the upper-right corner, leaving a 0.1 band at
        // the top.
        check.rect = new Rect(0.85f, 0.65f, 0.15f, 0.25f);
        check.clearFlags = CameraClearFlags.SolidColor;
        check.backgroundColor = Color.white;
        // Called for its side effect of creating the drag handle; the returned position is not
        // used.
        Vector2 pos = ViewToScreen(check);

        CreateRect(check);

        return t;
    }


    /// <summary>
    /// view画面转ugui画布坐标
    /// </summary>
    private static Vector2 ViewToScreen(Camera cm)
    {
        // Viewport (0,0) is the bottom-left of the camera's rect; converted to canvas coordinates,
        // it becomes the handle's anchor point.
        Vector2 v = Vector2.zero;
        Vector3 temp = cm.ViewportToScreenPoint(new Vector3(0, 0, 0));
        v = ShareFunction.TurnToUGUI(temp);
        // The handle, its UpdatePos subscription and its drag callback are set up only when no
        // handle exists; QuitDingZhi destroys it, so the next call rebuilds all three.
        if (!dragBar)
        {
            var tt = Resources.Load<Sprite>("png/m_common/dragBar");
            Resources.UnloadUnusedAssets();
            dragBar = new GameObject("YiGui_dragBar");
            dragBar.AddComponent<Image>().sprite = tt;
            dragBar.transform.SetParent(CommonUtils.SetCanvas());
            dragBar.transform.localPosition = v;
            dragBar.transform.localScale = Vector3.one;
            // A zero pivot puts the handle's bottom-left corner exactly at the view's corner.
            dragBar.GetComponent<RectTransform>().pivot = Vector3.zero;
            dragBar.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 50);

            updateEvt += UpdatePos;

            // The drag callback holds the camera passed at creation, and resizes that camera.
            UIEventTriggerListener.Get(dragBar).onDrag = delegate (GameObject a)
            {
                SetCamSize(cm);
            };
        }
        return v;
    }

    /// <summary>
    /// 创建小视窗边框
    /// </summary>
    private static void CreateRect(Camera cm)
    {

        // Frame size is the canvas size times the camera's viewport fraction; e.g. a 1920×1080
        // canvas and a 0.15×0.25 rect give 288×270.
        if (!dragRect)
        {
            Transform t = CommonUtils.SetCanvas();
            Rect r = t.GetComponent<RectTransform>().rect;
            Vector2 v = new Vector2(r.width * cm.rect.width, r.height * cm.rect.height);

            var tt = Resources.Load<Sprite>("png/m_common/m_bg_huxingTag");
            Resources.UnloadUnusedAssets();
            dragRect = new GameObject("YiGui_dragBar");
            dragRect.AddComponent<Image>().sprite = tt;
            dragRect.transform.SetParent(t);
            dragRect.transform.localPosition = new Vector3(0, -110, 0);
            dragRect.transform.localScale = Vector3.one;
            // Not a raycast target, so clicks fall through the frame to what lies beneath.
            dragRect.GetComponent<Image>().raycastTarget = false;
            dragRect.GetComponent<Image>().type = Image.Type.Sliced;
            // Anchored and pivoted at the canvas's top-right, matching where the corner view sits.
            dragRect.GetComponent<RectTransform>().anchorMin = Vector2.one;
            dragRect.GetComponent<RectTransform>().anchorMax = Vector2.one;
            dragRect.GetComponent<RectTransform>().pivot = Vector3.one;
            dragRect.GetComponent<RectTransform>().sizeDelta = v;
        }
        else
        {
            // Later calls only resize, keeping the frame in step with the view after drags.
            Transform t = CommonUtils.SetCanvas();
            Rect r = t.GetComponent<RectTransform>().rect;
            Vector2 v2 = new Vector2(r.width * cm.rect.width, r.height * cm.rect.height);
            dragRect.GetComponent<RectTransform>().sizeDelta = v2;
        }
    }

    static void UpdatePos()
    {
        // Runs through updateEvt to keep the handle on the view's bottom-left corner and the frame
        // sized to it.
        if (dragBar)
        {
            Vector3 v = topCamera.GetComponent<Camera>().ViewportToScreenPoint(new Vector3(0, 0, 0));
            Vector3 x = ShareFunction.TurnToUGUI(v);
            dragBar.transform.localPosition = x;

            Camera cam = topCamera.GetComponent<Camera>();
            CreateRect(cam);
        }
    }


    /// <summary>
    /// 摄像机比例
    /// </summary>
    private static void SetCamSize(Camera cam)
    {
        // The handle follows the pointer while dragging.
        Vector2 v = ShareFunction.TurnToUGUI(Input.mousePosition);

        dragBar.transform.localPosition = v;

        // Clamping x to 0.85 and y to 0.65 keeps the view at least 0.15 wide and 0.25 tall.
        Vector3 v2 = Camera.main.ScreenToViewportPoint(Input.mousePosition);
        if (v2.x >= 0.85f)
        {
            v2.x = 0.85f;
        }
        if (v2.y >= 0.65f)
        {
            v2.y = 0.65f;
        }
        // The view always reaches the right edge and stops 0.1 below the top. Example: pointer at
        // (0.5, 0.4) gives rect (0.5, 0.4, 0.5, 0.5).
        cam.rect = new Rect(v2.x, v2.y, 1 - v2.x, 1 - v2.y - 0.1f);
    }


    /// <summary>
    /// 立体3d
    /// </summary>
    public static void On3D()
    {
        // Main camera becomes a perspective view under CameraMY with fieldOfView 60; the corner
        // camera becomes an orthographic top-down view with YiGuiCamerCtr.
        stateValue = 1;
        Camera.main.GetComponent<CameraMY>().enabled = true;
        Camera.main.GetComponent<Camera3D>().enabled = false;
        Camera.main.orthographic = false;
        Camera.main.fieldOfView = 60;


        //旧的角度
        if (initEuler != Vector3.zero)
            Camera.main.transform.eulerAngles = initEuler;
        // On the first call this stores the current angles; later calls restore them in the line
        // above, so the main camera returns to the same orientation each time.
        if (initEuler == Vector3.zero)
            initEuler = Camera.main.transform.eulerAngles;
        //新的角度
        if (!topCamera)
        {
            // First call builds an orthographic corner camera looking straight down at the house
            // center.
            topCamera = CreateTopCam0(DrawHouseUnit.unique.Center(DHConfig.wallHeight), new Vector3(90, 0, 0));
            topCamera.AddComponent<YiGuiCamerCtr>();
        }
        else
        {
            topCamera.GetComponent<Camera>().orthographic = true;
            topCamera.GetComponent<Camera>().orthographicSize = 15;
            topCamera.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
            topCamera.transform.localEulerAngles = new Vector3(90, 0, 0);
            if (!topCamera.GetComponent<YiGuiCamerCtr>())
                topCamera.AddComponent<YiGuiCamerCtr>();

            // Removes the perspective controllers so that only YiGuiCamerCtr drives the corner
            // view.
            if (topCamera.GetComponent<Camera3D>())
                UnityEngine.Object.Destroy(topCamera.GetComponent<Camera3D>());
            if (topCamera.GetComponent<CameraMY>())
                UnityEngine.Object.Destroy(topCamera.GetComponent<CameraMY>());

            // The main camera gives up its YiGuiCamerCtr, so only the corner camera takes these
            // controls in this mode.
            if (Camera.main.GetComponent<YiGuiCamerCtr>())
            {
                UnityEngine.Object.Destroy(Camera.main.gameObject.GetComponent<YiGuiCamerCtr>());
            }
        }
    }

    private static GameObject CreateTopCam0(Vector3 v, Vector3 euler)
    {
        // Like CreateTopCam but orthographic at size 15 and without Camera3D.
        GameObject t = new GameObject();
        t.name = "YiGui_TopCam";
        t.transform.position = v;
        t.transform.eulerAngles = euler;
        t.AddComponent<Camera>();
        Camera check;
        check = t.GetComponent<Camera>();
        check.orthographic = true;
        check.orthographicSize = 15;
        check.depth = -0.5f;
        check.rect = new Rect(0.85f, 0.65f, 0.15f, 0.25f);
        check.clearFlags = CameraClearFlags.SolidColor;
        check.backgroundColor = Color.white;
        Vector2 pos = ViewToScreen(check);

        CreateRect(check);

        return t;
    }

    /// <summary>
    /// 退出定制
    /// </summary>
    public static void QuitDingZhi()
    {
        // Unsubscribing first stops UpdatePos from touching the handle and camera being destroyed.
        updateEvt -= UpdatePos;
        if (dragBar)
        {
            UnityEngine.Object.Destroy(dragBar);
        }
        if (dragRect)
        {
            UnityEngine.Object.Destroy(dragRect);
        }
        if (topCamera)
        {
            UnityEngine.Object.Destroy(topCamera);
        }
        if (Camera.main.GetComponent<YiGuiCamerCtr>())
        {
            UnityEngine.Object.Destroy(Camera.main.GetComponent<YiGuiCamerCtr>());
        }
        // Restores the main camera to full-screen perspective with fieldOfView 60 and depth -1,
        // with Camera3D in control and CameraMY off.
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera.main.orthographic = false;
        Camera.main.fieldOfView = 60;
        Camera.main.depth = -1;
        // Resetting the mode makes every branch in YiGuiCamerCtr.Update inactive.
        EnumList.yiGuiView = EnumList.YiGuiView.none;
        Camera.main.GetComponent<CameraMY>().enabled = false;
        Camera.main.GetComponent<Camera3D>().enabled = true;
        Mess.OnViewState(EnumList.ViewType.ThreeD);
    }

    /// <summary>
    /// 方向盒子在范围内
    /// </summary>
    public static bool InCamerAre()
    {
        // Returns true for SanD when the pointer is inside the corner view, and always for Top and
        // Front.
        bool freeState = false;
        if (topCamera)
        {
            Camera tcam = topCamera.GetComponent<Camera>();
            Vector3 v3 = tcam.ScreenToViewportPoint(Input.mousePosition);
            // Viewport coordinates from 0 to 1 on both axes mean the pointer is over the corner
            // view.
            if (v3.x >= 0 && v3.x <= 1 && v3.y >= 0 && v3.y <= 1)
            {
                // incore is set on press or scroll inside the view but cleared only when both are
                // idle outside it, so a drag that starts inside stays with the corner view after
                // the pointer leaves.
                if (Input.GetMouseButton(0) || Input.GetAxis("Mouse ScrollWheel") != 0)
                {
                    incore = true;
                }
                if (EnumList.yiGuiView == EnumList.YiGuiView.SanD)
                {
                    freeState = true;
                }
                else if (EnumList.yiGuiView == EnumList.YiGuiView.Top)
                {
                    // In Top mode the corner camera is perspective and driven by its Camera3D.
                    if (topCamera.GetComponent<Camera3D>())
                        topCamera.GetComponent<Camera3D>().CameraControll();
                }
                else if (EnumList.yiGuiView == EnumList.YiGuiView.Front)
                {
                    // In Front mode the corner camera's controller moves it, both inside and
                    // outside the view; CtrMgr3 itself acts only while incore is true.
                    topCamera.GetComponent<YiGuiCamerCtr>().CtrMgr3(tcam);
                }
            }
            else
            {
                if (!Input.GetMouseButton(0) && Input.GetAxis("Mouse ScrollWheel") == 0)
                {
                    incore = false;
                }
                if (EnumList.yiGuiView == EnumList.YiGuiView.Front)
                {
                    topCamera.GetComponent<YiGuiCamerCtr>().CtrMgr3(tcam);
                }
            }
        }
        ///俯视和正视时    禁止主镜头操作
        if (EnumList.yiGuiView == EnumList.YiGuiView.Top || EnumList.yiGuiView == EnumList.YiGuiView.Front)
        {
            freeState = true;
        }
        return freeState;
    }
}
