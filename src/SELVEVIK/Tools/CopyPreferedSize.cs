/*
 * Keeps this object's LayoutElement minimum or preferred height or width in step with another
 * RectTransform's preferred size, in edit mode as well as play mode. Each Update reads CopyFrom's
 * preferred height or width, adds Additive, clamps the sum to MinSize through MaxSize, and writes
 * it only when it differs by more than a small threshold or ForceUpdate is set. ForceUpdate is
 * cleared at the end of every Update.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Tools
{
    [ExecuteInEditMode]
public class CopyPreferedSize : MonoBehaviour
    {
        public RectTransform CopyFrom;
        public float MinSize;
        public float MaxSize=500;
        public float Additive;
        /// <summary>
        /// Chooses width over height; IsPreffered then chooses the preferred size over the minimum
        /// size.
        /// </summary>
        public bool IsWidth;
        public bool IsPreffered;
        /// <summary>
        /// Last preferred height read from CopyFrom; it changes only in height mode.
        /// </summary>
        public float CopyFromHeightSize;
        /// <summary>
        /// Changes of this size or less are ignored, so tiny layout changes do not rewrite the
        /// LayoutElement every frame.
        /// </summary>
        private float ThreshHold = .01f;
        [HideInInspector]
        public bool ForceUpdate ;
        private LayoutElement ThisLayout;

        public LayoutElement Layout { get => ThisLayout; }

        void Start()
        {
            SetLayoutRef();
        }

        void SetLayoutRef()
        {
            // Also called from Update, so a LayoutElement added after Start is still found; the
            // lookup stops once one is held.
            if (!ThisLayout)
            {
                ThisLayout = transform.GetComponent<LayoutElement>();
            }
        }

        public void SetMaxSize(float size)
        {
            MaxSize = size;
        }
        void Update()
        {
            SetLayoutRef();
            if (!IsWidth)
            {
                CopyFromHeightSize = LayoutUtility.GetPreferredHeight(CopyFrom);
                if (!IsPreffered)
                {
                    // Example: preferred height 120, Additive 20, MinSize 50, MaxSize 500 gives
                    // 140; a preferred height of 600 would be capped at 500.
                    var tempSize = Mathf.Clamp(CopyFromHeightSize + Additive, MinSize, MaxSize);
                    if (Mathf.Abs(tempSize - ThisLayout.minHeight) > ThreshHold || ForceUpdate)
                        ThisLayout.minHeight = tempSize;

                }
                else
                {
                    var tempSize = Mathf.Clamp(CopyFromHeightSize + Additive, MinSize, MaxSize);
                    if (Mathf.Abs(tempSize - ThisLayout.preferredHeight) > ThreshHold || ForceUpdate)
                        ThisLayout.preferredHeight = tempSize;
                }
            }
            else
            {
                var copyfromWidth = LayoutUtility.GetPreferredWidth(CopyFrom);
                if (!IsPreffered)
                {
                    var tempSize = Mathf.Clamp(copyfromWidth + Additive, MinSize, MaxSize);
                    if (Mathf.Abs(tempSize - ThisLayout.minWidth) > ThreshHold || ForceUpdate)
                        ThisLayout.minWidth = tempSize;

                }
                else
                {
                    var tempSize = Mathf.Clamp(copyfromWidth + Additive, MinSize, MaxSize);
                    if (Mathf.Abs(tempSize - ThisLayout.preferredWidth) > ThreshHold || ForceUpdate)
                        ThisLayout.preferredWidth = tempSize;
                }
            }

            ForceUpdate = false;
        }
    }
}
