/*
 * Orbits the camera around a target object placed near the house centre. Init runs on every
 * enable. It creates the static target once, sets it at height 2 over the centre, lifts the camera
 * to y 10, works out a starting distance and aims for a 70-degree pitch. Each frame, unless
 * YiGuiViewCtr.InCamerAre is true, CameraControll reads the mouse: the right button orbits, the
 * middle button pans the target and the wheel zooms. It then eases the rotation and distance
 * toward their desired values and places the camera behind the target. The touch callbacks store
 * drag and pinch deltas that CameraControllTouch uses in the same way.
 */
using UnityEngine;

public class Camera3D : MonoBehaviour
{
    private Transform target;

    private float distance = 1f;

    private float xSpeed = 200f;

    private float ySpeed = 200f;

    private int yMinLimit;

    private int yMaxLimit = 90;

    private int zoomRate = 60;

    private float panSpeed = 0.3f;

    private float zoomDampening = 7f;

    private float zoomDampeningRight = 8f;

    private float maxDistance = 200f;

    private float minDistance = 0.6f;

    /// <summary>
    /// xDeg is the pitch and yDeg the yaw. Both are combined into desiredRotation.
    /// </summary>
    private float xDeg;

    private float yDeg;

    private float currentDistance;

    /// <summary>
    /// Input changes only desiredDistance. currentDistance follows it by Lerp each frame.
    /// </summary>
    private float desiredDistance;

    private Quaternion currentRotation;

    private Quaternion desiredRotation;

    private Quaternion rotation = default(Quaternion);

    private Vector3 position;

    /// <summary>
    /// Static, so the target object outlives this component and is shared by later enables.
    /// </summary>
    private static GameObject go;

    private Vector2 moveSpeed;

    private Vector2 rotateSpeed;

    private float pinchSpeed;

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        Vector3 arg = DrawHouseUnit.unique.Center(0f);
        if (!go)
        {
            go = new GameObject("CamTarget3D");
            go.transform.position = arg + base.transform.forward * distance;
            go.transform.eulerAngles = base.transform.eulerAngles;
        }
        target = go.transform;
        // Every Init moves the target back over the house centre at height 2, whatever panning was
        // done before.
        target.position = new Vector3(arg.x, 2f, arg.z);
        base.transform.position = new Vector3(base.transform.position.x, 10f, base.transform.position.z);
        // The distance is the camera-to-target distance plus 3. For example, a camera straight
        // above the target gives 10 − 2 = 8, so the distance becomes 11.
        distance = Vector3.Distance(base.transform.position, target.position) + 3f;
        currentDistance = distance;
        desiredDistance = distance;
        position = base.transform.position;
        rotation = base.transform.rotation;
        currentRotation = base.transform.rotation;
        desiredRotation = base.transform.rotation;
        xDeg = 70f;
        yDeg = 0f;
        // Only the desired rotation changes here, so the camera swings to a 70-degree pitch over
        // the next frames.
        desiredRotation = Quaternion.Euler(xDeg, yDeg, 0f);
    }

    private void Update()
    {
        if (target == null)
        {
            return;
        }
        // Skips all control while InCamerAre is true. After handling input it sets
        // ViewMode._UIrayctr to open.
        if (!YiGuiViewCtr.InCamerAre())
        {
            CameraControll();
            ViewMode._UIrayctr = ViewMode.UIrayctr.open;
        }
    }

    private void OnDraggingE(DragInfo dragInfoData)
    {
        this.moveSpeed = dragInfoData.delta;
    }

    private void OnPinchingE(PinchInfo pinchInfo)
    {
        this.pinchSpeed = pinchInfo.magnitude;
    }

    private void OnRotateingE(DragInfo dragInfoData)
    {
        this.rotateSpeed = dragInfoData.delta;
    }

    public void CameraControllTouch()
    {
        if (Input.touchCount > 0 && Input.touchCount <= 2)
        {
            if (Input.touchCount == 1)
            {
                // Copying the camera rotation onto the target makes Translate's local right match
                // the screen's right. The vertical pan uses the camera's up axis in world space.
                target.rotation = base.transform.rotation;
                target.Translate(Vector3.right * (0f - moveSpeed.x) * panSpeed * Time.deltaTime);
                target.Translate(base.transform.up * (0f - moveSpeed.y) * panSpeed * Time.deltaTime, Space.World);
            }
            if (Input.touchCount == 2)
            {
                yDeg += rotateSpeed.x * xSpeed * 0.12f * Time.deltaTime;
                xDeg -= rotateSpeed.y * ySpeed * 0.12f * Time.deltaTime;
                xDeg = ClampAngle(xDeg, yMinLimit, yMaxLimit);
                desiredRotation = Quaternion.Euler(xDeg, yDeg, 0f);
                currentRotation = base.transform.rotation;
                rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampeningRight);
                base.transform.rotation = rotation;
                // The zoom step scales with the current distance. For example, pinch 100,
                // deltaTime 0.02, rate 60 and distance 10 give 0.5 × 0.02 × 60 × 10 = 6, which is
                // then clamped to 0.6..200.
                desiredDistance += pinchSpeed / 200f * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
                desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
                currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
            }
            // Places the camera currentDistance back from the target along the eased rotation's
            // forward axis, so the target stays centred.
            position = target.position - rotation * Vector3.forward * currentDistance;
            base.transform.position = position;
        }
    }

    public void CameraControll()
    {
        // When the pointer is over GUI, input is ignored, but the easing below still runs so
        // motion already under way finishes.
        if (!script.common.ShareFunction.CheckGuiRaycastObjects())
        {
            if (Input.GetMouseButton(1))
            {
                // A Mouse X axis of 1 changes the yaw by 200 × 0.02 = 4 degrees.
                yDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                xDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
                xDeg = ClampAngle(xDeg, yMinLimit, yMaxLimit);
                desiredRotation = Quaternion.Euler(xDeg, yDeg, 0f);
            }
            else if (Input.GetMouseButton(2))
            {
                target.rotation = base.transform.rotation;
                target.Translate(Vector3.right * (0f - Input.GetAxis("Mouse X")) * panSpeed);
                target.Translate(base.transform.up * (0f - Input.GetAxis("Mouse Y")) * panSpeed, Space.World);
            }
            // A positive wheel value shrinks the distance in proportion to it. For example, axis
            // 0.1, deltaTime 0.02, rate 60 and distance 10 move it closer by 1.2.
            desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
        }
        currentRotation = base.transform.rotation;
        // The Lerp factor deltaTime × 8 covers about 13% of the remaining angle per frame at 60
        // fps, giving an easing that slows as it nears the goal.
        rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampeningRight);
        base.transform.rotation = rotation;
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
        currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
        position = target.position - rotation * Vector3.forward * currentDistance;
        base.transform.position = position;
    }

    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < 0f)
        {
            angle += 1f;
        }
        if (angle > 360f)
        {
            angle -= 360f;
        }
        return Mathf.Clamp(angle, min, max);
    }
}
