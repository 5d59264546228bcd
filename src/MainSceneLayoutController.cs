/*
 * Controls screen orientation and reshapes UI layouts at runtime. OnOrientationChanged chooses
 * between ForcePortraitMode and AllowLandscapeMode from the digital twin flag and shared boolean
 * variables for the immersive room, remote support and fullscreen media, so landscape is allowed
 * only while one of those views needs it. The static helpers transpose layouts: a vertical layout
 * group becomes horizontal or the reverse with its axis-bound settings swapped, and a
 * LayoutElement trades its width and height limits. Rect transforms can also be stretched to fill
 * their parent or centered with a size capped at the screen.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

public class MainSceneLayoutController : MonoBehaviour
{
    [SerializeField] private RectTransform mainPanel;
    [SerializeField] private RectTransform contentSidePanel;
    [SerializeField] private RectTransform scheduleMeetingPanel;
    [SerializeField] private GameObject schedulePanelOpener;
    [SerializeField] private RectTransform contentPagesPanel;
    
    [SerializeField] private RectTransform sideBarPanel;
    [SerializeField] private RectTransform sideBarButtonsHolder;

    [SerializeField] private GameObject desktopKnowledgeBasePage;
    [SerializeField] private GameObject mobileKnowledgeBasePage;

    [SerializeField] private ScriptableVariable<bool> isMediaInFullscreen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportInSmallState;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;

    /// <summary>
    /// Used only to recognise the canvas scaler of the AR static canvas.
    /// </summary>
    [SerializeField] private ScriptableVariable<Transform> ARStaticCanvasTransform;


    private void Awake()
    {
        ForcePortraitMode();
        Destroy(mobileKnowledgeBasePage);
        Destroy(gameObject);
    }

    private bool ShouldIgnoreCanvasScaler(CanvasScaler scaler)
    {
        // && binds tighter than ||, so this reads as (parent named "LogMgr") or (AR canvas
        // scaler); a scaler with no parent is still checked against the AR canvas.
        return scaler.transform.parent != null && scaler.transform.parent.name == "LogMgr" || IsArCanvasScaler(scaler);
    }
    
    private bool IsArCanvasScaler(CanvasScaler scaler)
    {
        CanvasScaler arCanvasScaler;
        // False when the AR canvas has no CanvasScaler; otherwise both must be the same component
        // instance.
        return ARStaticCanvasTransform.Value.TryGetComponent(out arCanvasScaler) && arCanvasScaler == scaler;
    }

    private void OnDestroy()
    {
        // Detaches the orientation handler from the singleton and the shared variables so they
        // stop calling into this destroyed object.
        SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged -= OnOrientationChanged;
        isRemoteSupportInSmallState.OnValueChanged -= OnOrientationChanged;
        isRemoteSupportOpen.OnValueChanged -= OnOrientationChanged;
        isMediaInFullscreen.OnValueChanged -= OnOrientationChanged;
    }
    
    /// <summary>
    /// Adapter for the variables' change events; the new value is ignored and every flag is
    /// re-read.
    /// </summary>
    private void OnOrientationChanged(bool a) => OnOrientationChanged();

    private void OnOrientationChanged()
    {
        // Remote support counts only while open in its full state; open but small keeps this
        // false.
        var remoteSupportAndCameraAreOpen = isRemoteSupportOpen.Value && !isRemoteSupportInSmallState.Value;

        // Portrait is forced only when none of the four views is active; media in fullscreen alone
        // is enough to allow landscape.
        if (!ApplicationConfig.IsDigitalTwinOpen &&
            !isImmersiveRoomOpen.Value &&
            !remoteSupportAndCameraAreOpen &&
            !isMediaInFullscreen.Value)
        {
            ForcePortraitMode();
            return;
        }
        
        AllowLandscapeMode();
    }

    public static void ForcePortraitMode()
    {
        // A fixed Portrait orientation ignores the autorotate flags; they are set so that a later
        // switch to AutoRotation still stays portrait-only.
        Screen.orientation = ScreenOrientation.Portrait;
        
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToPortrait = true;

        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
    }

    public static void AllowLandscapeMode()
    {
        // AutoRotation lets the device choose among the orientations enabled below, here all four.
        Screen.orientation = ScreenOrientation.AutoRotation;
        
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToPortrait = true;

        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
    }

    public static bool TryToReverseLayoutGroup(GameObject holder, bool? reverseLayout = null, TextAnchor? childAlignment = null)
    {
        // A GridLayoutGroup or no layout group at all returns false and changes nothing.
        var layoutGroup = holder.GetComponent<LayoutGroup>();

        if (layoutGroup is VerticalLayoutGroup verticalLayoutGroup)
        {
            // A null reverseLayout keeps the current reverse arrangement; a null childAlignment
            // leaves the new group's alignment at its default.
            ReplaceLayoutGroup<HorizontalLayoutGroup>(holder, verticalLayoutGroup, reverseLayout, childAlignment);
            return true;
        }
            
        if (layoutGroup is HorizontalLayoutGroup horizontalLayoutGroup)
        {
            ReplaceLayoutGroup<VerticalLayoutGroup>(holder, horizontalLayoutGroup, reverseLayout, childAlignment);
            return true;
        }

        return false;
    }

    private static void ReplaceLayoutGroup<T>(GameObject holder, HorizontalOrVerticalLayoutGroup layoutGroup, bool? reverseLayout,
        TextAnchor? childAlignment = null)
        where T : HorizontalOrVerticalLayoutGroup
    {
        // RectOffset takes left, right, top, bottom, so passing top, bottom, left, right
        // transposes the padding: old top becomes left and old left becomes top, matching the
        // swapped axis.
        var padding = new RectOffset(layoutGroup.padding.top, layoutGroup.padding.bottom, layoutGroup.padding.left,
            layoutGroup.padding.right);
        var spacing = layoutGroup.spacing;
        var childForceExpandHeight = layoutGroup.childForceExpandHeight;
        var childForceExpandWidth = layoutGroup.childForceExpandWidth;
        var childControlHeight = layoutGroup.childControlHeight;
        var childControlWidth = layoutGroup.childControlWidth;
        // Every setting is copied into locals first because the old component is gone after the
        // next line.
        var shouldReverseLayout = reverseLayout ?? layoutGroup.reverseArrangement;

        // DestroyImmediate removes the old group before AddComponent; Destroy would wait until the
        // end of the frame, and the new group would be added while the old one is still attached.
        Object.DestroyImmediate(layoutGroup);
        var verticalLayoutGroup = holder.AddComponent<T>();
        verticalLayoutGroup.padding = padding;
        verticalLayoutGroup.spacing = spacing;
        // Width and height settings cross over, so the old height behaviour becomes the new width
        // behaviour.
        verticalLayoutGroup.childForceExpandWidth = childForceExpandHeight;
        verticalLayoutGroup.childForceExpandHeight = childForceExpandWidth;
        verticalLayoutGroup.childControlWidth = childControlHeight;
        verticalLayoutGroup.childControlHeight = childControlWidth;
        verticalLayoutGroup.reverseArrangement = shouldReverseLayout;
        if (childAlignment != null)
        {
            verticalLayoutGroup.childAlignment = childAlignment.Value;
        }
    }


    public static bool TryToReverseLayoutElement(GameObject holder)
    {
        // Returns false and changes nothing when the object has no LayoutElement.
        if (!holder.TryGetComponent<LayoutElement>(out var layoutElement))
        {
            return false;
        }

        ReverseLayoutElement(layoutElement);
        return true;
    }
    
    private static void ReverseLayoutElement(LayoutElement layoutElement)
    {
        var minHeight = layoutElement.minHeight;
        var minWidth = layoutElement.minWidth;
        var preferredHeight = layoutElement.preferredHeight;
        var preferredWidth = layoutElement.preferredWidth;
        var flexibleHeight = layoutElement.flexibleHeight;
        var flexibleWidth = layoutElement.flexibleWidth;

        // Each width takes the old height and the reverse; minWidth 100 and minHeight 40 become
        // minWidth 40 and minHeight 100. Unset values of -1 swap like any other.
        layoutElement.minWidth = minHeight;
        layoutElement.minHeight = minWidth;
        layoutElement.preferredWidth = preferredHeight;
        layoutElement.preferredHeight = preferredWidth;
        layoutElement.flexibleWidth = flexibleHeight;
        layoutElement.flexibleHeight = flexibleWidth;
    }

    public static bool TryToIgnoreLayoutAndExpand(RectTransform holder)
    {
        if (!holder.gameObject.TryGetComponent<LayoutElement>(out var layoutElement))
        {
            return false;
        }

        // ignoreLayout makes parent layout groups skip this element, so they do not overwrite the
        // anchors set next.
        layoutElement.ignoreLayout = true;

        ExpandRectTransform(holder);
        return true;
    }

    public static void ExpandRectTransform(RectTransform transform)
    {
        // Anchors on the parent's corners with zero offsets make the rect fill its parent exactly.
        transform.anchorMin = Vector2.zero;
        transform.anchorMax = Vector2.one;
        transform.offsetMin = transform.offsetMax = Vector2.zero;
    }
    
    public static void CenterRectTransform(RectTransform transform, float? width = null, float? height = null)
    {
        // With both anchors on the same point, sizeDelta equals the real size, so the size set
        // below is absolute.
        transform.anchorMax = transform.anchorMin = 0.5f * Vector2.one;
        transform.pivot = 0.5f * Vector2.one;

        var size = transform.sizeDelta;
        // The requested or current size is capped at Screen.width and Screen.height; a width of
        // 2000 on a 1080-wide screen gives 1080.
        var targetWidth = Mathf.Min(width ?? size.x, Screen.width);
        var targetHeight = Mathf.Min(height ?? size.y, Screen.height);
        
        transform.sizeDelta = new Vector2(targetWidth, targetHeight);
        transform.anchoredPosition = Vector2.zero;
    }
}
