/*
 * Runs the knowledge base page for the active project. Its filter toggles send show-all and
 * category filter events, its go-back button asks for the parent folder, and an optional toggle
 * writes whether unpublished items are shown. Shared scriptable variables decide whether the
 * unpublished toggle is visible and whether the go-back button appears, and the current folder's
 * name goes into the button label. Fetch events for the project list and for single items show and
 * hide a loading overlay. Opening the page draws the top bar with the project name and a back
 * action.
 */
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;

public class XRKnowledgeBasePageViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;

    [SerializeField] private FrontlineButton allButton;
    [SerializeField] private FrontlineButton proceduresButton;
    [SerializeField] private FrontlineButton digitalTwinsButton;
    [SerializeField] private FrontlineButton mediaButton;
    [SerializeField] private FrontlineButton viewUnpublishedButton;
    [SerializeField] private FrontlineButton goBackButton;

    [SerializeField] private GameObject LoadingDataUI;
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<bool> supportViewUnpublishedItems;
    [SerializeField] private ScriptableVariable<Project> activeProject;
    [SerializeField] private ScriptableVariable<Folder> currentFolder;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener<Project> openProjectEvent;
    [SerializeField] private ScriptableEventInvoker filterKnowledgeBaseByProceduresEvent;
    [SerializeField] private ScriptableEventInvoker filterKnowledgeBaseByDigitalTwinsEvent;
    [SerializeField] private ScriptableEventInvoker filterKnowledgeBaseByMediaEvent;
    [SerializeField] private ScriptableEventInvoker showAllKnowledgeBaseItemsEvent;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsStart;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsSuccess;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsFail;
    [SerializeField] private ScriptableEventListener<Procedure> openKnowledgeBaseItemEvent;
    [SerializeField] private ScriptableEventListener fetchingItemFinishedEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;
    [SerializeField] private ScriptableEventInvoker goToParentFolderEvent;
    
    private void Awake()
    {
        InitButtons();
        InitEvents();
        
        // Applies the value already stored before any change event fires, so the toggle starts in
        // the right state.
        SetUnpublishedButtonVisibility(supportViewUnpublishedItems.Value);
        
        // Assumes a PageVisibilityViewer on the same GameObject; without one GetComponent returns
        // null and this line throws.
        GetComponent<PageVisibilityViewer>().PageOpenedEvent += OnPageOpened;
    }
    
    private void OnDestroy()
    {
        DeInitEvents();
    }

    #region Init

    private void InitEvents()
    {
        // The handlers below react to shared scriptable events and variables raised elsewhere.
        supportViewUnpublishedItems.OnValueChanged += SetUnpublishedButtonVisibility;
        fetchingProjectItemsStart += OnFetchingStart;
        fetchingProjectItemsSuccess += OnFetchingSuccess;
        fetchingProjectItemsFail += OnFetchingFail;
        currentFolder.OnValueChanged += OnCurrentFolderChanged;
        // These two use Connect with this component as the owner rather than += and are not
        // removed in DeInitEvents.
        fetchingItemFinishedEvent.Connect(this, OnFetchingItemFinished);
        openKnowledgeBaseItemEvent.Connect(this, OnOpenKnowledgeBaseItem);
    }

    private void DeInitEvents()
    {
        // Mirrors the += subscriptions in InitEvents so that changes after destruction don't reach
        // this component.
        supportViewUnpublishedItems.OnValueChanged -= SetUnpublishedButtonVisibility;
        fetchingProjectItemsStart -= OnFetchingStart;
        fetchingProjectItemsSuccess -= OnFetchingSuccess;
        fetchingProjectItemsFail -= OnFetchingFail;
        currentFolder.OnValueChanged -= OnCurrentFolderChanged;
    }

    private void InitButtons()
    {
        allButton.onValueChanged += OnAllButtonClicked;
        proceduresButton.onValueChanged += OnProceduresButtonClicked;
        digitalTwinsButton.onValueChanged += OnDigitalTwinsButtonClicked;
        mediaButton.onValueChanged += OnMediaButtonClicked;
        // The toggle state is written straight into the shared variable, which other components
        // read to filter unpublished data.
        viewUnpublishedButton.onValueChanged += (v) => viewUnpublishedData.Value = v;
        // The button click goes straight to the parent folder event.
        goBackButton.clicked += goToParentFolderEvent.Invoke;

        // These two calls sync the UI with the state at startup: the go-back button with the
        // stored folder, and the list with the all filter if that toggle starts on.
        OnCurrentFolderChanged(currentFolder.Value);
        OnAllButtonClicked(allButton.isOn);
    }
    
    #endregion Init

    #region Scriptable Events

    private void OnPageOpened()
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = activeProject.Value.ProjectName,
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowBack = true,
            OnReturnClicked = () => PagesService.GoBack()
        });
    }
    
    private void OnCurrentFolderChanged(Folder folder)
    {
        // A null folder means the project root, where there is nothing to go back to.
        goBackButton.gameObject.SetActive(folder != null);
        
        // For a folder named "Manuals" the label reads "Manuals | Go Back"; a null or unnamed
        // folder gives just "Go Back".
        goBackButton.textRef.text = folder != null && !string.IsNullOrEmpty(folder.FolderName) ? folder.FolderName + " | Go Back" : "Go Back";
    }
    
    #endregion Scriptable Events
    
    #region Buttons Events
    
    private void SetUnpublishedButtonVisibility(bool state)
    {
        viewUnpublishedButton.gameObject.SetActive(state);
    }
    
    /// <summary>
    /// Each filter handler acts only when its toggle turns on; a false value, such as when a toggle
    /// turns off, raises nothing.
    /// </summary>
    private void OnAllButtonClicked(bool on)
    {
        if(on) showAllKnowledgeBaseItemsEvent.Invoke();
    }
    
    private void OnProceduresButtonClicked(bool on)
    {
        if(on) filterKnowledgeBaseByProceduresEvent.Invoke();
    }
    
    private void OnDigitalTwinsButtonClicked(bool on)
    {
        if(on) filterKnowledgeBaseByDigitalTwinsEvent.Invoke();
    }
    
    private void OnMediaButtonClicked(bool on)
    {
        if(on) filterKnowledgeBaseByMediaEvent.Invoke();
    }
    
    #endregion Buttons Events
    
    #region ScriptableEvents
    
    /// <summary>
    /// Start shows the overlay, and either success or failure hides it again.
    /// </summary>
    private void OnFetchingStart()
    {
        LoadingDataUI.SetActive(true);
    }
    
    private void OnFetchingSuccess()
    {
        LoadingDataUI.SetActive(false);
    }
    
    private void OnFetchingFail()
    {
        LoadingDataUI.SetActive(false);
    }
    
    /// <summary>
    /// Opening an item shows the overlay until the fetch-item-finished event hides it; the
    /// procedure itself is not used here.
    /// </summary>
    private void OnOpenKnowledgeBaseItem(Procedure p)
    {
        LoadingDataUI.SetActive(true);
    }
    
    private void OnFetchingItemFinished()
    {
        LoadingDataUI.SetActive(false);
    }
    
    #endregion ScriptableEvents
}
