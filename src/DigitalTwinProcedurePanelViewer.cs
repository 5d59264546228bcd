/*
 * Drives the procedure picker panel through shared scriptable variables. isProceduresPanelOpen
 * opens and closes it, isFetchingProcedures shows the loading overlay, and every projectItems
 * change rebuilds the list. The rebuild filters by the active model's ProcedureIdentifier. Picking
 * an entry looks it up in projectItems, raises procedureSelectedEvent and closes the panel. Awake
 * wires the subscriptions and forces the panel closed, and then Start fills the list from data
 * that is already loaded.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DigitalTwinProcedurePanelViewer : MonoBehaviour, IPointerClickHandler
{
    #region Inspector

    [Header("UI")] 
    [SerializeField] private FrontlineButton viewUnpublishedToggle;
    [SerializeField] private FrontlineButton refreshButton;

    [SerializeField] private FrontlineButton closeProcedurePanelButton;

    [SerializeField] private ProceduresAndFoldersFilter proceduresAndFoldersFilter;

    [SerializeField] private GameObject loadingProceduresPanel;
    [SerializeField] private GameObject proceduresPanelHolder;

    [SerializeField] private GameObject dragIcon;
    [SerializeField] private MinimizerByDrag dragElement;

    [Header("Data")] 
    [SerializeField] private ScriptableVariable<Dictionary<string, Procedure>> projectItems;

    [SerializeField] private ScriptableVariable<bool> isProceduresPanelOpen;
    [SerializeField] private DigitalTwinProceduresList proceduresList;
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<Procedure> activeModel;
    [SerializeField] private ScriptableVariable<bool> isFetchingProcedures;
    [SerializeField] private ScriptableVariable<bool> isNoDeviceOpen;
    [SerializeField] private ScriptableVariable<bool> supportViewUnpublishedItems;

    [Header("Events")] 
    [SerializeField] private ScriptableEventInvoker refreshProceduresListEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> procedureSelectedEvent;

    #endregion Inspector

    #region Unity Event Functions

    private void Awake()
    {
        // The toggle writes the shared flag. The reverse direction, in OnShowUnpublishedChanged
        // and ToggleVisibility, uses SetIsOnWithoutNotify, so syncing the toggle never writes back
        // and loops.
        viewUnpublishedToggle.onValueChanged +=
            value => { viewUnpublishedData.Value = value; };

        refreshButton.clicked += OnRefreshButtonClicked;

        projectItems.OnValueChanged += PopulateList;
        proceduresList.OnProcedureSelected += OnProcedureSelected;
        isProceduresPanelOpen.OnValueChanged += ToggleVisibility;
        isNoDeviceOpen.OnValueChanged += CloseProcedurePanel;

        // This is a second handler on the same variable, and it only acts on mobile builds.
        isProceduresPanelOpen.OnValueChanged += SetMobileView;

        isFetchingProcedures.OnValueChanged += ToggleLoadingPanelVisibility;

        viewUnpublishedData.Connect<bool>(this, OnShowUnpublishedChanged);

        // It is applied once with the current value before connecting, so the toggle's visibility
        // is correct before any change arrives.
        SetShowUnpublishedItemsButtonVisibility(supportViewUnpublishedItems.Value);
        supportViewUnpublishedItems.Connect<bool>(this, SetShowUnpublishedItemsButtonVisibility);

        // The handlers are already attached here. The explicit ToggleVisibility(false) below hides
        // the holder whether or not this assignment raises a change.
        isProceduresPanelOpen.Value = false;

        closeProcedurePanelButton.clicked += () => isProceduresPanelOpen.Value = false;

        closeProcedurePanelButton.gameObject.SetActive(false);

        ToggleVisibility(false);

        ToggleLoadingPanelVisibility(false);
    }

    /// <summary>
    /// Only a false value closes the panel; true leaves it as it is.
    /// </summary>
    private void CloseProcedurePanel(bool state)
    {
        if (!state)
        {
            isProceduresPanelOpen.Value = false;
        }
    }

    private void Start()
    {
        // With no data yet, nothing is built here; the projectItems change handler populates the
        // list once data arrives.
        if (projectItems.Value == null)
            return;

        PopulateList();
    }

    private void ToggleLoadingPanelVisibility(bool state)
    {
        loadingProceduresPanel.gameObject.SetActive(state);
    }

    private void OnDestroy()
    {
        // These remove the named-method handlers that Awake added, so the shared variables stop
        // calling into a destroyed panel.
        projectItems.OnValueChanged -= PopulateList;
        proceduresList.OnProcedureSelected -= OnProcedureSelected;
        isProceduresPanelOpen.OnValueChanged -= ToggleVisibility;
        isProceduresPanelOpen.OnValueChanged -= SetMobileView;
        isFetchingProcedures.OnValueChanged -= ToggleLoadingPanelVisibility;
        isNoDeviceOpen.OnValueChanged -= CloseProcedurePanel;
    }

    #endregion Unity Event Functions

    #region Public Functions

    /// <summary>
    /// The &amp;&amp; short-circuits a null active model. Example: with active id "A", a procedure
    /// connected to ["A","B"] passes, while ["B"] or any item when no model is active fails.
    /// </summary>
    private bool ItemsFilter(Procedure item)
    {
        return HaveActiveModel() && item.ThreeDModelsConnected.Contains(activeModel.Value.ProcedureIdentifier);
    }

    private void PopulateList()
    {
        // The filter decides which items are kept; folders and procedures come back as separate
        // collections for the list.
        var filteredData = proceduresAndFoldersFilter.GetFilteredData(ItemsFilter);
        
        proceduresList.SetProceduresList(filteredData.Folders, filteredData.Procedures);
    }

    private bool HaveActiveModel()
    {
        return activeModel.Value != null && !activeModel.Value.ProcedureIdentifier.IsNullOrEmpty();
    }

    /// <summary>
    /// This overload matches the OnValueChanged signature. The new dictionary is ignored because
    /// the other overload rebuilds through the filter.
    /// </summary>
    private void PopulateList(Dictionary<string, Procedure> tempData)
    {
        PopulateList();
    }

    private void OnProcedureSelected(string procedureIdentifier)
    {
        // Identifiers missing from projectItems are ignored, and the panel then stays open.
        if (projectItems.Value.TryGetValue(procedureIdentifier, out Procedure selectedProcedure))
        {
            procedureSelectedEvent.Invoke(selectedProcedure);
            isProceduresPanelOpen.Value = false;
        }
    }

    private void SetShowUnpublishedItemsButtonVisibility(bool state)
    {
        viewUnpublishedToggle.gameObject.SetActive(state);
    }

    #endregion Public Functions

    #region Private Functions

    private void OnRefreshButtonClicked()
    {
        // The button stays disabled for the 0.3 second icon spin and is re-enabled in OnComplete,
        // which spaces out repeated refreshes. The refresh event itself fires immediately.
        refreshButton.interactable = false;

        // FastBeyond360 makes -360 a full turn instead of treating it as no rotation.
        refreshButton.iconRef.transform
            .DOLocalRotate(new Vector3(0.0f, 0.0f, -360.0f), 0.3f, RotateMode.FastBeyond360)
            .SetEase(Ease.Linear)
            .OnComplete(() => { refreshButton.interactable = true; });

        refreshProceduresListEvent.Invoke();
    }

    private void ToggleVisibility(bool isVisible)
    {
        proceduresPanelHolder.SetActive(isVisible);
        // The toggle is resynced on every open or close without notifying, so it matches
        // viewUnpublishedData without rewriting it.
        viewUnpublishedToggle.SetIsOnWithoutNotify((viewUnpublishedData.Value));

        // On desktop, opening focuses the search field at once.
        if (isVisible && ApplicationConfig.IsDesktop())
        {
            proceduresList.GetSearchInputField().Select();
        }
    }

    private void SetMobileView(bool isOpen)
    {
        if (!ApplicationConfig.IsMobile())
        {
            return;
        }

        // While the panel is open, the drag icon is hidden and drag-to-minimize is disabled;
        // closing restores both.
        dragIcon.SetActive(!isOpen);
        dragElement.enabled = !isOpen;

        GetComponent<RectTransform>().ExpandRectTransform(isOpen);
        // The radius is cleared on both open and close.
        proceduresPanelHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Moving the panel to the last sibling draws it above its UI siblings after any click on
        // it.
        transform.SetAsLastSibling();
    }

    #endregion Private Functions

    private void OnShowUnpublishedChanged(bool state)
    {
        viewUnpublishedToggle.SetIsOnWithoutNotify(state);
    }
}
