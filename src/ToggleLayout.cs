/*
 * On mobile only, swaps this object's VerticalLayoutGroup for a HorizontalLayoutGroup in landscape
 * and back in portrait, carrying over child alignment, spacing and padding. It runs once in Start
 * and again on each orientation change from ScreenSizeManager, unsubscribing on destroy if the
 * manager still exists.
 */
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

public class ToggleLayout : MonoBehaviour
{
    /// <summary>
    /// Starts false, so the object is expected to begin with a vertical group. Repeated events for
    /// the same orientation then do nothing.
    /// </summary>
    bool isLayoutHorizontal = false;

    void Start()
    {
        if (ApplicationConfig.IsMobile())
        {
            AdjustLayout();
            ScreenSizeManager.Instance.onOrientationChanged += AdjustLayout;
        }
    }

    private void OnDestroy()
    {
        if (ApplicationConfig.IsMobile())
        {
            if (ScreenSizeManager.HasInstance)
            {
                ScreenSizeManager.Instance.onOrientationChanged -= AdjustLayout;
            }
        }
    }

    bool IsLandscape => Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight;
    bool IsPortrait => Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown;

    void AdjustLayout()
    {
        // Any orientation value other than the two landscape and two portrait ones leaves the
        // layout as it is.
        if (IsLandscape && !isLayoutHorizontal)
        {
            SetLayoutToHorizontal();
            isLayoutHorizontal = true;
        }
        else if (IsPortrait && isLayoutHorizontal)
        {
            SetLayoutToVertical();
            isLayoutHorizontal = false;
        }
    }

    void SetLayoutToHorizontal()
    {
        var vGroup = GetComponent<VerticalLayoutGroup>();
        if (vGroup == null) return;

        var alignment = vGroup.childAlignment;
        var spacing = vGroup.spacing;
        var padding = vGroup.padding;

        // DestroyImmediate removes the old group at once; a deferred Destroy would leave it
        // attached when AddComponent runs.
        DestroyImmediate(vGroup);

        var hGroup = gameObject.AddComponent<HorizontalLayoutGroup>();

        hGroup.childAlignment = alignment;
        hGroup.spacing = spacing;
        hGroup.padding = padding;
    }

    void SetLayoutToVertical()
    {
        var hGroup = GetComponent<HorizontalLayoutGroup>();
        if (hGroup == null) return;

        var alignment = hGroup.childAlignment;
        var spacing = hGroup.spacing;
        var padding = hGroup.padding;

        DestroyImmediate(hGroup);

        var vGroup = gameObject.AddComponent<VerticalLayoutGroup>();

        vGroup.childAlignment = alignment;
        vGroup.spacing = spacing;
        vGroup.padding = padding;
    }
}
