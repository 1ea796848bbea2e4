// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Image, RawImage, Text) and the
// GraphicRaycaster that finds the graphics under a screen point. Nothing is drawn: the graphics keep
// their values, and their rectangles take part in raycasts.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps graphic settings as plain fields; setting color only stores it, while Unity also marks
    /// the graphic's vertices dirty.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// Only Simple and Sliced exist here; Unity's Image.Type also has Tiled and Filled.
        /// </summary>
        public enum Type { Simple = 0, Sliced = 1 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private Canvas canvas { get { return Canvas.Own<Canvas>(this); } }

        /// <summary>
        /// Unlike Unity, which returns a sort order only for an overlay canvas, this holds for
        /// every render mode.
        /// </summary>
        public override int sortOrderPriority { get { Canvas c = canvas; return c == null ? int.MinValue : c.rootCanvas.sortingOrder; } }

        // The raycast-target graphics of this canvas (not those of a nested canvas, which has its own
        // raycaster) whose rectangle holds the point, in drawing order (depth = hierarchy order, later
        // is in front). One walk down the canvas works out each rectangle and its world matrix.
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            RectTransform rt = c == null ? null : c.transform as RectTransform;
            if (rt == null) return;
            Canvas root = c.rootCanvas;
            root.DriveRoot(root.transform as RectTransform);
            Camera cam = c.EventCamera;
            Ray ray = RectTransformUtility.ScreenPointToRay(cam, eventData.position);
            int depth = 0;
            Walk(rt, rt.rect, rt.localToWorldMatrix, ray, eventData, c, cam, resultAppendList, ref depth);
        }

        private void Walk(Transform t, Rect r, Matrix4x4 m, Ray ray, PointerEventData e, Canvas c, Camera cam, List<RaycastResult> results, ref int depth)
        {
            Graphic[] graphics = t.GetComponents<Graphic>();
            if (graphics.Length > 0)
            {
                Matrix4x4 inv = m.inverse;
                Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
                float enter = Mathf.Abs(d.z) < 1e-9f ? -1f : -o.z / d.z;
                Vector3 p = o + d * enter;
                bool inside = enter >= 0f && t is RectTransform && r.Contains(new Vector2(p.x, p.y));
                foreach (Graphic g in graphics)
                {
                    int gd = depth++;
                    if (!inside || !g.raycastTarget || !g.isActiveAndEnabled) continue;
                    Vector3 world = m.MultiplyPoint3x4(p);
                    // Hits go in hierarchy order, back to front, with no mask or alpha test; Unity
                    // sorts them front to back by depth and masks filter them.
                    results.Add(new RaycastResult
                    {
                        gameObject = g.gameObject, module = this, depth = gd, index = results.Count, sortingOrder = c.sortingOrder,
                        screenPosition = e.position, worldPosition = world, distance = cam == null ? 0f : Vector3.Distance(ray.origin, world)
                    });
                }
            }
            for (int i = 0; i < t.childCount; i++)
            {
                Transform ch = t.GetChild(i);
                if (!ch.gameObject.activeSelf) continue;
                Canvas nested = Canvas.Own<Canvas>(ch);
                if (nested != null && nested.enabled) continue;
                RectTransform crt = ch as RectTransform;
                Rect cr = crt != null ? crt.RectIn(r.size) : default(Rect);
                Walk(ch, cr, m * Matrix4x4.TRS(ch.localPosition, ch.localRotation, ch.localScale), ray, e, c, cam, results, ref depth);
            }
        }
    }
}
