/*
 * Keeps CopyTo's width and height following CopyFrom's, every frame and on inspector edits, in
 * edit mode as well as play mode. UpdateSize first refreshes a screen-based size limit. Each
 * enabled axis that differs by more than ThreshHold then gets the source size plus its additive
 * offset, clamped between its minimum and the smaller of its maximum and that limit. The result is
 * written to sizeDelta and to any LayoutElement's preferred size.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// Copies the size of the CopyFrom rect transform to the CopyTo rect transform
    /// </summary>
    [ExecuteAlways]
    public class CopyRectSize : MonoBehaviour
    {
        public RectTransform CopyFrom;
        public RectTransform CopyTo;
        public bool CopyHeight;
        [SerializeField]
        public bool CopyWidth;
        [FormerlySerializedAs("MinSize")]
        public float MinHeight;
        
        [ConditionalHide(nameof(CopyWidth), true)]
        public float MinWidth;

        private float LastSize;
        private LayoutElement CopyToLayout;
        [FormerlySerializedAs("Additive")]
        public float AdditiveHeight;

        [ConditionalHide(nameof(CopyWidth), true)]
        public float AdditiveWidth;

        [FormerlySerializedAs("MaxSize")]
        public float MaxHeight = 500;
        
        [ConditionalHide(nameof(CopyWidth), true)]
        public float MaxWidth = 500;
        private float ThreshHold = 0.1f;
        private float pointsPerInch = 100;
        private float screenHeight;
        private float screenWidth;

        /// <summary>
        /// CopyTo falls back to this object's own RectTransform, and the LayoutElement is looked up
        /// on whichever CopyTo results.
        /// </summary>
        private void Start()
        {
            if (!CopyTo) TryGetComponent(out CopyTo);
            if (CopyTo) CopyTo.TryGetComponent(out CopyToLayout);
        }

        private void OnDestroy()
        {
        }

        private void Update()
        {
            UpdateSize();
        }

        private void OnValidate()
        {
            UpdateSize();
        }


        public void UpdateSize()
        {
            if (CopyFrom == null || CopyTo == null) return;
            // Computed only when an axis is copied, since SetWidth and SetHeight change nothing
            // otherwise.
            if(CopyHeight || CopyWidth)
                CalculatePhysicalScreenSize();

            SetWidth();
            SetHeight();
           
        }

        private void SetWidth()
        {
            if (CopyWidth && Mathf.Abs(CopyFrom.rect.width - CopyTo.rect.width) > ThreshHold)
            {
                var width = CopyFrom.rect.width + AdditiveWidth;

                // An inactive source counts as zero size, which the clamp below then raises to
                // MinWidth.
                if (!CopyFrom.gameObject.activeInHierarchy)
                    width = 0;

                width = Mathf.Clamp(width, MinWidth, Mathf.Min(MaxWidth, screenWidth));
                if (CopyToLayout) 
                    CopyToLayout.preferredWidth = width;
                var size = CopyTo.sizeDelta;
                size.x = width;
                CopyTo.sizeDelta = size;
            }
        }

        private void SetHeight()
        {
            if (CopyHeight && Mathf.Abs(CopyFrom.rect.height - CopyTo.rect.height) > ThreshHold)
            {
                var height = CopyFrom.rect.height + AdditiveHeight;

                if (!CopyFrom.gameObject.activeInHierarchy)
                    height = 0;

                height = Mathf.Clamp(height, MinHeight, Mathf.Min(MaxHeight, screenHeight));
                if (CopyToLayout) 
                    CopyToLayout.preferredHeight = height;
                var size = CopyTo.sizeDelta;
                size.y = height;
                CopyTo.sizeDelta = size;
            }
        }
        
        /// <summary>
        /// Converts pixels to a size at 100 points per inch: 1920 by 1080 pixels at 96 dpi gives
        /// 2000 by 1125, so the default maxima of 500 win. Where Screen.dpi reports 0 the quotients
        /// become infinite and only the maxima apply.
        /// </summary>
        private void CalculatePhysicalScreenSize()
        {
            var dpi = Screen.dpi;
            screenHeight = (Screen.height / dpi) * pointsPerInch;
            screenWidth = (Screen.width / dpi) * pointsPerInch;
        }
        
        


    }
}
