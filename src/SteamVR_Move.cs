/*
 * Teleports the play area on a trigger click. When teleportOnClick is set, a ray from the
 * controller looks for a FLOOR collider on layer 9 within 30 units. The rig origin then shifts so
 * the head stands above the hit point.
 */
using UnityEngine;

public class SteamVR_Move : MonoBehaviour
{
    public bool teleportOnClick = false;

    /// <summary>
    /// Play-area origin of the topmost SteamVR render camera, or null when none renders, in which
    /// case a click does nothing.
    /// </summary>
    Transform Reference
    {
        get
        {
            var top = SteamVR_Render.Top();
            return (top != null) ? top.origin : null;
        }
    }
    void Start()
    {
        var trackedController = GetComponent<SteamVR_TrackedController>();
        if (trackedController == null)
        {
            // Adds a tracked controller if none exists, so the trigger event is always there to
            // subscribe to.
            trackedController = gameObject.AddComponent<SteamVR_TrackedController>();
        }
        trackedController.TriggerClicked += new ClickedEventHandler(DoClick);
    }
    private void DoClick(object sender, ClickedEventArgs e)
    {
        if (teleportOnClick)
        {
            var reference = Reference;
            if (reference == null)
                return;

            var ray = new Ray(this.transform.position, this.transform.forward);
            bool bHit = false;
            RaycastHit hit;
            bHit = Physics.Raycast(ray, out hit, 30);

            if (bHit && hit.collider.gameObject.tag == "FLOOR" && hit.collider.gameObject.layer == 9)
            {
                // Only the horizontal offset counts: vr is the head at the origin's height, so the
                // origin moves by hit minus head in x and z; e.g. head (1, y, 2) and hit (4, 0, 6)
                // move it by (3, 0, 4).
                Vector3 vr = new Vector3(SteamVR_Render.Top().head.position.x, reference.position.y, SteamVR_Render.Top().head.position.z);
                reference.position += new Vector3(hit.point.x, reference.position.y, hit.point.z) - vr;
            }
        }
    }
}
