using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// The part of the screen a panel takes in split screen.
        /// </summary>
        public enum ScreenSection
        {
            UpperScreen,
            LeftScreen
        }

        /// <summary>
        /// Stretches the rect over its whole parent. With ignoreLayout, a layout element on it is
        /// first taken out of its parent's layout, which would otherwise place it back.
        /// </summary>
        public static void ExpandRectTransform(RectTransform rectTransform, bool ignoreLayout = true)
        {
            if (ignoreLayout && rectTransform.TryGetComponent(out LayoutElement layoutElement))
            {
                layoutElement.ignoreLayout = true;
            }

            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// Stretches the rect over a share of its parent: the upper share of its height, or the
        /// left share of its width (0.4 gives the left 40%).
        /// </summary>
        public static void ExpandRectTransform(RectTransform rectTransform, ScreenSection section, float share)
        {
            rectTransform.anchorMin = section == ScreenSection.UpperScreen ? new Vector2(0, 1 - share) : Vector2.zero;
            rectTransform.anchorMax = section == ScreenSection.UpperScreen ? Vector2.one : new Vector2(share, 1);
            rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        }
    }
}
