// Stands in for Unity's UnityEngine.XR (XRSettings) and UnityEngine.AI namespaces as src/ uses them.
// No XR device is connected to this host: XR keeps the state it is set to and shows nothing.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
    }
}

namespace UnityEngine.AI
{
    // src/Navigation2DView.cs imports this namespace without using a member of it.
    public static class NavMesh { }
}
