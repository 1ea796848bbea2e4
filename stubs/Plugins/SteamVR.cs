// Stands in for the SteamVR plug-in 1.x (Valve.VR.EVRButtonId and the SteamVR_* components) as src/ uses it.
// No headset or controller is connected: device queries answer false/zero, and the controller events never
// fire. The laser pointer raycasts along its forward axis as the plug-in does.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

namespace Valve.VR
{
    public enum EVRButtonId { k_EButton_SteamVR_Touchpad = 32, k_EButton_Axis1 = 33 }
}

public class SteamVR_Camera : MonoBehaviour
{
    public Transform head { get { return transform; } }
    public Transform origin { get { return transform.parent; } }

    void OnEnable() { SteamVR_Render.cameras.Add(this); }
    void OnDisable() { SteamVR_Render.cameras.Remove(this); }
}

public class SteamVR_Render : MonoBehaviour
{
    internal static readonly List<SteamVR_Camera> cameras = new List<SteamVR_Camera>();

    // The last enabled VR camera, or null when there is none.
    public static SteamVR_Camera Top()
    {
        cameras.RemoveAll(c => c == null);
        return cameras.Count > 0 ? cameras[cameras.Count - 1] : null;
    }
}

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { }

    public EIndex index;
    public Transform origin;
}

public class SteamVR_Controller
{
    public class ButtonMask
    {
        public const ulong Touchpad = 1ul << (int)EVRButtonId.k_EButton_SteamVR_Touchpad;
    }

    // A tracked device as the runtime reports it; nothing is connected, so nothing is pressed or moving.
    public class Device
    {
        public Vector3 velocity { get { return Vector3.zero; } }
        public Vector3 angularVelocity { get { return Vector3.zero; } }
        public bool GetTouchDown(ulong buttonMask) { return false; }
        public bool GetTouchUp(ulong buttonMask) { return false; }
        public bool GetPressDown(EVRButtonId buttonId) { return false; }
        public bool GetPressUp(EVRButtonId buttonId) { return false; }
    }

    public static Device Input(int deviceIndex) { return new Device(); }
}

public struct ClickedEventArgs { }
public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

public class SteamVR_TrackedController : MonoBehaviour
{
    public event ClickedEventHandler TriggerClicked;
    public event ClickedEventHandler TriggerUnclicked;
}

public struct PointerEventArgs { public Transform target; }
public delegate void PointerEventHandler(object sender, PointerEventArgs e);

public class SteamVR_LaserPointer : MonoBehaviour
{
    public event PointerEventHandler PointerIn;
    public event PointerEventHandler PointerOut;
    Transform previousContact;

    public virtual void OnPointerIn(PointerEventArgs e) { if (PointerIn != null) PointerIn(this, e); }
    public virtual void OnPointerOut(PointerEventArgs e) { if (PointerOut != null) PointerOut(this, e); }

    void Update()
    {
        RaycastHit hit;
        Transform contact = Physics.Raycast(new Ray(transform.position, transform.forward), out hit) ? hit.transform : null;
        if (contact == previousContact) return;
        if (previousContact != null) OnPointerOut(new PointerEventArgs { target = previousContact });
        if (contact != null) OnPointerIn(new PointerEventArgs { target = contact });
        previousContact = contact;
    }
}
