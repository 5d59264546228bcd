/*
 * Drives a procedure side panel that slides in and out and changes layout with device and
 * orientation. isProcedureOpen decides whether the panel and its opener toggle show at all. The
 * toggle and SetPanel open or close it by sliding it to x 0 or to minus its width and turning the
 * opener icon. An animated slide blocks further changes until its tween ends. On mobile in
 * portrait the panel spans the top with the mobile minimizer; otherwise it sits on the left edge
 * with the opener. onPanelState reports the state on each change and again when an animation
 * finishes.
 */
using DG.Tweening;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.Static;
using System;
using UnityEngine;
using UnityEngine.UI;
using RectTransform = UnityEngine.RectTransform;

public class ProcedurePanelFrontlineUIController : FrontlineUIController
{
    [Header("UI")]
    public Image icon;
    
    [SerializeField] private FrontlineButton panelOpenerToggle;
    [SerializeField] private FrontlineImage mobileBackgroundImage;
    [SerializeField] private GameObject pcMinimizer;
    [SerializeField] private GameObject mobileMinimizer;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;

    private bool isPanelOpen;
    private bool isAnimating;
    private RectTransform rectTransform;
    private RectTransform openerRectTransform;

    public event Action<bool> onPanelState;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        panelOpenerToggle.TryGetComponent(out openerRectTransform);
    
        panelOpenerToggle.onValueChanged += SetPanel;
    
        InitEvents();
    }

    private void Start()
    {
        // Starts closed, so the first request to open passes the equality guard in SetPanel.
        isPanelOpen = false;
        isAnimating = false;
    
        TogglePanelVisibility(isProcedureOpen.Value);
        isProcedureOpen.Connect(this, TogglePanelVisibility);
        isProcedureSummaryVisible.Connect(this, OnProcedureSummary);
    }

    private void OnProcedureSummary(bool isVisible)
    {
        // This only hides the opener; the summary becoming invisible does not show it again.
        if (isVisible) 
            panelOpenerToggle.gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        ScreenSizeManager.Instance.onOrientationChanged += SetMobileView;
    }

    private void OnDestroy()
    {
        ScreenSizeManager.Instance.onOrientationChanged -= SetMobileView;
    }

    private bool DeviceIsPortrait => Screen.orientation == ScreenOrientation.Portrait
                                     || Screen.orientation == ScreenOrientation.PortraitUpsideDown;

    private void SetMobileView()
    {
        // With the procedure closed, both minimizers, the opener and the mobile background are
        // hidden whatever the device.
        if (!isProcedureOpen.Value)
        {
            pcMinimizer.SetActive(false);
            mobileMinimizer.SetActive(false);
            panelOpenerToggle.gameObject.SetActive(false);
            mobileBackgroundImage.enabled = false;
        
            return;
        }

        if (ApplicationConfig.IsMobile() && DeviceIsPortrait)
        {
            pcMinimizer.SetActive(false);
            mobileMinimizer.SetActive(true);
            panelOpenerToggle.gameObject.SetActive(false);
            mobileBackgroundImage.enabled = true;
            StretchOverTop();
        }
        else
        {
            pcMinimizer.SetActive(true);
            mobileMinimizer.SetActive(false);
            panelOpenerToggle.gameObject.SetActive(true);
            mobileBackgroundImage.enabled = false;
            StretchOverLeft();
        }
    }

    private void TogglePanelVisibility(bool state)
    {
        // SetMobileView runs after this and may change the opener again, hiding it on portrait
        // mobile.
        panelOpenerToggle.gameObject.SetActive(state);
        SetPanel(state, false);
        SetMobileView();
    }

    public void SetPanel(bool openPanel)
    {
        SetPanel(openPanel, true);
    }

    public void SetPanel(bool openPanel, bool animate)
    {
        // Ignored while a slide tween runs or when the panel is already in the requested state, so
        // neither case raises onPanelState.
        if (isAnimating || openPanel == isPanelOpen) return;

        // Sets the toggle to match without notifying, avoiding a second pass through
        // onValueChanged.
        this.panelOpenerToggle.SetIsOnWithoutNotify(openPanel);
        isPanelOpen = openPanel;

        onPanelState?.Invoke(isPanelOpen);

        ToggleOpener(animate, openPanel);
        TogglePanel(animate, openPanel);
    }

    private void TogglePanel(bool animate, bool openPanel)
    {
        // For example, a left-edge panel 300 wide closes to x -300, while in the top layout
        // sizeDelta.x is 0, so both positions are x 0.
        var endValue = openPanel ? 0f : -1f * rectTransform.sizeDelta.x;

        if (animate)
        {
            // Only the animated path sets isAnimating; the instant path leaves it false and raises
            // onPanelState once.
            isAnimating = true;
            rectTransform.DOAnchorPosX(endValue, 0.3f)
                         .OnComplete(OnAnimationFinished);
        }
        else
        {
            rectTransform.anchoredPosition = new Vector2(endValue, rectTransform.anchoredPosition.y);
        }
    }

    private void ToggleOpener(bool animate, bool openPanel)
    {
        // When open, the opener moves to x -10 with the icon at 270 degrees; when closed, it moves
        // to x 20 at 90 degrees.
        var xPos = openPanel ? -10 : 20;
        var angle = openPanel ? 270 : 90;

        if (animate)
        {
            openerRectTransform.DOAnchorPosX(xPos, 0.3f);
            icon.transform.DOLocalRotate(angle * Vector3.forward, 0.3f);
        }
        else
        {
            openerRectTransform.DOAnchorPosX(xPos, 0);
            icon.transform.eulerAngles = angle * Vector3.forward;
        }
    }
    
    private void OnAnimationFinished()
    {
        isAnimating = false;
        onPanelState?.Invoke(isPanelOpen);
    }

    public void UpdatePanelPosition()
    {
        if (rectTransform == null) return;

        // Snaps straight to the open or closed x for the current width, with no tween.
        float endValue = isPanelOpen ? 0f : -1f * rectTransform.sizeDelta.x;
        rectTransform.anchoredPosition = new Vector2(endValue, rectTransform.anchoredPosition.y);
    }
    
    #region Mobile Stretch Canvas
    private void StretchOverTop()
    {
        // Top strip: full width at height 150, anchored to the top edge with the pivot at
        // top-left.
        rectTransform.SetWidthHeight(0, 150);
        rectTransform.anchorMin = new Vector2(0, 1);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.pivot = new Vector2(0, 1);
        rectTransform.sizeDelta = new Vector2(0, rectTransform.sizeDelta.y);
        rectTransform.anchoredPosition = new Vector2(0, 0);
    }

    private void StretchOverLeft()
    {
        // Left strip: width 300, stretched over the full height of the left edge with the pivot at
        // left-middle.
        rectTransform.SetWidthHeight(300, 0);
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(0, 1);
        rectTransform.pivot = new Vector2(0, 0.5f);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 0);
        rectTransform.anchoredPosition = new Vector2(0, 0);
    }
    #endregion
}
