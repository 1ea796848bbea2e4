// Stands in for the VRTK 3.x plug-in (namespace VRTK) as src/ uses it: controller and destination-marker
// events (never raised) and the SDK manager. No VR device is present, so no SDK
// Setup loads.
using UnityEngine;
using UnityEngine.XR;

namespace VRTK
{
    public struct ControllerInteractionEventArgs { }
    public delegate void ControllerInteractionEventHandler(object sender, ControllerInteractionEventArgs e);

    public class VRTK_ControllerEvents : MonoBehaviour
    {
        public event ControllerInteractionEventHandler TriggerPressed;
        public event ControllerInteractionEventHandler TriggerReleased;
        public event ControllerInteractionEventHandler ButtonTwoPressed;
        public event ControllerInteractionEventHandler ButtonTwoReleased;
    }

    public struct DestinationMarkerEventArgs { public Transform target; }
    public delegate void DestinationMarkerEventHandler(object sender, DestinationMarkerEventArgs e);

    public class VRTK_DestinationMarker : MonoBehaviour
    {
        public event DestinationMarkerEventHandler DestinationMarkerEnter;
        public event DestinationMarkerEventHandler DestinationMarkerExit;
    }

    public class VRTK_SDKSetup : MonoBehaviour { }

    public class VRTK_SDKManager : MonoBehaviour
    {
        static VRTK_SDKManager current;
        public static VRTK_SDKManager instance { get { return current; } }

        public VRTK_SDKSetup[] setups = new VRTK_SDKSetup[0];

        protected virtual void Awake() { if (current == null) current = this; }

        // Each setup needs its VR device running, and none is present here, so none loads.
        public void TryLoadSDKSetup(int startIndex, bool tryToReinitialize, params VRTK_SDKSetup[] sdkSetups)
        {
            Debug.Log("VRTK: no SDK Setup could be loaded, no VR device is present");
        }

        public void UnloadSDKSetup(bool disableVR = false)
        {
            if (disableVR) XRSettings.enabled = false;
        }
    }
}
