// Stand-in for UnityEngine.Camera (perspective and orthographic projection, screen/viewport/world conversions), Screen and Resolution.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_All = new List<Camera>();
        Matrix4x4? m_Projection, m_View;
        float? m_Aspect;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture { get; set; }

        internal override void OnAttach() { s_All.Add(this); }
        internal override void OnDetach() { s_All.Remove(this); }

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect
        {
            get { Rect r = rect; int w = TargetWidth, h = TargetHeight; return new Rect(r.x * w, r.y * h, r.width * w, r.height * h); }
            set { int w = TargetWidth, h = TargetHeight; rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h); }
        }
        public float aspect
        {
            get { if (m_Aspect.HasValue) return m_Aspect.Value; Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; }
            set => m_Aspect = value;
        }

        // OpenGL-style projection as Unity reports it (camera looks down -z in camera space).
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                float n = nearClipPlane, f = farClipPlane;
                var m = new Matrix4x4();
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    m.m00 = 1 / w; m.m11 = 1 / h; m.m22 = -2 / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1;
                }
                else
                {
                    float c = 1 / (float)Math.Tan(fieldOfView * Math.PI / 360);
                    m.m00 = c / aspect; m.m11 = c; m.m22 = -(f + n) / (f - n); m.m23 = -2 * f * n / (f - n); m.m32 = -1;
                }
                return m;
            }
            set => m_Projection = value;
        }
        public void ResetProjectionMatrix() => m_Projection = null;
        public Matrix4x4 worldToCameraMatrix
        {
            get => m_View ?? Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            set => m_View = value;
        }

        // ---- conversions (screen: pixels of pixelRect with z = distance along the view; viewport: 0..1) ----
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(position.x * r.width + r.x, position.y * r.height + r.y, position.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Matrix4x4 view = worldToCameraMatrix;
            Vector3 ndc = (projectionMatrix * view).MultiplyPoint(position);
            return new Vector3((ndc.x + 1) / 2, (ndc.y + 1) / 2, -view.MultiplyPoint3x4(position).z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Unproject(position, out Vector3 near, out Vector3 far);
            Matrix4x4 view = worldToCameraMatrix;
            float dn = -view.MultiplyPoint3x4(near).z, df = -view.MultiplyPoint3x4(far).z;
            return near + (far - near) * ((position.z - dn) / (df - dn));
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            Unproject(position, out Vector3 near, out Vector3 far);
            return new Ray(near, (far - near).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
        void Unproject(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
            float x = viewport.x * 2 - 1, y = viewport.y * 2 - 1;
            near = inv.MultiplyPoint(new Vector3(x, y, -1));
            far = inv.MultiplyPoint(new Vector3(x, y, 1));
        }

        /// <summary>Draws nothing (the stand-in has no renderer).</summary>
        public void Render() { }

        static List<Camera> Enabled()
        {
            return s_All.FindAll(c => c.m_Enabled && !c.m_Destroyed && c.m_GameObject.m_ActiveInHierarchy && !c.m_GameObject.IsAsset)
                .OrderBy(c => c.depth).ToList();   // in the order made at one depth
        }
        public static Camera main { get { foreach (var c in s_All) if (c.m_Enabled && !c.m_Destroyed && c.m_GameObject.m_ActiveInHierarchy && c.m_GameObject.m_Tag == "MainCamera" && !c.m_GameObject.IsAsset) return c; return null; } }
        public static Camera[] allCameras => Enabled().ToArray();
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at 1920 x 1080 with no window behind it; Unity reports the real size of
        /// the game window.
        /// </summary>
        static int s_Width = 1920, s_Height = 1080;
        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// Always 1920 x 1080 at 60 Hz, even after SetResolution, whereas Unity reports the mode of
        /// the actual display.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        /// <summary>
        /// Takes effect at once, so width and height change within the same frame; Unity applies
        /// the switch only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { s_Width = width; s_Height = height; fullScreen = fullscreen; }
        internal static void ResetAll() { s_Width = 1920; s_Height = 1080; fullScreen = false; }
    }
}
