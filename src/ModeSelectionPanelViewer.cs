/*
 * Shows a list of procedure modes whenever the shared isModesPanelOpen flag turns true, and hides
 * it when the flag turns false. Opening rebuilds one item viewer per available mode under content.
 * Picking an item raises onModeSelectedEvent with that mode, while the close button raises the
 * cancel event. Either choice closes the panel by writing false back to the flag, so the hide goes
 * through the same change handler as any other close.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using JetBrains.Annotations;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;

public class ModeSelectionPanelViewer : MonoBehaviour
{
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private GameObject darkenedBackground;
    [SerializeField] private RectTransform content;
    [SerializeField] private FrontlineButton closeButton;
    
    [Header("Scriptable Data")][SerializeField] private ScriptableVariable<bool> isModesPanelOpen;
    [SerializeField] private ScriptableEventInvoker<ThreeDProceduresMod> onModeSelectedEvent;
    [SerializeField] private ScriptableEventInvoker onModeSelectionCanceledEvent;
    
    [SerializeField] private Viewer<ThreeDProceduresMod, ProcedureModeItemEvents> modeItemViewerPrefab;

    private void Start()
    {
        // Both handlers run on every change of the flag, so the mobile layout adjustment is
        // reapplied on each open and close.
        isModesPanelOpen.OnValueChanged += ToggleModesPanelVisibility;
        isModesPanelOpen.OnValueChanged += SetMobileView;
        closeButton.clicked += OnCloseButtonClicked;
        // Written after the subscriptions so that any change notification from this write reaches
        // both handlers.
        isModesPanelOpen.Value = false;
    }

    private void OnDestroy()
    {
        isModesPanelOpen.OnValueChanged -= ToggleModesPanelVisibility;
        isModesPanelOpen.OnValueChanged -= SetMobileView;
    }

    private void OnCloseButtonClicked()
    {
        onModeSelectionCanceledEvent.Invoke();
        isModesPanelOpen.Value = false;
    }

    private void ToggleModesPanelVisibility(bool isVisible)
    {
        // Items are rebuilt only when opening and only if the manager instance exists. Otherwise
        // the items from the previous open stay in place.
        if(isVisible && ProcedureModsManager.Instance)
            InitModesPanel(ProcedureModsManager.AvailableProceduresMods);
        
        contentHolder.SetActive(isVisible);
        
        if(darkenedBackground)
            darkenedBackground.SetActive(isVisible);
    }

    private void InitModesPanel(ThreeDProceduresMod[] availableModes)
    {
        ClearChildren();
        PopulateModesPanel(availableModes);
    }

    private void PopulateModesPanel(ThreeDProceduresMod[] availableModes)
    {
        foreach (var data in availableModes)
        {
            CreateModeItemViewer(data);
        }
    }

    private void CreateModeItemViewer(ThreeDProceduresMod mode)
    {
        var modeItemViewer = Instantiate(modeItemViewerPrefab, content);
        // The handler captures this call's mode parameter, so each item raises its own mode rather
        // than the last one created.
        modeItemViewer.GetEvents().OnModeSelected += () =>
        {
            onModeSelectedEvent.Invoke(mode);
            isModesPanelOpen.Value = false;
        };
        modeItemViewer.Draw(mode);
    }

    private void ClearChildren()
    {
        // Unity's Destroy is deferred until the end of the frame, so the old items still exist
        // while the new ones are instantiated in the same call.
        foreach (Transform child in content.transform)
            Destroy(child.gameObject);
    }

    /// <summary>
    /// Headsets keep the default layout. Only small mobiles expand the content holder to its parent
    /// and drop its corner radius.
    /// </summary>
    private void SetMobileView(bool isMobile)
    {
        if (ApplicationConfig.IsHeadset())
            return;

        if (ApplicationConfig.IsSmallMobile())
        {
            Functions.ExpandRectTransform(contentHolder.GetComponent<RectTransform>(), false);
            contentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
        }
    }
}
