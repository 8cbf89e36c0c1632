// Stand-in for the UnityEngine.UI layout system (layout elements, groups, fitter, utility, rebuilder) (Unity is the host and is not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal
        {
            get { return left + right; }
        }

        public int vertical
        {
            get { return top + bottom; }
        }
    }
}

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    // A negative value leaves the property to the other layout elements on the object.
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public bool ignoreLayout { get; set; }
        public float minWidth { get; } = -1f;
        public float minHeight { get; } = -1f;
        public float preferredWidth { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; } = -1f;
        public float flexibleHeight { get; } = -1f;
        public int layoutPriority { get; } = 1;
    }

    // Each property comes from the enabled ILayoutElement with the highest priority that sets it (>= 0).
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        }

        public static float GetMinWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minWidth, 0f);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetFlexibleWidth(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.flexibleWidth, 0f);
        }

        public static float GetMinHeight(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.minHeight, 0f);
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        public static float GetFlexibleHeight(RectTransform rect)
        {
            return GetLayoutProperty(rect, e => e.flexibleHeight, 0f);
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0f;
            }
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e) || (c is Behaviour b && !b.isActiveAndEnabled))
                {
                    continue;
                }
                float v = property(e);
                if (v < 0f)
                {
                    continue;
                }
                if (e.layoutPriority > priority)
                {
                    priority = e.layoutPriority;
                    result = v;
                }
                else if (e.layoutPriority == priority && v > result)
                {
                    result = v;
                }
            }
            return result;
        }
    }

    // Lays out a tree top-down, widths first, then heights (children's preferred sizes are computed on demand).
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            RebuildAxis(layoutRoot, 0);
            RebuildAxis(layoutRoot, 1);
        }

        private static void RebuildAxis(RectTransform rt, int axis)
        {
            if (rt == null || !rt.gameObject.activeInHierarchy)
            {
                return;
            }
            ContentSizeFitter fitter = rt.GetComponent<ContentSizeFitter>();
            if (fitter != null && fitter.enabled)
            {
                fitter.Fit(axis);
            }
            LayoutGroup group = rt.GetComponent<LayoutGroup>();
            if (group != null && group.enabled)
            {
                group.SetLayout(axis);
            }
            for (int i = 0; i < rt.childCount; i++)
            {
                RebuildAxis(rt.GetChild(i) as RectTransform, axis);
            }
        }

        // The layout is rebuilt once a frame from the topmost layout controller of each tree.
        internal static void RebuildIfRoot(UIBehaviour controller)
        {
            if (Root(controller.transform) == controller.transform)
            {
                ForceRebuildLayoutImmediate(controller.transform as RectTransform);
            }
        }

        // Brings the layout around t up to date (before a scroll position is set, as Unity does).
        internal static void RebuildAround(Transform t)
        {
            ForceRebuildLayoutImmediate(Root(t) as RectTransform);
        }

        private static Transform Root(Transform t)
        {
            Transform root = null;
            for (; t != null; t = t.parent)
            {
                LayoutGroup g = t.GetComponent<LayoutGroup>();
                ContentSizeFitter f = t.GetComponent<ContentSizeFitter>();
                if ((g != null && g.isActiveAndEnabled) || (f != null && f.isActiveAndEnabled))
                {
                    root = t;
                }
            }
            return root;
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        public FitMode horizontalFit = FitMode.Unconstrained;
        public FitMode verticalFit = FitMode.Unconstrained;

        internal void Fit(int axis)
        {
            FitMode mode = axis == 0 ? horizontalFit : verticalFit;
            RectTransform rt = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rt == null)
            {
                return;
            }
            float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors(axis == 0 ? RectTransform.Axis.Horizontal : RectTransform.Axis.Vertical, size);
        }

        protected virtual void LateUpdate()
        {
            LayoutRebuilder.RebuildIfRoot(this);
        }
    }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment = TextAnchor.UpperLeft;

        protected RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // Active children, less those whose enabled LayoutElement says ignoreLayout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                RectTransform rt = rectTransform;
                for (int i = 0; i < rt.childCount; i++)
                {
                    RectTransform child = rt.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    LayoutElement le = child.GetComponent<LayoutElement>();
                    if (le == null || !le.enabled || !le.ignoreLayout)
                    {
                        list.Add(child);
                    }
                }
                return list;
            }
        }

        // kind: 0 minimum, 1 preferred, 2 flexible.
        protected abstract float CalcSize(int axis, int kind);

        internal abstract void SetLayout(int axis);

        public virtual float minWidth { get { return CalcSize(0, 0); } }
        public virtual float preferredWidth { get { return CalcSize(0, 1); } }
        public virtual float flexibleWidth { get { return CalcSize(0, 2); } }
        public virtual float minHeight { get { return CalcSize(1, 0); } }
        public virtual float preferredHeight { get { return CalcSize(1, 1); } }
        public virtual float flexibleHeight { get { return CalcSize(1, 2); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float Size(RectTransform rt, int axis)
        {
            return axis == 0 ? rt.rect.width : rt.rect.height;
        }

        protected float Padding(int axis)
        {
            return axis == 0 ? padding.horizontal : padding.vertical;
        }

        // Where content of the required size starts, given the free space and the child alignment.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float surplus = Size(rectTransform, axis) - Padding(axis) - requiredSpaceWithoutPadding;
            float align = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * align;
        }

        // Anchors the child to the top-left corner, then sets its size and its distance from that corner.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            Vector2 up = new Vector2(0f, 1f);
            // When the anchors are moved to the top-left corner, the child's current rect size is
            // copied into sizeDelta so that it keeps its size on both axes; Unity only sets the
            // anchors, so a child that was stretched can change size on the other axis.
            if (rect.anchorMin != up || rect.anchorMax != up)
            {
                Vector2 keep = rect.rect.size;
                rect.anchorMin = up;
                rect.anchorMax = up;
                rect.sizeDelta = keep;
            }
            Vector2 sd = rect.sizeDelta;
            Vector2 ap = rect.anchoredPosition;
            if (axis == 0)
            {
                rect.sizeDelta = new Vector2(size, sd.y);
                rect.anchoredPosition = new Vector2(pos + size * rect.pivot.x, ap.y);
            }
            else
            {
                rect.sizeDelta = new Vector2(sd.x, size);
                rect.anchoredPosition = new Vector2(ap.x, -pos - size * (1f - rect.pivot.y));
            }
        }

        protected virtual void LateUpdate()
        {
            LayoutRebuilder.RebuildIfRoot(this);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth = true;
        public bool childControlHeight = true;

        protected abstract bool isVertical { get; }

        private void ChildSizes(RectTransform child, int axis, out float min, out float pref, out float flex)
        {
            if (axis == 0 ? childControlWidth : childControlHeight)
            {
                min = LayoutUtility.GetMinSize(child, axis);
                pref = LayoutUtility.GetPreferredSize(child, axis);
                flex = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else
            {
                min = pref = Size(child, axis);
                flex = 0f;
            }
            if (axis == 0 ? childForceExpandWidth : childForceExpandHeight)
            {
                flex = Mathf.Max(flex, 1f);
            }
        }

        protected override float CalcSize(int axis, int kind)
        {
            bool along = (axis == 1) == isVertical;
            List<RectTransform> children = rectChildren;
            float total = 0f;
            foreach (RectTransform child in children)
            {
                ChildSizes(child, axis, out float min, out float pref, out float flex);
                float v = kind == 0 ? min : kind == 1 ? Mathf.Max(min, pref) : flex;
                total = along ? total + v : Mathf.Max(total, v);
            }
            if (kind == 2)
            {
                return total;
            }
            if (along && children.Count > 0)
            {
                total += spacing * (children.Count - 1);
            }
            return total + Padding(axis);
        }

        internal override void SetLayout(int axis)
        {
            float size = Size(rectTransform, axis);
            float inner = size - Padding(axis);
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            if ((axis == 1) != isVertical)
            {
                foreach (RectTransform child in rectChildren)
                {
                    ChildSizes(child, axis, out float min, out float pref, out float flex);
                    float s = control ? Mathf.Clamp(inner, min, flex > 0f ? inner : pref) : Size(child, axis);
                    SetChildAlongAxis(child, axis, GetStartOffset(axis, s), s);
                }
                return;
            }
            float totalMin = CalcSize(axis, 0);
            float totalPref = CalcSize(axis, 1);
            float totalFlex = CalcSize(axis, 2);
            float pos = axis == 0 ? padding.left : padding.top;
            if (totalFlex == 0f && totalPref < size)
            {
                pos = GetStartOffset(axis, totalPref - Padding(axis));
            }
            float lerp = totalMin != totalPref ? Mathf.Clamp01((size - totalMin) / (totalPref - totalMin)) : 0f;
            float flexUnit = size > totalPref && totalFlex > 0f ? (size - totalPref) / totalFlex : 0f;
            foreach (RectTransform child in rectChildren)
            {
                ChildSizes(child, axis, out float min, out float pref, out float flex);
                // In this stub the child is resized to s even when the group does not control its
                // size, so force-expand can grow it by flex times flexUnit; Unity leaves an
                // uncontrolled child's size alone and only offsets it within its cell by the child
                // alignment.
                float s = Mathf.Lerp(min, Mathf.Max(min, pref), lerp) + flex * flexUnit;
                SetChildAlongAxis(child, axis, pos, s);
                pos += s + spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical
        {
            get { return true; }
        }
    }

    // Cells of cellSize, filled row by row from the upper left corner.
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible, FixedColumnCount, FixedRowCount
        }

        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
        public Constraint constraint = Constraint.Flexible;
        private int m_ConstraintCount = 2;

        public int constraintCount
        {
            get { return m_ConstraintCount; }
            set { m_ConstraintCount = Mathf.Max(1, value); }
        }

        private int Columns(int n)
        {
            if (constraint == Constraint.FixedColumnCount)
            {
                return m_ConstraintCount;
            }
            if (constraint == Constraint.FixedRowCount)
            {
                return Mathf.Max(1, Mathf.CeilToInt(n / (float)m_ConstraintCount - 0.001f));
            }
            float width = Size(rectTransform, 0) - padding.horizontal;
            return Mathf.Max(1, Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }

        protected override float CalcSize(int axis, int kind)
        {
            int n = rectChildren.Count;
            if (kind == 2)
            {
                return 0f;
            }
            int count;
            if (axis == 0)
            {
                count = constraint != Constraint.Flexible ? Columns(n) : kind == 0 ? 1 : Mathf.CeilToInt(Mathf.Sqrt(n));
                return padding.horizontal + count * cellSize.x + Mathf.Max(0, count - 1) * spacing.x;
            }
            count = constraint == Constraint.FixedRowCount ? m_ConstraintCount : Mathf.CeilToInt(n / (float)Columns(n) - 0.001f);
            return padding.vertical + count * cellSize.y + Mathf.Max(0, count - 1) * spacing.y;
        }

        internal override void SetLayout(int axis)
        {
            List<RectTransform> children = rectChildren;
            int n = children.Count;
            if (n == 0)
            {
                return;
            }
            int cols = Mathf.Clamp(Columns(n), 1, n);
            int cells = axis == 0 ? cols : Mathf.CeilToInt(n / (float)cols - 0.001f);
            float cell = axis == 0 ? cellSize.x : cellSize.y;
            float gap = axis == 0 ? spacing.x : spacing.y;
            float start = GetStartOffset(axis, cells * cell + (cells - 1) * gap);
            for (int i = 0; i < n; i++)
            {
                int k = axis == 0 ? i % cols : i / cols;
                SetChildAlongAxis(children[i], axis, start + k * (cell + gap), cell);
            }
        }
    }
}
