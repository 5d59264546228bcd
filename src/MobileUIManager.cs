/*
 * Adapts the main canvas and procedure panel to phone and tablet screens. On mobile, Start swaps
 * in the mobile main menu and sets up the canvas scaler. It subscribes to the ScreenSizeManager
 * orientation and size events and to the procedure-open variable, and ties the camera's rendering
 * path to the x-ray state. Each of those events ends in a width update that runs one frame later,
 * and OnDestroy removes the two ScreenSizeManager handlers.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Microsoft.MixedReality.Toolkit.UI;
using SELVEVIK.Generic;

public class MobileUIManager : MonoBehaviour
{
    private CanvasScaler mainCanvasScaler;

    private MaterialUIScaler materialUIScaler;
    private ScreenOrientation? currentOrientation = null;

    private LayoutElement procedureInfoPanelLayout;
    private LayoutElement procedureTextLayout;

    private const float mediaViewerDefoultSize = 150f;
    private const float maxPortraitTextLayoutSize = 150f;

    private bool isMediaMaximized = false;

    [SerializeField] private ScriptableVariable<bool> isProcedureOpen = null;

    private ProcedurePanelFrontlineUIController procedurePanelFrontlineUIController;

    [SerializeField] private ScriptableVariable<Procedure> activeProcedure = null;

    private HorizontalLayoutGroup timelineHorzLayout;
    private LayoutGroup stepTextLayoutGroup;
    
    private void Start()
    {
        if (ApplicationConfig.IsMobile())
        {
            // TryGetComponent leaves the field null when the panel has no such component, and
            // UpdateProcedurePanelWidth checks for that.
            SceneRefs.instance.procedureInfoPanel.TryGetComponent(out procedureInfoPanelLayout);
            
            SceneRefs.instance.procedureInfoPanel.TryGetComponent(out procedurePanelFrontlineUIController);
            SetMobileUI();

            // Read once here, so turning x-ray off returns the camera to whatever rendering path
            // it had at start.
            var origRenderingPath= RuntimeSceneManager.Instance.ActiveCamera.MainCamera.renderingPath;

            MaterialManager.onXrayState += (xrayOn) => {
                RuntimeSceneManager.Instance.ActiveCamera.MainCamera.renderingPath = xrayOn?RenderingPath.DeferredLighting : origRenderingPath;
            };
        }

        // This sits outside the mobile check, so the transform handles are switched on for every
        // platform.
        SceneRefs.instance.TransformHandlesHolder.SetActive(true);
    }

    private void OnDestroy()
    {
        // Checked first so that teardown does not reach for a ScreenSizeManager that does not
        // exist.
        if (SingletonMonoBehavior<ScreenSizeManager>.HasInstance)
        {
            SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged -= OnOrientationChanged;
            SingletonMonoBehavior<ScreenSizeManager>.Instance.onScreenSizeChanged -= OnScreenSizeChanged;
        }
    }

    private void DisableCanvasScaler()
    {
        SetCanvasScaler(false);
    }

    private void EnableCanvasScaler()
    {
        SetCanvasScaler(true);
    }

    private void SetCanvasScaler(bool enable)
    {
        // Looked up on each call; if the canvas has no scaler, nothing changes.
        CanvasScaler canvasScaler = SceneRefs.instance.mainCanvas.GetComponent<CanvasScaler>();
        if (canvasScaler)
        {
            canvasScaler.enabled = enable;
        }
    }

    private void SetMobileUI()
    {
        SceneRefs.instance.mainMenu = SceneRefs.instance.mainMenuMobile;

        //canvas scaler settings
        mainCanvasScaler = SceneRefs.instance.mainCanvas.GetComponent<CanvasScaler>();

        if (mainCanvasScaler != null)
        {
            mainCanvasScaler.enabled = true;
            // In Expand mode the canvas is never smaller than 600 by 600 reference units in either
            // direction.
            mainCanvasScaler.referenceResolution = new Vector2(600, 600);
            mainCanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
        }

        SceneRefs.instance.MediaViewerRectSize.preferredHeight = mediaViewerDefoultSize;

        SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged += OnOrientationChanged;
        SingletonMonoBehavior<ScreenSizeManager>.Instance.onScreenSizeChanged += OnScreenSizeChanged;
        
        // Called once directly, so the current orientation and size apply without waiting for the
        // first change event.
        OnOrientationChanged();
        OnScreenSizeChanged();

        // Listen to procedures opening and update panel width accordingly
        isProcedureOpen.Connect<bool>(this, OnProcedureState);
    }

    private void OnOrientationChanged()
    {
        // updating canvas scaler
        if (SingletonMonoBehavior<ScreenSizeManager>.Instance.IsPortrait())
        {
            OnPortrait();
        }
        else
        {
            OnLandscape();
        }

        UpdateProcedurePanelWidth();
    }

    private void OnScreenSizeChanged()
    {
        UpdateProcedurePanelWidth();
    }
    private void UpdateProcedurePanelWidth() {
        // Deferred by one frame, so the width is computed from the canvas size and scale after the
        // frame in which the change was reported.
        Functions.instance.CallInXFrames(() => {
            // Update procedure panel width to match that of the screen
            if (procedureInfoPanelLayout != null)
            {
                mainCanvasScaler.TryGetComponent(out materialUIScaler);
                // Portrait uses the full screen width in canvas units; for example, a 1080-pixel
                // canvas at scale factor 1.8 gives 600. Landscape uses a fixed 250.
                procedureInfoPanelLayout.preferredWidth = SingletonMonoBehavior<ScreenSizeManager>.Instance.IsPortrait() ? SceneRefs.instance.mainCanvas.pixelRect.width / SceneRefs.instance.mainCanvas.scaleFactor : 250f;
            }

            Functions.instance.CallInXFrames(() => { }, 1);
        } , 1);
    }
    

    private void SetProcedurePanelHeight(bool isPortrait)
    {
        if (procedureTextLayout == null)
        {
            return;
        }
        
        // The height left for text is the main panel's height, less the virtual room's bottom
        // panel while a room runs, less another 80 in portrait.
        float rectHeight = SceneRefs.instance.mainProcedurePanel.rect.height;
        
        float virtualRoomHeight = SELVEVIK.VirtualRooms.VirtualRoomManager.IsVirtualRoomRunning() ? SceneRefs.instance.VirtualRoomBottomPanelRect.rect.height : 0f;
        rectHeight -= virtualRoomHeight;
            
        int universalHeight = 80; //hard coded to remove the bottom margin
        if (isPortrait)
        {
            rectHeight -= universalHeight;
        }
            
        float stepTextUsedHeight = rectHeight - SceneRefs.instance.StepText.rect.height;
        // Grows or shrinks the text's preferred height by the space the step text leaves. Example:
        // a 700-high panel in portrait with no room gives 620; step text of 500 leaves 120; a
        // preferred height of 100 becomes 220, which is then capped at 150.
        float procedureTextHeight = procedureTextLayout.preferredHeight + stepTextUsedHeight;

        if (isPortrait)
        {
            procedureTextHeight = Mathf.Min(procedureTextHeight, maxPortraitTextLayoutSize);
        }
            
        // When the step text already fills exactly the space left, the maximum stays as it is.
        if (Mathf.Abs(stepTextUsedHeight) > Mathf.Epsilon)
        {
            SceneRefs.instance.ProcedureTextRectSize.MaxSize = procedureTextHeight;
        }
    }
    
    private void OnPortrait()
    {
        if (mainCanvasScaler != null)
        {
            // 1 weights the scaling fully by height; OnLandscape's 0 weights it fully by width.
            mainCanvasScaler.matchWidthOrHeight = 1;
        }
    }

    private void OnLandscape()
    {
        if (mainCanvasScaler != null)
        {
            mainCanvasScaler.matchWidthOrHeight = 0;
        }
    }
    
    /// <summary>
    /// The new open state itself is not used; any change just triggers a width update.
    /// </summary>
    private void OnProcedureState(bool state)
    {
        UpdateProcedurePanelWidth();
    }
    
    /// <summary>
    /// Unity calls this when this object's RectTransform changes size, and it is handled like a
    /// screen size change.
    /// </summary>
    private void OnRectTransformDimensionsChange()
    {
        OnScreenSizeChanged();
    }
}
