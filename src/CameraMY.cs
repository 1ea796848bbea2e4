/*
 * Drives the main camera in a first-person walkthrough by moving a "player" object and keeping the
 * camera 0.65 above it. Init runs on every enable. It finds or creates the player and takes
 * Camera.main's transform. It places the player, then seeds the camera position, rotation and the
 * stored angles m_camRot. Update returns early when a GUI raycast hits while ViewMode._UIrayctr is
 * close. Otherwise, unless InCamerAre is true, it runs Control: the right mouse button turns the
 * view, W/S and the wheel move forward and back, A/D strafe, and the camera then follows the
 * player. resetPosition lets other code move the player.
 */
using UnityEngine;

public class CameraMY : MonoBehaviour
{
    private enum AddTouchEvent
    {
        None,
        Add
    }

    /// <summary>
    /// Walking speed in units per second; it is multiplied by Time.deltaTime.
    /// </summary>
    private float m_movSpeed = 5f;

    private float m_movSpeed_touch = 1.5f;

    private float m_camHeight = 0.65f;

    private Transform m_transform;

    private GameObject go;

    private Transform m_camTransform;

    /// <summary>
    /// Holds the camera's Euler angles. RotationXY adds to these values instead of reading them
    /// back from the transform.
    /// </summary>
    private Vector3 m_camRot;

    private float distance = 5f;

    private float xSpeed = 30f;

    private float ySpeed = 30f;

    private int yMinLimit = -360;

    private int yMaxLimit = 360;

    private float xDeg;

    private float yDeg;

    private float currentDistance;

    private float desiredDistance;

    private Quaternion currentRotation;

    private Quaternion desiredRotation;

    private Quaternion rotation;

    private Vector3 position;

    private Vector3 targetOffset;

    private Vector2 moveSpeed;

    private Vector2 rotateSpeed;

    private float pinchSpeed;

    /// <summary>
    /// Holds the last point given to resetPosition, with y forced to 1.5.
    /// </summary>
    public Vector3 manYouCenterFormMainSence = default(Vector3);

    private bool addDrag_Rotate_Pinch;

    private AddTouchEvent addTouchEventE;

    private void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        go = CreatePlayer();
        m_camTransform = Camera.main.transform;
        go.transform.position = m_camTransform.position + m_camTransform.forward * distance;
        go.transform.rotation = Quaternion.Euler(0f, go.transform.eulerAngles.y, 0f);
        m_transform = go.transform;
        // When the house has outline regions, the player starts at the camera's position with a
        // pitch of 12 and a yaw of 30.
        if (DrawHouseUnit.unique.outlineRegions.Count != 0)
        {
            m_transform.position = m_camTransform.position;
            (m_transform).transform.rotation = Quaternion.Euler(12f, 30f, 0f);
        }
        Vector3 pos = m_transform.position;
        pos.y += m_camHeight;
        // The camera sits m_camHeight above the player and copies its rotation.
        m_camTransform.position = pos;
        m_camTransform.rotation = m_transform.rotation;
        m_camRot = m_camTransform.eulerAngles;
    }

    private GameObject CreatePlayer()
    {
        // A new player starts at (0, 1.5, 0) facing straight down. An existing one is turned to
        // the same pitch and moved to Center(DHConfig.wallHeight).
        if (GameObject.Find("player") == null)
        {
            return new GameObject("player")
            {
                transform =
                {
                    position = new Vector3(0f, 1.5f, 0f),
                    localScale = Vector3.one,
                    eulerAngles = new Vector3(90f, 0f, 0f)
                }
            };
        }
        GameObject gameObject = GameObject.Find("player");
        gameObject.transform.eulerAngles = new Vector3(90f, 0f, 0f);
        gameObject.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
        return gameObject;
    }

    public void resetPosition(Vector3 p)
    {
        manYouCenterFormMainSence = p;
        manYouCenterFormMainSence.y = 1.5f;
        // Before Init has run there is no player transform, so only the stored point changes.
        if ((bool)m_transform)
        {
            m_transform.position = manYouCenterFormMainSence;
            m_camRot = new Vector3(0f, 0f, 0f);
            (m_transform).transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }

    private void RotationXY()
    {
        float yawDelta = Input.GetAxis("Mouse X") * xSpeed * 0.1f;
        float pitchDelta = Input.GetAxis("Mouse Y") * ySpeed * 0.1f;
        // Moving the mouse up lowers the pitch, which tilts the view upward. One axis unit turns
        // by 30 × 0.1 = 3 degrees.
        m_camRot.x -= pitchDelta;
        m_camRot.y += yawDelta;
        m_camTransform.eulerAngles = m_camRot;
        Vector3 eulerAngles = m_camTransform.eulerAngles;
        // The player keeps only the yaw, so its local forward stays level and walking does not
        // climb or dive.
        eulerAngles.x = (eulerAngles.z = 0f);
        m_transform.eulerAngles = eulerAngles;
    }

    private void Update()
    {
        if (script.common.ShareFunction.CheckGuiRaycastObjects() && ViewMode._UIrayctr == ViewMode.UIrayctr.close)
        {
            return;
        }
        if (!YiGuiViewCtr.InCamerAre())
        {
            Control();
            ViewMode._UIrayctr = ViewMode.UIrayctr.open;
        }
    }

    private void Control()
    {
        float moveX = 0f;
        float moveY = 0f;
        float moveZ = 0f;
        if (Input.GetMouseButton(1))
        {
            RotationXY();
        }
        // Only the sign of the wheel counts, and each scrolled frame adds one step of m_movSpeed ×
        // deltaTime. The wheel and W/S add together: both pushing forward at a deltaTime of 0.02
        // move 0.2 units.
        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            moveZ -= m_movSpeed * Time.deltaTime;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            moveZ += m_movSpeed * Time.deltaTime;
        }
        // The else-if gives W priority over S, and A over D, when both are held.
        if (Input.GetKey(KeyCode.W))
        {
            moveZ += m_movSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.S))
        {
            moveZ -= m_movSpeed * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.A))
        {
            moveX -= m_movSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            moveX += m_movSpeed * Time.deltaTime;
        }
        // Translate uses the player's local axes, so movement follows the current yaw.
        m_transform.Translate(new Vector3(moveX, moveY, moveZ));
        // Caps the player height at 1; there is no lower limit.
        if (m_transform.position.y > 1f)
        {
            m_transform.position = new Vector3(m_transform.position.x, 1f, m_transform.position.z);
        }
        Vector3 pos = m_transform.position;
        pos.y += m_camHeight;
        m_camTransform.position = pos;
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
}
