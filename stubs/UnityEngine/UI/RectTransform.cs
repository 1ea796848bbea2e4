// Stand-in for Unity's RectTransform and RectTransformUtility: the rectangle layout of UI objects
// (anchors, pivot, sizeDelta, rect from the parent's rect) and screen/rectangle conversions.
using System.Collections.Generic;

namespace UnityEngine
{
    // localPosition (kept by Transform) is the pivot in the parent's space; anchoredPosition is the
    // pivot relative to the anchor reference point, so it is worked out from localPosition.
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get
            {
                Canvas canvas = Canvas.Own<Canvas>(this);
                if (canvas != null) canvas.DriveRoot(this);
                return RectIn(ParentSize());
            }
        }

        internal Rect RectIn(Vector2 parentSize)
        {
            Vector2 size = Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin) + m_SizeDelta;
            return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 p = localPosition; return new Vector2(p.x, p.y) - AnchorReference(); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, value.z); }
        }

        public Vector2 anchorMin { get { return m_AnchorMin; } set { if (m_AnchorMin != value) { Vector2 a = anchoredPosition; Resize(() => m_AnchorMin = value); anchoredPosition = a; } } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { if (m_AnchorMax != value) { Vector2 a = anchoredPosition; Resize(() => m_AnchorMax = value); anchoredPosition = a; } } }
        public Vector2 pivot { get { return m_Pivot; } set { if (m_Pivot != value) { Vector2 a = anchoredPosition; Resize(() => m_Pivot = value); anchoredPosition = a; } } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { if (m_SizeDelta != value) Resize(() => m_SizeDelta = value); } }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 min = m_AnchorMin, max = m_AnchorMax, d = m_SizeDelta;
            min[axis] = max[axis] = end ? 1f : 0f;
            d[axis] = size;
            anchorMin = min;
            anchorMax = max;
            sizeDelta = d;
            Vector2 a = anchoredPosition;
            a[axis] = end ? -inset - size * (1f - m_Pivot[axis]) : inset + size * m_Pivot[axis];
            if (a != anchoredPosition) anchoredPosition = a;
        }

        /// <summary>
        /// A null array or one shorter than four throws here, while Unity's RectTransform logs an
        /// error and returns without writing any corner.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        /// <summary>
        /// The same applies here, since the corners come from GetLocalCorners; Unity checks the
        /// array first and only logs an error.
        /// </summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        private Vector2 ParentSize()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? Vector2.zero : p.rect.size;
        }

        // Where the anchors put the pivot when anchoredPosition is zero, in the parent's space.
        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect pr = p.rect;
            return pr.position + Vector2.Scale(pr.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));
        }

        // Changes this rectangle. As in Unity, the children below keep their anchoredPosition, so
        // they follow their anchors.
        private void Resize(System.Action change)
        {
            var kept = new List<KeyValuePair<RectTransform, Vector2>>();
            CollectChildren(this, kept);
            change();
            foreach (var k in kept) k.Key.anchoredPosition = k.Value;
        }

        private static void CollectChildren(Transform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            for (int i = 0; i < t.childCount; i++)
            {
                RectTransform c = t.GetChild(i) as RectTransform;
                if (c == null) continue;
                kept.Add(new KeyValuePair<RectTransform, Vector2>(c, c.anchoredPosition));
                CollectChildren(c, kept);
            }
        }
    }

    public sealed class RectTransformUtility
    {
        private RectTransformUtility() { }

        // Without a camera (overlay canvas) screen pixels are world units.
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            Vector3 s = cam.WorldToScreenPoint(worldPoint);
            return new Vector2(s.x, s.y);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float enter;
            if (!plane.Raycast(ray, out enter)) return false;
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
