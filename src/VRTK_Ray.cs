/*
 * Controller pointer logic for VR editing. When the pointer enters an object tagged "model", that
 * object becomes the static target, gets its outline enabled or added, and its layer sets the
 * raycast mask. Pressing the trigger starts moving it and opens VRCanvas. Each frame while moving,
 * a 100-unit forward ray against that mask either slides the target over the floor or turns it
 * against a wall. Button two toggles VRCanvas_Main. Start subscribes to nothing unless both VRTK
 * components are present.
 */
using UnityEngine;
using VRTK;

public class VRTK_Ray : MonoBehaviour
{
	private bool start = false;
	/// <summary>
	/// Starts as an empty mask, so no ray hits until a layer 11 or 12 target sets it; other layers
	/// keep the previous mask.
	/// </summary>
	private LayerMask ModelLayer;
    public static GameObject target = null;
    [SerializeField]
    Transform lookAtTargetTran;
    private VRTK_ControllerEvents controllerEvents;
    private VRTK_DestinationMarker destinationMarker;
    /// <summary>
    /// Offset captured on the first hit of a move; zero means "not yet captured" and is reset on
    /// pointer out.
    /// </summary>
    private Vector3 vec3;

    // Use this for initialization
    void Start()
    {
        if (GetComponent<VRTK_ControllerEvents>() == null)
        {
            Debug.Log("请添加 VRTK_ControllerEvents 对象");
            return;
        }
        controllerEvents = GetComponent<VRTK_ControllerEvents>();
        if (GetComponent<VRTK_DestinationMarker>() == null)
        {
            Debug.Log("请添加 VRTK_DestinationMarker 对象");
            return;
        }
        destinationMarker = GetComponent<VRTK_DestinationMarker>();
        controllerEvents.TriggerPressed += new ControllerInteractionEventHandler(DoTriggerClicked);
        controllerEvents.TriggerReleased += new ControllerInteractionEventHandler(DoTriggerUnclicked);

        controllerEvents.ButtonTwoPressed += new ControllerInteractionEventHandler(DoButtonTwoPressed);
        controllerEvents.ButtonTwoReleased += new ControllerInteractionEventHandler(DoButtonTwoReleased);

        destinationMarker.DestinationMarkerEnter += new DestinationMarkerEventHandler(DoPointerIn);
        destinationMarker.DestinationMarkerExit += new DestinationMarkerEventHandler(DoPointerOut);
    }

    private void DoButtonTwoPressed(object sender, ControllerInteractionEventArgs e)
    {
        if(VRCanvas_Main.instance.vrMainCanvasHildShow == VRCanvas_Main.VRMainCanvasHildShow.Hild)
        {
            VRCanvas_Main.instance.MainCanvasHildShow(true);
        }
        else if (VRCanvas_Main.instance.vrMainCanvasHildShow == VRCanvas_Main.VRMainCanvasHildShow.Show)
        {
            VRCanvas_Main.instance.MainCanvasHildShow(false);
        }
    }

    private void DoButtonTwoReleased(object sender, ControllerInteractionEventArgs e)
    {

    }

    private void DoPointerIn(object sender, DestinationMarkerEventArgs e)
    {
        GameObject a = e.target.gameObject;
        if (a.tag.Equals("model"))
        {
            target = a;
            if (target.GetComponent<OpenGLOutLine>())
            {
                target.GetComponent<OpenGLOutLine>().enabled = true;
            }
            else
            {
                target.AddComponent<OpenGLOutLine>();
            }
            switch (target.layer)
            {
                case 11:
                    if (!target.GetComponent<TuoDongWindow>())
                    {
                        /////悬空窗
                        ModelLayer = 1 << 8;
                    }
                    break;
                case 12:
                    ////浴室柜
                    ModelLayer = 1 << 9;
                    break;
                default:
                    break;
            }
        }
    }

    private void DoPointerOut(object sender, DestinationMarkerEventArgs e)
    {
        if (target != null)
        {
            // Every object stored as target got an OpenGLOutLine in DoPointerIn, so this lookup
            // finds one.
            target.GetComponent<OpenGLOutLine>().enabled = false;
            target = null;
            vec3 = Vector3.zero;
            start = false;
        }
    }

    private void DoTriggerClicked(object sender, ControllerInteractionEventArgs e)
    {
        if (target != null)
        {
            start = true;
            Vector3 siz = script.common.ShareFunction.GetColliderSize(target);
            Vector3 pos = new Vector3(target.transform.position.x, target.transform.position.y + siz.y, target.transform.position.z);
            VRCanvas.instance.SetVrCanvasPos(target, lookAtTargetTran);
        }
    }

    private void DoTriggerUnclicked(object sender, ControllerInteractionEventArgs e)
    {
        // Releasing the trigger stops the move but keeps the target selected.
        if (target != null)
            start = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (start)
        {
            Ray ray = new Ray(this.transform.position, this.transform.forward);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100.0f, ModelLayer))
            {
                // The offset is taken once per move: the full offset for layer 9, only the height
                // difference for layer 8.
                if (vec3 == Vector3.zero)
                {
                    if (hit.collider.gameObject.layer == 9)
                    {
                        vec3 = target.transform.position - hit.point;
                    }
                    else if (hit.collider.gameObject.layer == 8)
                    {
                        /////判断靠近的墙是哪面墙
                        vec3 = new Vector3(0.0f, (target.transform.position - hit.point).y, 0.0f);
                    }
                }
                if (hit.collider.gameObject.layer == 9)
                {
                    // On layer 9 only colliders tagged "FLOOR" move the target; anything else ends
                    // this frame.
                    if (hit.collider.gameObject.tag != "FLOOR")
                        return;
                    target.transform.position = hit.point + vec3;
                }
                else if (hit.collider.gameObject.layer == 8)
                {
                    // The unsigned angle between the wall normal and the target's forward,
                    // multiplied by ShareFunction.AngleDir, is added to the yaw.
                    float ang1 = Vector3.Angle(hit.normal, target.transform.forward);
                    float ang2 = script.common.ShareFunction.AngleDir(hit.normal, target.transform.forward, Vector3.up);
                    target.transform.rotation = Quaternion.Euler(target.transform.eulerAngles.x, target.transform.eulerAngles.y + ang1 * ang2, target.transform.eulerAngles.z);
                    target.transform.position = hit.point + vec3;
                    Vector3 pos = target.transform.Find("a1").position;
                    // Shifts the target so child "a1" sits on the hit point: target (0,1.5,5), hit
                    // (0,1,5) and a1 (0,1.2,4.9) give (0,1.3,5.1).
                    Vector3 v3 = target.transform.position + hit.point - pos;
                    // Height is held at 0.1 or more.
                    if (v3.y < 0.1f)
                    {
                        v3.y = 0.1f;
                    }
                    target.transform.position = v3;
                }
            }
        }
    }
}
