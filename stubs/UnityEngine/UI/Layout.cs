// Stand-in for Unity's uGUI auto layout (UnityEngine.UI.LayoutGroup and its kinds, ContentSizeFitter,
// LayoutElement, AspectRatioFitter, LayoutRebuilder, LayoutUtility): the built-in controllers hold
// their settings and place nothing; the layout sizes they report come from what their children
// hold. LayoutRebuilder.ForceRebuildLayoutImmediate calls the layout methods in the engine's order,
// so that layout components derived from these run.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        [NonSerialized] private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren => m_RectChildren;

        /// <summary>Collects the active children that take part in the layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                bool ignored = false;
                foreach (Component component in child.GetComponents<Component>())
                {
                    if (component is ILayoutIgnorer ignorer && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled) && ignorer.ignoreLayout)
                    {
                        ignored = true;
                    }
                }
                if (!ignored)
                {
                    m_RectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        public virtual float minWidth => 0f;

        public virtual float preferredWidth => 0f;

        public virtual float flexibleWidth => 0f;

        public virtual float minHeight => 0f;

        public virtual float preferredHeight => 0f;

        public virtual float flexibleHeight => 0f;

        public virtual int layoutPriority => 0;

        /// <summary>Puts a child at a position and size along an axis, measured from the top left.</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.anchorMin = Vector2.up;
            rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            Vector2 anchoredPosition = rect.anchoredPosition;
            if (axis == 0)
            {
                sizeDelta.x = size;
                anchoredPosition.x = pos + size * rect.pivot.x;
            }
            else
            {
                sizeDelta.y = size;
                anchoredPosition.y = -pos - size * (1f - rect.pivot.y);
            }
            rect.sizeDelta = sizeDelta;
            rect.anchoredPosition = anchoredPosition;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public bool childForceExpandWidth { get; set; } = true;

        public bool childForceExpandHeight { get; set; } = true;

        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;

        public bool reverseArrangement { get; set; }

        /// <summary>Children's preferred sizes: summed along the group's axis with spacing, the largest across it.</summary>
        protected float PreferredAlong(int axis, bool isVertical)
        {
            base.CalculateLayoutInputHorizontal();
            float total = 0f;
            foreach (RectTransform child in rectChildren)
            {
                float size = LayoutUtility.GetPreferredSize(child, axis);
                total = (axis == 1) == isVertical ? total + size : Mathf.Max(total, size);
            }
            if ((axis == 1) == isVertical && rectChildren.Count > 1)
            {
                total += spacing * (rectChildren.Count - 1);
            }
            return total + (axis == 0 ? padding.horizontal : padding.vertical);
        }

        public override void CalculateLayoutInputVertical() { }

        public override void SetLayoutHorizontal() { }

        public override void SetLayoutVertical() { }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth => PreferredAlong(0, false);

        public override float preferredHeight => PreferredAlong(1, false);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override float preferredWidth => PreferredAlong(0, true);

        public override float preferredHeight => PreferredAlong(1, true);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);

        public Vector2 spacing { get; set; }

        public override void CalculateLayoutInputVertical() { }

        public override void SetLayoutHorizontal() { }

        public override void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit
        {
            get { return m_HorizontalFit; }
            set { m_HorizontalFit = value; }
        }

        public FitMode verticalFit
        {
            get { return m_VerticalFit; }
            set { m_VerticalFit = value; }
        }

        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }

        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }

        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }

        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }

        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }

        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }

        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public float aspectRatio { get; set; } = 1f;

        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    public class LayoutRebuilder
    {
        /// <summary>Nothing is rebuilt later in the stand-in: layout runs only when forced. Runs the layout of the subtree now: inputs children first, then controllers parents first, horizontal then vertical.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            PerformLayoutCalculation(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            PerformLayoutControl(layoutRoot, c => c.SetLayoutHorizontal());
            PerformLayoutCalculation(layoutRoot, e => e.CalculateLayoutInputVertical());
            PerformLayoutControl(layoutRoot, c => c.SetLayoutVertical());
        }

        private static List<T> EnabledComponents<T>(RectTransform rect) where T : class
        {
            var list = new List<T>();
            foreach (Component component in rect.GetComponents<Component>())
            {
                if (component is T item && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                {
                    list.Add(item);
                }
            }
            return list;
        }

        private static void PerformLayoutCalculation(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null)
            {
                return;
            }
            List<ILayoutElement> elements = EnabledComponents<ILayoutElement>(rect);
            if (EnabledComponents<ILayoutGroup>(rect).Count > 0)
            {
                for (int i = 0; i < rect.childCount; i++)
                {
                    PerformLayoutCalculation(rect.GetChild(i) as RectTransform, action);
                }
            }
            foreach (ILayoutElement element in elements)
            {
                action(element);
            }
        }

        private static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null)
            {
                return;
            }
            List<ILayoutController> controllers = EnabledComponents<ILayoutController>(rect);
            foreach (ILayoutController controller in controllers)
            {
                if (controller is ILayoutSelfController)
                {
                    action(controller);
                }
            }
            foreach (ILayoutController controller in controllers)
            {
                if (!(controller is ILayoutSelfController))
                {
                    action(controller);
                }
            }
            for (int i = 0; i < rect.childCount; i++)
            {
                PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
            }
        }
    }

    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        /// <summary>The value of the enabled layout elements of highest priority (the largest among equals); negative values are unset.</summary>
        private static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
            {
                return 0f;
            }
            float result = defaultValue;
            int maxPriority = int.MinValue;
            foreach (Component component in rect.GetComponents<Component>())
            {
                if (!(component is ILayoutElement element) || (component is Behaviour behaviour && !behaviour.isActiveAndEnabled))
                {
                    continue;
                }
                int priority = element.layoutPriority;
                if (priority < maxPriority)
                {
                    continue;
                }
                float value = property(element);
                if (value < 0f)
                {
                    continue;
                }
                if (priority > maxPriority)
                {
                    result = value;
                    maxPriority = priority;
                }
                else if (value > result)
                {
                    result = value;
                }
            }
            return result;
        }
    }
}
