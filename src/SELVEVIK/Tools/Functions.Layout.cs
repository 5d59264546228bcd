using DG.Tweening;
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
            LeftScreen,
            Right,
            Bottom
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
        /// Stretches the rect over a share of its parent: the upper or bottom share of its height,
        /// or the left or right share of its width (0.4 gives the left 40%).
        /// </summary>
        public static void ExpandRectTransform(RectTransform rectTransform, ScreenSection section, float share)
        {
            switch (section)
            {
                case ScreenSection.UpperScreen:
                    rectTransform.anchorMin = new Vector2(0, 1 - share);
                    rectTransform.anchorMax = Vector2.one;
                    break;
                case ScreenSection.LeftScreen:
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = new Vector2(share, 1);
                    break;
                case ScreenSection.Right:
                    rectTransform.anchorMin = new Vector2(1 - share, 0);
                    rectTransform.anchorMax = Vector2.one;
                    break;
                case ScreenSection.Bottom:
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = new Vector2(1, share);
                    break;
            }
            rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
        }

        /// <summary>
        /// On a phone a panel takes the whole screen: it is stretched over its parent and its
        /// background, when given, loses its rounded corners.
        /// </summary>
        public static void SetMobileFullscreen(Transform panel, FrontlineImage background = null)
        {
            ExpandRectTransform((RectTransform)panel);
            if (background != null)
            {
                background.Radius = UIRadiuses.Type.None;
                background.ApplyStyle();
            }
        }

        /// <summary>
        /// On a phone a panel opens as the context menu does: it is stretched along the bottom edge
        /// of its parent, keeps its height and stands above that edge, sliding up when animate is
        /// set.
        /// </summary>
        public void SetMobileContextMenuLayout(RectTransform panel, bool animate = true)
        {
            panel.DOKill();
            panel.gameObject.SetActive(true);
            float height = panel.rect.height;
            panel.anchorMin = Vector2.zero;
            panel.anchorMax = Vector2.right;
            panel.pivot = new Vector2(0.5f, 1);
            panel.sizeDelta = new Vector2(0, height);

            var openPosition = new Vector2(0, height);
            if (animate)
            {
                panel.anchoredPosition = Vector2.zero;
                panel.DOAnchorPos(openPosition, 0.3f);
            }
            else
            {
                panel.anchoredPosition = openPosition;
            }
        }

        /// <summary>
        /// Slides a panel laid out by SetMobileContextMenuLayout down below its parent's bottom
        /// edge, then hides it.
        /// </summary>
        public void CloseMobileContextMenuLayout(RectTransform panel)
        {
            panel.DOKill();
            if (!panel.gameObject.activeInHierarchy)
            {
                panel.gameObject.SetActive(false);
                return;
            }
            panel.DOAnchorPos(Vector2.zero, 0.3f).OnComplete(() => panel.gameObject.SetActive(false));
        }
    }
}
