/*
 * Lets a SteamVR controller throw objects. Touching the touchpad spawns the prefab at attachPoint
 * and holds it there with a FixedJoint. Releasing the touchpad breaks the joint, gives the object
 * the controller's velocity, and destroys it after 15 seconds.
 */
using UnityEngine;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour
{
    public GameObject prefab;
    public Rigidbody attachPoint;

    SteamVR_TrackedObject trackedObj;
    FixedJoint joint;

    private void Awake()
    {
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    void FixedUpdate()
    {
        var device = SteamVR_Controller.Input((int)trackedObj.index);
        //按下触摸板
        if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Touchpad))
        {
            GameObject go = GameObject.Instantiate(prefab);
            go.transform.position = attachPoint.transform.position;

            joint = go.AddComponent<FixedJoint>();
            joint.connectedBody = attachPoint;
        }
        //松开触摸板
        else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Touchpad))
        {
            GameObject go = joint.gameObject;
            var rigidbody = go.GetComponent<Rigidbody>();
            // The joint is removed at once, so the velocities set below are not held back by it.
            DestroyImmediate(joint);
            joint = null;
            Destroy(go, 15.0f);

            // Controller velocity is in tracking space. It is turned into world space through the
            // origin, or through the parent when there is no origin.
            var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
            if (origin != null)
            {
                rigidbody.velocity = origin.TransformVector(device.velocity);
                rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
            }
            else
            {
                rigidbody.velocity = device.velocity;
                rigidbody.angularVelocity = device.angularVelocity;
            }

            // Raises Unity's default angular speed cap so the spin from the throw is not clamped.
            rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
        }
    }
}
