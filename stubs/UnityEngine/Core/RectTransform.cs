// Stand-in for the Unity engine (UnityEngine.RectTransform): a Transform laid out in its parent's
// rectangle by anchors, pivot, anchored position and size delta. Its rect follows the parent's; its
// scripts get OnRectTransformDimensionsChange when it changes. Nothing drives it (no canvas scaler).
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class RectTransform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition = Vector2.zero;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => SetLayout(ref m_AnchorMin, value);
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => SetLayout(ref m_AnchorMax, value);
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set
            {
                m_AnchoredPosition = value;
                hasChanged = true;
            }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => SetLayout(ref m_SizeDelta, value);
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set
            {
                m_Pivot = value;
                hasChanged = true;
            }
        }

        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
                DimensionsChanged();
            }
        }

        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
                DimensionsChanged();
            }
        }

        /// <summary>The rectangle in local space: the parent's rectangle between the anchors, grown by sizeDelta, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize());
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 ParentSize() => m_Parent is RectTransform parentRect ? parentRect.rect.size : Vector2.zero;

        /// <summary>The point of the parent's rectangle that anchoredPosition counts from.</summary>
        private Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform parentRect))
            {
                return Vector2.zero;
            }
            Rect parent = parentRect.rect;
            Vector2 anchor = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return parent.position + Vector2.Scale(parent.size, anchor);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 local = AnchorReference() + m_AnchoredPosition;
            return new Vector3(local.x, local.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_LocalPosition.z = value.z;
            m_AnchoredPosition = (Vector2)value - AnchorReference();
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[i] = size - ParentSize()[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = delta;
        }

        public void ForceUpdateRectTransforms() { }

        internal override void CopyFrom(Transform source)
        {
            base.CopyFrom(source);
            if (source is RectTransform rectSource)
            {
                m_AnchorMin = rectSource.m_AnchorMin;
                m_AnchorMax = rectSource.m_AnchorMax;
                m_AnchoredPosition = rectSource.m_AnchoredPosition;
                m_SizeDelta = rectSource.m_SizeDelta;
                m_Pivot = rectSource.m_Pivot;
            }
        }

        private void SetLayout(ref Vector2 field, Vector2 value)
        {
            if (field == value)
            {
                return;
            }
            field = value;
            hasChanged = true;
            DimensionsChanged();
        }

        internal override void ParentChanged() => DimensionsChanged();

        /// <summary>Sends OnRectTransformDimensionsChange to the scripts here and on the rects below.</summary>
        private void DimensionsChanged()
        {
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in m_GameObject.m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.m_Awoken && !behaviour.m_Destroyed)
                {
                    Player.Call(behaviour, behaviour.Messages.OnRectTransformDimensionsChange);
                }
            }
            foreach (Transform child in m_Children.ToArray())
            {
                (child as RectTransform)?.DimensionsChanged();
            }
        }
    }
}
