// Stand-in for Unity's Light, RenderSettings, GL and the UnityEngine.Rendering enums: nothing is lit or drawn;
// lights and settings keep their values, GL calls do nothing.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only Off and On exist here; Unity's ShadowCastingMode also has TwoSided (2) and ShadowsOnly
    /// (3).
    /// </summary>
    public enum ShadowCastingMode { Off = 0, On = 1 }
    public enum AmbientMode { Skybox = 0, Trilight = 1 }
    public enum DefaultReflectionMode { Skybox = 0 }
}

namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }
    /// <summary>
    /// Unity's LightShadows also has Hard (1). A cast of 1 gives an unnamed value in this stub.
    /// </summary>
    public enum LightShadows { None = 0, Soft = 2 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowBias { get; set; } = 0.05f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public int cullingMask { get; set; } = -1;
        public float colorTemperature { get; set; } = 6570f;
    }

    public static class RenderSettings
    {
        public static AmbientMode ambientMode { get; set; } = AmbientMode.Skybox;
        public static Color ambientSkyColor { get; set; } = new Color(0.212f, 0.227f, 0.259f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.114f, 0.125f, 0.133f);
        public static Color ambientGroundColor { get; set; } = new Color(0.047f, 0.043f, 0.035f);
        public static Color ambientLight { get => ambientSkyColor; set => ambientSkyColor = value; }
        public static DefaultReflectionMode defaultReflectionMode { get; set; }
    }

    public static class GL
    {
        public const int LINES = 1, LINE_STRIP = 2, QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Color(Color c) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void MultMatrix(Matrix4x4 m) { }
    }
}
