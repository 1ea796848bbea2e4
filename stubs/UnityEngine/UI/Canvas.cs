// Stand-in for Unity's Canvas (+RenderMode), CanvasScaler, RectOffset and TextAnchor: a root canvas
// drives its RectTransform to cover the screen (in pixels for an overlay canvas, in front of its
// camera for a camera canvas), scaled by its CanvasScaler.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    /// <summary>
    /// Only UpperLeft (0) exists; Unity's TextAnchor has nine values.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0 }

    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private static readonly List<Canvas> s_Canvases = new List<Canvas>();
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private float m_ScaleFactor = 1f;
        private bool m_Driving;
        private int m_DrivenFrame = -1;
        private Camera m_DrivenCamera;
        private RenderMode m_DrivenMode;
        private int m_DrivenWidth, m_DrivenHeight;

        public Canvas() { lock (s_Canvases) s_Canvases.Add(this); }

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; m_DrivenFrame = -1; } }
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        public float scaleFactor
        {
            get { UI.CanvasScaler s = Own<UI.CanvasScaler>(this); return s != null && s.enabled && isRootCanvas ? s.ScaleFor(this) : m_ScaleFactor; }
            set { m_ScaleFactor = value; }
        }

        // The component of type T on c's object, without the placeholder's adding of missing ones.
        internal static T Own<T>(Component c) where T : Component { return c.gameObject.GetComponentRaw(typeof(T)) as T; }

        // The screen area the canvas covers, in pixels.
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        public bool isRootCanvas { get { return ParentCanvas() == null; } }

        public Canvas rootCanvas
        {
            get { Canvas c = this, p; while ((p = c.ParentCanvas()) != null) c = p; return c; }
        }

        private Canvas ParentCanvas()
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                Canvas c = Own<Canvas>(t);
                if (c != null && c.enabled) return c;
            }
            return null;
        }

        // A screen-space camera canvas without a camera behaves as an overlay canvas.
        internal Camera EventCamera
        {
            get { return m_RenderMode == RenderMode.ScreenSpaceOverlay || (m_RenderMode == RenderMode.ScreenSpaceCamera && worldCamera == null) ? null : worldCamera; }
        }

        internal static void DriveAll()
        {
            Canvas[] all;
            lock (s_Canvases) { s_Canvases.RemoveAll(c => c == null); all = s_Canvases.ToArray(); }
            foreach (Canvas c in all) c.DriveRoot(c.transform as RectTransform);
        }

        // Sizes and places a root screen-space canvas as Unity does before drawing: once a frame (as the
        // scaler and camera apply), and again when the screen, mode or camera changes.
        internal void DriveRoot(RectTransform rt)
        {
            if (m_DrivenFrame == Time.frameCount && m_DrivenMode == m_RenderMode && m_DrivenCamera == worldCamera
                && m_DrivenWidth == Screen.width && m_DrivenHeight == Screen.height) return;
            if (m_Driving || rt == null || m_RenderMode == RenderMode.WorldSpace || !isRootCanvas) return;
            m_DrivenFrame = Time.frameCount; m_DrivenMode = m_RenderMode; m_DrivenCamera = worldCamera;
            m_DrivenWidth = Screen.width; m_DrivenHeight = Screen.height;
            m_Driving = true;
            try
            {
                float s = Mathf.Max(scaleFactor, 0.0001f);
                Vector2 size = new Vector2(Screen.width / s, Screen.height / s);
                if (rt.anchorMin != Vector2.zero) rt.anchorMin = Vector2.zero;
                if (rt.anchorMax != Vector2.zero) rt.anchorMax = Vector2.zero;
                if (rt.pivot != new Vector2(0.5f, 0.5f)) rt.pivot = new Vector2(0.5f, 0.5f);
                if (rt.sizeDelta != size) rt.sizeDelta = size;
                Camera cam = EventCamera;
                Vector3 pos, scale;
                Quaternion rot;
                if (cam == null)
                {
                    pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                    rot = Quaternion.identity;
                    scale = new Vector3(s, s, s);
                }
                else
                {
                    Transform ct = cam.transform;
                    pos = ct.position + ct.forward * planeDistance;
                    rot = ct.rotation;
                    float visible = cam.orthographic ? 2f * cam.orthographicSize
                        : 2f * planeDistance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                    float k = visible / size.y;
                    scale = new Vector3(k, k, k);
                }
                if (rt.position != pos) rt.position = pos;
                if (rt.rotation != rot) rt.rotation = rot;
                if (rt.localScale != scale) rt.localScale = scale;
            }
            finally { m_Driving = false; }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UnityEngine.EventSystems.UIBehaviour
    {
        /// <summary>
        /// Unity also has a ConstantPhysicalSize mode, which this stub lacks.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public float scaleFactor { get; set; } = 1f;
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }

        internal float ScaleFor(Canvas canvas)
        {
            if (uiScaleMode != ScaleMode.ScaleWithScreenSize) return scaleFactor;
            float w = Screen.width / referenceResolution.x, h = Screen.height / referenceResolution.y;
            switch (screenMatchMode)
            {
                case ScreenMatchMode.Expand: return Mathf.Min(w, h);
                case ScreenMatchMode.Shrink: return Mathf.Max(w, h);
                default: return Mathf.Pow(2f, Mathf.Lerp(Mathf.Log(w, 2f), Mathf.Log(h, 2f), matchWidthOrHeight));
            }
        }
    }
}
