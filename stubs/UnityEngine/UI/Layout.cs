// Stand-in for Unity's ScrollRect, LayoutGroup/GridLayoutGroup and LayoutRebuilder: a grid places
// its active children in cells (each frame and on ForceRebuildLayoutImmediate), a scroll rect moves
// its content inside the viewport and reports the normalized position.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Lays out grids in LateUpdate and moves scroll content directly, with no inertia or elastic
    /// overshoot: dragging and scrolling always clamp the content to cover the view, as Unity's
    /// Clamped movement type does, whereas Unity's default is Elastic with inertia.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private float m_ScrollSensitivity = 1f;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_PointerStartLocalCursor, m_ContentStartPosition;
        private bool m_Dragging, m_HasPrev;
        private Vector2 m_PrevPosition, m_PrevContentSize, m_PrevViewSize;

        // Unset, the content is "Viewport/Content", as in Unity's default scroll view.
        public RectTransform content
        {
            get
            {
                if (m_Content == null) { Transform t = transform.Find("Viewport/Content"); if (t != null) m_Content = t as RectTransform; }
                return m_Content;
            }
            set { m_Content = value; }
        }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged ??= new ScrollRectEvent(); } set { m_OnValueChanged = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        // Content bounds in the view's space; content smaller than the view counts as view-sized,
        // placed by the content's pivot (as Unity).
        private void Bounds(out Rect view, out Vector2 min, out Vector2 max)
        {
            view = viewRect.rect;
            min = max = Vector2.zero;
            RectTransform c = content;
            if (c == null) return;
            var corners = new Vector3[4];
            c.GetWorldCorners(corners);
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector3 w in corners)
            {
                Vector3 l = viewRect.InverseTransformPoint(w);
                min = Vector2.Min(min, new Vector2(l.x, l.y));
                max = Vector2.Max(max, new Vector2(l.x, l.y));
            }
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = view.size[axis] - (max[axis] - min[axis]);
                if (excess <= 0f) continue;
                float shift = excess * (c.pivot[axis] - 0.5f);
                min[axis] -= shift + excess * 0.5f;
                max[axis] += excess * 0.5f - shift;
            }
        }

        private float GetNormalized(int axis)
        {
            Rect view; Vector2 min, max;
            Bounds(out view, out min, out max);
            float contentSize = max[axis] - min[axis], viewSize = view.size[axis], viewMin = view.min[axis];
            if (contentSize <= viewSize) return viewMin > min[axis] ? 1f : 0f;
            return (viewMin - min[axis]) / (contentSize - viewSize);
        }

        private void SetNormalized(float value, int axis)
        {
            RectTransform c = content;
            if (c == null) return;
            Rect view; Vector2 min, max;
            Bounds(out view, out min, out max);
            float hidden = (max[axis] - min[axis]) - view.size[axis];
            float newMin = view.min[axis] - value * hidden;
            Vector3 lp = c.localPosition;
            float target = lp[axis] + newMin - min[axis];
            if (Mathf.Abs(lp[axis] - target) > 0.01f) { lp[axis] = target; c.localPosition = lp; }
        }

        public float horizontalNormalizedPosition { get { return GetNormalized(0); } set { SetNormalized(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalized(1); } set { SetNormalized(value, 1); } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        // Moves the content to the anchored position, kept so that it still covers the view.
        private void SetContentAnchoredPosition(Vector2 position)
        {
            RectTransform c = content;
            if (!m_Horizontal) position.x = c.anchoredPosition.x;
            if (!m_Vertical) position.y = c.anchoredPosition.y;
            Rect view; Vector2 min, max;
            Bounds(out view, out min, out max);
            Vector2 delta = position - c.anchoredPosition;
            min += delta; max += delta;
            if (min.x > view.xMin) position.x += view.xMin - min.x; else if (max.x < view.xMax) position.x += view.xMax - max.x;
            if (max.y < view.yMax) position.y += view.yMax - max.y; else if (min.y > view.yMin) position.y += view.yMin - min.y;
            if (position != c.anchoredPosition) c.anchoredPosition = position;
        }

        // As Unity, a change of position or size is reported once a frame, after the updates.
        protected virtual void LateUpdate()
        {
            RectTransform c = content;
            if (c == null) return;
            Vector2 pos = c.anchoredPosition, size = c.rect.size, view = viewRect.rect.size;
            if (m_HasPrev && (pos != m_PrevPosition || size != m_PrevContentSize || view != m_PrevViewSize))
                onValueChanged.Invoke(normalizedPosition);
            m_PrevPosition = pos; m_PrevContentSize = size; m_PrevViewSize = view; m_HasPrev = true;
        }

        private bool LocalCursor(PointerEventData e, out Vector2 local)
        {
            Canvas cv = GetComponentInParent<Canvas>();
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, e.position, cv == null ? null : cv.EventCamera, out local);
        }

        /// <summary>
        /// Empty here; Unity's version resets the scroll velocity, which this stub does not keep.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            if (!LocalCursor(eventData, out m_PointerStartLocalCursor)) return;
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 local;
            if (!LocalCursor(eventData, out local)) return;
            SetContentAnchoredPosition(m_ContentStartPosition + (local - m_PointerStartLocalCursor));
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            SetContentAnchoredPosition(content.anchoredPosition + delta * m_ScrollSensitivity);
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding ??= new RectOffset(); } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }

        // Active children with a RectTransform, in sibling order.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    RectTransform c = transform.GetChild(i) as RectTransform;
                    // Unlike Unity, a child whose layout element has ignoreLayout set is still
                    // included.
                    if (c != null && c.gameObject.activeInHierarchy) list.Add(c);
                }
                return list;
            }
        }

        internal abstract void Arrange();

        // Layout runs each frame, as Unity rebuilds a dirty layout before drawing.
        protected virtual void LateUpdate() { if (rectTransform != null) Arrange(); }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplus = rectTransform.rect.size[axis] - required;
            float alignment = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Only UpperLeft and Horizontal exist here; Unity also has UpperRight, LowerLeft and
        /// LowerRight corners and a Vertical start axis.
        /// </summary>
        public enum Corner { UpperLeft = 0 }
        public enum Axis { Horizontal = 0 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        [SerializeField] private Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField] private Axis m_StartAxis = Axis.Horizontal;
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;
        [SerializeField] private Constraint m_Constraint = Constraint.Flexible;
        [SerializeField] private int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        // Unity's grid: cells per row/column from the constraint (or from the rectangle when
        // flexible), filled along startAxis from startCorner, the block placed by childAlignment.
        internal override void Arrange()
        {
            List<RectTransform> children = rectChildren;
            int count = children.Count;
            if (count == 0) return;
            Vector2 size = rectTransform.rect.size;
            int cellCountX = 1, cellCountY = 1;
            if (m_Constraint == Constraint.FixedColumnCount)
            {
                cellCountX = m_ConstraintCount;
                if (count > cellCountX) cellCountY = count / cellCountX + (count % cellCountX > 0 ? 1 : 0);
            }
            else if (m_Constraint == Constraint.FixedRowCount)
            {
                cellCountY = m_ConstraintCount;
                if (count > cellCountY) cellCountX = count / cellCountY + (count % cellCountY > 0 ? 1 : 0);
            }
            else
            {
                cellCountX = m_CellSize.x + m_Spacing.x <= 0f ? int.MaxValue
                    : Mathf.Max(1, Mathf.FloorToInt((size.x - padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                cellCountY = m_CellSize.y + m_Spacing.y <= 0f ? int.MaxValue
                    : Mathf.Max(1, Mathf.FloorToInt((size.y - padding.vertical + m_Spacing.y + 0.001f) / (m_CellSize.y + m_Spacing.y)));
            }
            int cornerX = (int)m_StartCorner % 2, cornerY = (int)m_StartCorner / 2;
            int perMainAxis, actualX, actualY;
            if (m_StartAxis == Axis.Horizontal)
            {
                perMainAxis = cellCountX;
                actualX = Mathf.Clamp(cellCountX, 1, count);
                actualY = Mathf.Clamp(cellCountY, 1, Mathf.CeilToInt(count / (float)perMainAxis));
            }
            else
            {
                perMainAxis = cellCountY;
                actualY = Mathf.Clamp(cellCountY, 1, count);
                actualX = Mathf.Clamp(cellCountX, 1, Mathf.CeilToInt(count / (float)perMainAxis));
            }
            Vector2 required = new Vector2(actualX * m_CellSize.x + (actualX - 1) * m_Spacing.x, actualY * m_CellSize.y + (actualY - 1) * m_Spacing.y);
            Vector2 start = new Vector2(GetStartOffset(0, required.x), GetStartOffset(1, required.y));
            for (int i = 0; i < count; i++)
            {
                int px = m_StartAxis == Axis.Horizontal ? i % perMainAxis : i / perMainAxis;
                int py = m_StartAxis == Axis.Horizontal ? i / perMainAxis : i % perMainAxis;
                if (cornerX == 1) px = actualX - 1 - px;
                if (cornerY == 1) py = actualY - 1 - py;
                SetChildAlongAxis(children[i], 0, start.x + (m_CellSize.x + m_Spacing.x) * px, m_CellSize.x);
                SetChildAlongAxis(children[i], 1, start.y + (m_CellSize.y + m_Spacing.y) * py, m_CellSize.y);
            }
        }
    }

    public static class LayoutRebuilder
    {
        // Lays out every active layout group under the root, parents before children.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            // Only layout groups are arranged; Unity's rebuild also runs other layout controllers,
            // such as ContentSizeFitter, and computes preferred sizes before placing children.
            foreach (LayoutGroup g in layoutRoot.GetComponentsInChildren<LayoutGroup>())
                if (g.isActiveAndEnabled) g.Arrange();
        }
    }
}
