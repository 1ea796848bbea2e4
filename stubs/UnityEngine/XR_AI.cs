// Stands in for Unity's UnityEngine.XR (XRSettings) and UnityEngine.AI namespaces as src/ uses them.
// No XR device is loaded on this host, so XR cannot be switched on.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        // XR runs only with a loaded device; none is loaded, so a request to enable it leaves it off.
        public static bool enabled { get { return false; } set { } }
    }
}

namespace UnityEngine.AI
{
    // src/Navigation2DView.cs imports this namespace without using a member of it.
    public static class NavMesh { }
}
