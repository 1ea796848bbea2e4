/*
 * Drives the main camera of the plan designer through per-frame callbacks that InitMgr registers
 * on SystemEvt. In 2D and Top views, CameraMgr first decides whether UI input should block the
 * camera. It then zooms by easing orthographicSize, pans a hidden target transform that the camera
 * copies, and re-projects the size and room labels onto the canvas. Switching between flat and
 * perspective views only sets ChangeProjection; Update turns that flag into a timed transition,
 * and LateUpdate blends the two projection matrices over half a second before flipping
 * Camera.orthographic for real.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using UnityEngine.PostProcessing;
using UnityEngine.Events;
using System.Linq;
using script.common;

public class CameraCtr
{
    public static Camera cam;
    //The camera will focus on this object
    public static Transform target;
    private static readonly float smoothTime = 0.3f; //Defines the acceleration and duration of the smoothing.
    /// <summary>
    /// Orthographic size currently shown; it eases toward desiredSize each frame instead of jumping
    /// to it.
    /// </summary>
    private static float currentSize = 6.0f;
    /// <summary>
    /// Size requested by the scroll wheel, clamped to minDistance..maxDistance, which act as
    /// orthographic size bounds rather than distances.
    /// </summary>
    private static float desiredSize = 6.0f;
    private static readonly float maxDistance = 20.0f;
    private static readonly float minDistance = .5f;
    /// <summary>
    /// Scales the per-frame lerp factor; at 60 fps Time.deltaTime * 20 is about 0.33, so a third of
    /// the remaining gap closes each frame.
    /// </summary>
    private static readonly float zoomDampening = 20.0f;
    /// <summary>
    /// World units moved per unit of mouse axis while panning, so a Mouse X of 2 shifts the target
    /// by 0.6.
    /// </summary>
    private static readonly float panSpeed = .3f;
    private static Vector2 velocity;  //Velocity used to smooth the zoom distance.
    public static MoveCamera moveCamera = MoveCamera.open;
    /// <summary>
    /// Set to no while the left button is held over UI, so a drag that started on a panel does not
    /// also pan the plan.
    /// </summary>
    public static DragCanvas _DragCanvas = DragCanvas.yes;

    public static void InitMgr()
    {
        // cam must be assigned before SetOrthographic, which reads cam.orthographic.
        CameraCtr.cam = Camera.main;
        SetOrthographic(true);
        if (SystemInfo.graphicsDeviceVendor != "NVIDIA")
        {
            cam.GetComponent<PostProcessingBehaviour>().enabled = false;
        }
        if (Alchemy.UFrame.DrawGridEvt == null)
        {
            Alchemy.UFrame.DrawGridEvt = new Action(DrawHouseUnit.unique.DrawGrid);
        }
        // The pan target is created once and reused; camera and target start together at height 12
        // above the origin.
        if (!target)
        {
            target = new GameObject().transform;
            target.name = "tartget";
        }
        Transform tagTransform = target.transform;
        Vector3 tageVt3 = new Vector3(0, 12f, 0);
        cam.transform.position = tageVt3;
        tagTransform.position = tageVt3;

        // Multicast delegates run in subscription order, so CameraMgr moves the camera before
        // Update checks for a pending projection change.
        SystemEvt.updateEvt += CameraMgr;
        SystemEvt.updateEvt += Update;
        SystemEvt.lateUpdataEve += LateUpdate;
    }
    /// <summary>
    /// Snaps to a straight-down view sized to the plan plus a margin of 2; desiredSize and
    /// currentSize are both set so no zoom animation follows.
    /// </summary>
    public static void Top(Vector3 pos)
    {
        cam.transform.position = pos;
        CameraCtr.target.position = pos;
        SetOrthographic(true);
        float f = DrawHouseUnit.unique.OrthographicSize() + 2;
        desiredSize = f;
        currentSize = f;
        cam.orthographicSize = f;
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
    }

    /// <summary>
    /// Only toggles ChangeProjection when the mode the camera will end in differs; the mode itself
    /// is switched later by LateUpdate at the end of the transition.
    /// </summary>
    public static void SetOrthographic(bool b)
    {
        bool endOrtho = cam.orthographic != (_changing != ChangeProjection);
        if (endOrtho != b)
        {
            ChangeProjection = !ChangeProjection;
        }
    }
    /// <summary>
    /// Position and rotation apply at once, while the projection blends toward perspective over the
    /// following frames.
    /// </summary>
    public static void FPPerspective(Vector3 pos)
    {
        SetOrthographic(false);
        cam.transform.position = pos;
        cam.transform.rotation = Quaternion.Euler(12f, 30, 0);
    }

    public static void ViewableLayer(int layerMask)
    {
        cam.cullingMask = layerMask;
    }

    public enum DragCanvas
    {
        yes,
        no
    }
    public enum MoveCamera
    {
        open,
        close
    }
    /// <summary>
    /// When the pointer is over GUI, holding the left button blocks canvas dragging and releasing
    /// it unblocks it; with _UIrayctr open the method then stops before zoom and pan. Off the GUI
    /// it reopens _UIrayctr and re-enables dragging once the left button is up.
    /// </summary>
    private static void CameraMgr()
    {
        if (ShareFunction.CheckGuiRaycastObjects())
        {
            if (Input.GetMouseButton(0))
            {
                _DragCanvas = DragCanvas.no;
            }
            if (Input.GetMouseButtonUp(0))
            {
                _DragCanvas = DragCanvas.yes;
            }


            if (ViewMode._UIrayctr == ViewMode.UIrayctr.open)
            {
                return;
            }
        }
        else
        {
            ViewMode._UIrayctr = ViewMode.UIrayctr.open;
            if (!Input.GetMouseButton(0))
            {
                _DragCanvas = DragCanvas.yes;
            }
        }
        if (EnumList.mType == EnumList.ViewType.TwoD || EnumList.mType == EnumList.ViewType.Top)
        {
            // cam.orthographic keeps its old value during a transition, so zoom and pan also run
            // while blending away from orthographic.
            if (EnumList.tihuan == EnumList.TiHuanMaterial.NO && cam.orthographic == true)
            {
                cam.transform.rotation = Quaternion.Euler(90, 0, 0);

                if (ShareFunction.CheckGuiRaycastObjects() == false)
                {
                    // The step is proportional to the current size, so zoom feels the same at any
                    // scale: a scroll of 0.1 at 60 fps with size 6 gives 6 - 0.1 * (1/60) * 60 * 6
                    // = 5.4.
                    desiredSize -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * 60 * Mathf.Abs(desiredSize);
                }
                desiredSize = Mathf.Clamp(desiredSize, minDistance, maxDistance);
                if (desiredSize != currentSize)
                {
                    // slowly move towards the desired distance
                    currentSize = Mathf.Lerp(currentSize, desiredSize, Time.deltaTime * zoomDampening);
                    cam.orthographicSize = currentSize;
                }


                Drag();
                UpdateUiPos();


            }
        }
    }
    public static bool ChangeProjection;
    private static float Distance()
    {
        return Mathf.SmoothDamp(cam.orthographicSize, target.position.y, ref velocity.y, smoothTime) * Input.GetAxis("Mouse ScrollWheel");
    }

    /// <summary>
    /// Pans only the target; the camera copies it at the end. Left drag pans only in None or Add
    /// modes, while middle drag works in any mode that is not Move.
    /// </summary>
    private static void Drag()
    {
        if (moveCamera == MoveCamera.close || XuanZhuanMgr.swichMgr == XuanZhuanMgr.SwichMgr.close || GameTool.GameToolCtr.enterTool == true)
        {
            return;
        }
        bool panned = false;
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            if (EnumList._drawType == EnumList.DrawType.None || EnumList._mouseRight == EnumList.MouseRight.yes)
            {

                if (EnumList._drawType != EnumList.DrawType.Move && _DragCanvas == DragCanvas.yes)
                {

                    if (EditRegion.drawType == NDrawType.None || Input.GetMouseButton(2))
                    {
                        if (DrawHouseUnit.drawType == NDrawType.None || Input.GetMouseButton(2))
                        {
                            if (LinMoTuSM.linmo != null)
                            {
                                LinMoTuSM.linmo(ImportMgr.mCopyType.CLOSE);
                            }

                            target.rotation = cam.transform.rotation;
                            // target.rotation is set to the camera's rotation first, so local
                            // right is screen right; the minus sign makes the plan follow the
                            // cursor.
                            target.Translate(Vector3.right * -1 * Input.GetAxis("Mouse X") * panSpeed);
                            target.Translate(cam.transform.up * -1 * Input.GetAxis("Mouse Y") * panSpeed, Space.World);

                            panned = true;
                        }
                    }

                }
            }
        }

        // panned keeps middle-button drags that already moved in the first block from being
        // translated twice.
        if (!panned && Input.GetMouseButton(2) && EnumList._drawType == EnumList.DrawType.None)
        {
            if (EnumList._drawType != EnumList.DrawType.Move)
            {
                if (SystemEvt.mNull != null)
                {
                    SystemEvt.mNull();
                }
                if (LinMoTuSM.linmo != null)
                {
                    LinMoTuSM.linmo(ImportMgr.mCopyType.CLOSE);
                }

                target.rotation = cam.transform.rotation;
                target.Translate(Vector3.right * -1 * Input.GetAxis("Mouse X") * panSpeed);
                target.Translate(cam.transform.up * -1 * Input.GetAxis("Mouse Y") * panSpeed, Space.World);
            }
        }
        // With _UIrayctr closed, the camera is recentred on the plan and resized, and the target
        // is resynced so later pans start from there.
        if (ViewMode._UIrayctr == ViewMode.UIrayctr.close)
        {
            cam.transform.position = DrawHouseUnit.unique.Center(10);
            cam.orthographicSize = DrawHouseUnit.unique.OrthographicSize() + 2;
            target.position = cam.transform.position;
        }
        else
        {
            cam.transform.position = target.position;


        }
    }

    /// <summary>
    /// Projects world anchors to screen and then to canvas space every frame, so labels stay on the
    /// plan after zoom and pan; a room's uiPos x,y is read as world x,z on the ground plane.
    /// </summary>
    private static void UpdateUiPos()
    {
        foreach (var item in HouseMng.sizeLineUi)
        {
            item.Key.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(item.Value));
        }
        foreach (var item in HouseMng.roomsInfos)
        {
            item.Value.uiObj.transform.localPosition = ShareFunction.TurnToUGUI(Camera.main.WorldToScreenPoint(new Vector3(HouseMng.roomsInfos[item.Key].uiPos.x, 0, HouseMng.roomsInfos[item.Key].uiPos.y)));
        }
    }
    ///////////////////////////////////////

    ///on dragging ended event, here you could get the drag info and the gesture recognized to do some calculation
    private static void OnDraggingEndE(DragInfo dragInfoData)
    {
        moveSpeed = dragInfoData.delta;
    }

    ///on pinching information event, here you could get the pinch info and the gesture recognized to do some calculation
    private static void OnPinchingE(PinchInfo pinchInfo)
    {
        pinchSpeed = pinchInfo.magnitude;
    }

    #region auto move camera
    static bool addDraggingEvent = false;
    static bool addPinchingEvent = false;
    static Vector2 moveSpeed = Vector2.zero;
    static float pinchSpeed = 0;

    ///remove dragging event when the special interface is closed
    private static void RemveDraggingEvent()
    {
        // Only acts if the handler was added and Gesture still has listeners; it clears the drag
        // speed and reports COPY to linmo.
        if (addDraggingEvent && Gesture.onDraggingE != null)
        {
            Gesture.RemoveDraggingEvent(OnDraggingEndE);
            addDraggingEvent = false;
            moveSpeed = Vector2.zero;
            if (LinMoTuSM.linmo != null)
            {
                LinMoTuSM.linmo(ImportMgr.mCopyType.COPY);
            }
        }
    }

    #endregion


    ////////////////////////////////////////////////////
    private static void Update()
    {
        // While a transition runs, new requests wait until it ends; otherwise a
        // pending flag starts a transition at t = 0.
        if (_changing)
        {

            return;
        }
        if (ChangeProjection)
        {
            ChangeProjection = false;
            _changing = true;
            _currentT = 0;
        }
    }

    private readonly static float projectionChangeTime = 0.5f;
    public static bool _changing;
    private static float _currentT;
    private static void LateUpdate()
    {
        if (!_changing) return;

        // Both matrices are captured each frame by briefly switching the mode and resetting, then
        // the real mode is restored for the blend.
        bool isOrtho = Camera.main.orthographic;

        Matrix4x4 orthoMatrix;
        Matrix4x4 perspMatrix;
        if (isOrtho)
        {
            orthoMatrix = Camera.main.projectionMatrix;
            Camera.main.orthographic = false;
            Camera.main.ResetProjectionMatrix();
            perspMatrix = Camera.main.projectionMatrix;
        }
        else
        {
            perspMatrix = Camera.main.projectionMatrix;
            Camera.main.orthographic = true;
            Camera.main.ResetProjectionMatrix();
            orthoMatrix = Camera.main.projectionMatrix;
        }
        Camera.main.orthographic = isOrtho;

        // Progresses over projectionChangeTime seconds, so 0.5 s gives t = 1 after about 30 frames
        // at 60 fps.
        _currentT += Time.deltaTime / projectionChangeTime;
        if (_currentT < 1)
        {
            // Ortho to perspective eases in with t², and the reverse eases out with √t; at t = 0.5
            // the weights are 0.25 and about 0.71.
            if (isOrtho)
            {
                Camera.main.projectionMatrix = MatrixLerp(orthoMatrix, perspMatrix, _currentT * _currentT);
            }
            else
            {
                Camera.main.projectionMatrix = MatrixLerp(perspMatrix, orthoMatrix, Mathf.Sqrt(_currentT));
            }
        }
        else
        {
            // On completion the mode flips and the default matrix replaces the blended one.
            _changing = false;
            Camera.main.orthographic = !isOrtho;
            Camera.main.ResetProjectionMatrix();
        }
    }

    /// <summary>
    /// Blends every element linearly row by row, with t clamped to 0..1, so t = 0 returns from and
    /// t = 1 returns to.
    /// </summary>
    static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        Matrix4x4 ret = new Matrix4x4();
        ret.SetRow(0, Vector4.Lerp(from.GetRow(0), to.GetRow(0), t));
        ret.SetRow(1, Vector4.Lerp(from.GetRow(1), to.GetRow(1), t));
        ret.SetRow(2, Vector4.Lerp(from.GetRow(2), to.GetRow(2), t));
        ret.SetRow(3, Vector4.Lerp(from.GetRow(3), to.GetRow(3), t));
        return ret;
    }
}
