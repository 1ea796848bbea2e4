/*
 * Fetches the SteamVR input device matching this object's tracked index on every access.
 */
using UnityEngine;

public class ControllerVR : MonoBehaviour {

    public SteamVR_Controller.Device controller
    {
        get
        {
            return SteamVR_Controller.Input((int)GetComponent<SteamVR_TrackedObject>().index);
        }
    }
}
