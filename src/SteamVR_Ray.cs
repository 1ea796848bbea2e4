/*
 * Lets the laser pointer drag models. Pointing at an object tagged "model" outlines it and chooses
 * a surface mask from its layer. Holding the trigger then moves it every frame along that surface,
 * and pointing away releases it. Layer-12 targets slide on FLOOR colliders of layer 9, keeping
 * their offset from the first hit. Layer-11 targets without TuoDongWindow follow layer-8 walls:
 * they turn about the vertical axis toward the wall normal and stay at a height of at least 0.1. A
 * trigger click also places the VR canvas using the target and the eye camera.
 */
using UnityEngine;
using script.common;

public class SteamVR_Ray : MonoBehaviour
{

    private SteamVR_LaserPointer slp;
    private SteamVR_TrackedController stc;
    private GameObject target;
    /// <summary>
    /// True while the trigger is held on a target; Update moves the target only then.
    /// </summary>
    private bool start;

    /// <summary>
    /// Raycast mask chosen on pointer-in; it keeps its last value when a new target's layer matches
    /// neither case.
    /// </summary>
    private LayerMask ModelLayer;

    /// <summary>
    /// Offset from the first hit point to the target, captured once per drag; Vector3.zero means
    /// not yet captured.
    /// </summary>
    private Vector3 vec3;
    // Use this for initialization
    void Start()
    {
        slp = GetComponent<SteamVR_LaserPointer>();
        slp.PointerIn += new PointerEventHandler(OnpointerIn);
        slp.PointerOut += new PointerEventHandler(OnpointerOut);

        stc = GetComponent<SteamVR_TrackedController>();
        stc.TriggerClicked += new ClickedEventHandler(OnTriggerClicked);
        stc.TriggerUnclicked += new ClickedEventHandler(OnTriggerUnclicked);

    }

    private void OnpointerIn(object sender, PointerEventArgs e)
    {
        GameObject go = e.target.gameObject;

        if (go.tag.Equals("model"))
        {
            target = go;

            // Reuses an existing outline or adds one, so repeated hovers do not stack outline
            // components.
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
                    // Layer-11 objects carrying TuoDongWindow leave the mask unchanged.
                    if (!target.GetComponent<TuoDongWindow>())
                        ModelLayer = 1 << 8;
                    break;

                case 12:
                    ModelLayer = 1 << 9;
                    break;
            }
        }
    }

    private void OnpointerOut(object sender, PointerEventArgs e)
    {
        // Leaving the target disables its outline and resets the drag state, so the next drag
        // captures a fresh offset.
        if (target != null)
        {
            target.GetComponent<OpenGLOutLine>().enabled = false;
            target = null;
            vec3 = Vector3.zero;
            start = false;
        }
    }
    private void OnTriggerClicked(object sender, ClickedEventArgs e)
    {
        if (target != null)
        {
            start = true;

            // The eye camera is looked up as a sibling under the controller's parent.
            VRCanvas.instance.SetVrCanvasPos(target, transform.parent.Find("Camera (eye)").transform);
        }

    }
    private void OnTriggerUnclicked(object sender, ClickedEventArgs e)
    {
        if (target != null)
        {
            start = false;
            //停止位置更新;
        }
    }

    void Update()
    {
        if (start)
        {
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 100, ModelLayer))
            {
                if (vec3 == Vector3.zero)
                {
                    if (hit.collider.gameObject.layer == 9)
                    {
                        vec3 = target.transform.position - hit.point;
                    }
                    else if (hit.collider.gameObject.layer == 8)
                    {
                        // On walls only the height offset is kept, so the model's position follows
                        // the hit point horizontally.
                        vec3 = new Vector3(0, (target.transform.position - hit.point).y, 0);
                    }

                }

                if (hit.collider.gameObject.layer == 9)
                {

                    // Floor-layer hits on anything not tagged FLOOR leave the target where it is
                    // this frame.
                    if (hit.collider.gameObject.tag != "FLOOR")
                        return;
                    target.transform.position = hit.point + vec3;
                }
                else if (hit.collider.gameObject.layer == 8)
                {
                    //把模型旋转到墙面高度
                    float angle = Vector3.Angle(hit.normal, target.transform.forward);
                    float dir = ShareFunction.AngleDir(hit.normal, target.transform.forward, Vector3.up);
                    target.transform.rotation = Quaternion.Euler(target.transform.eulerAngles.x, target.transform.eulerAngles.y + angle * dir, target.transform.eulerAngles.z);

                    target.transform.position = hit.point + vec3;
                    // Shifts the target so its child a1 lands on the hit point, then clamps height
                    // to 0.1; e.g. a1 0.2 below the hit raises the target by 0.2.
                    Vector3 vec = target.transform.Find("a1").position;
                    Vector3 vec1 = target.transform.position + hit.point - vec;
                    if (vec1.y < 0.1f)
                    {
                        vec1.y = 0.1f;
                    }
                    target.transform.position = vec1;
                }

            }
        }

    }
}
