/*
 * Renders the mobile knowledge base page either as a flat list of projects or as a folder view
 * split into two lists: folders plus non-Fusion procedures, and Fusion procedures (digital twins).
 * Draw picks the mode: a non-null Projects list resets the page to the project view, otherwise
 * folders and procedures are drawn. Each list reuses the existing children of its content
 * RectTransform in order through GetOrAddItem, asks ViewersManager for more when they run out, and
 * then hides leftover children. Pulling either scroll list down past pullThreshold raises the
 * refresh scriptable event, spins both refresh icons and blocks further refreshes until the
 * cooldown ends. Clicks and context menus from item viewers and buttons are forwarded through the
 * events object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Variables;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using Frontline.ScriptableData.Events;

public class MobileKnowledgeBasePageViewer : Viewer<KnowledgeBasePageData, KnowledgeBaseItemEvents>
{
    #region Fields
    [Header("UI")]
    [SerializeField] private FrontlineInputField search;
    [SerializeField] private FrontlineIcon searchMagnifyingGlass;
    [SerializeField] private FrontlineButton clearSearchButton;
    [SerializeField] private GameObject searchHolder;
    [SerializeField] private GameObject previousFolderButtonHolder;
    [SerializeField] private FrontlineButton previousFolderButton;
    [SerializeField] private FrontlineButton returnToProjectsButton;
    [SerializeField] private GameObject togglesHolder;
    [SerializeField] private FrontlineButton itemsAndFoldersToggle;
    [SerializeField] private FrontlineButton digitalTwinsToggle;
    [SerializeField] private GameObject itemsAndFoldersContentHolder;
    [SerializeField] private RectTransform itemsAndFoldersContent;
    [SerializeField] private GameObject digitalTwinsContentHolder;
    [SerializeField] private RectTransform digitalTwinsContent;

    [SerializeField] private FrontlineText folderName;
    [SerializeField] private ScrollRect itemsScrollRect;
    [SerializeField] private ScrollRect digitalTwinsScrollRect;
    [SerializeField] private FrontlineIcon itemsRefreshIcon;
    [SerializeField] private FrontlineIcon digitalTwinsRefreshIcon;
    [SerializeField] private GameObject itemsRefreshHolder;
    [SerializeField] private GameObject digitalTwinRefreshHolder;

    [Header("Scriptable")]
    [SerializeField] private ScriptableEventInvoker onRefreshKnowledgeBaseEvent;

    [Header("Data")]
    private float pullThreshold = -100f;
    /// <summary>
    /// Cooldown length in seconds between two refreshes.
    /// </summary>
    private float refreshCooldown = 5f;
    /// <summary>
    /// Cleared by RefreshCooldown and set again when the wait ends or in OnDisable.
    /// </summary>
    private bool canRefresh = true;
    /// <summary>
    /// False after drawing the project view and true after drawing a folder view.
    /// </summary>
    private bool hasPreviousFolder;
    #endregion

    #region Unity Methods
    private void Start()
    {
        // Stays hidden until Draw shows a folder view.
        previousFolderButtonHolder.SetActive(false);
        itemsScrollRect.onValueChanged.AddListener(OnItemsScrollValueChanged);
        digitalTwinsScrollRect.onValueChanged.AddListener(OnDigitalTwinsScrollValueChanged);

		#region Init Toggles Events

		// Each toggle only reacts to being switched on, so one user switch is handled once even if
		// the other toggle reports switching off.
		digitalTwinsToggle.onValueChanged += (value) => {
            if (value) {
                digitalTwinsContentHolder.SetActive(true);
                itemsAndFoldersContentHolder.SetActive(false);
                SetPreviousButtonsState(true);
            }
        };

        itemsAndFoldersToggle.onValueChanged += (value) => {
            if (value) {
                digitalTwinsContentHolder.SetActive(false);
                itemsAndFoldersContentHolder.SetActive(true);
                SetPreviousButtonsState(false);
            }
        };

        #endregion

        #region Init Search Events

        // The search box stays hidden until Draw receives ShowSearch set to true.
        searchHolder.gameObject.SetActive(false);
        // An empty box shows the magnifying glass and a non-empty one shows the clear button
        // instead.
        search.onValueChanged += (value) =>
		{
			var isEmpty = String.IsNullOrEmpty(value);
			searchMagnifyingGlass.gameObject.SetActive(isEmpty);
			clearSearchButton.gameObject.SetActive(!isEmpty);
		};

        clearSearchButton.clicked += () => search.text = "";
        clearSearchButton.gameObject.SetActive(false);

		#endregion
	}

    private void OnDisable()
    {
        canRefresh = true;
    }
    #endregion

    #region Methods

    #region Refresh

    /// <summary>
    /// Both scroll handlers ignore the normalized value and read the content position. For example,
    /// a content y of -120 with canRefresh true triggers a refresh, and later callbacks from the
    /// same drag are ignored while the cooldown runs.
    /// </summary>
    private void OnItemsScrollValueChanged(Vector2 value)
    {
        if (itemsScrollRect.content.anchoredPosition.y < pullThreshold && canRefresh) {
            TriggerRefresh();
        }
    }

    private void OnDigitalTwinsScrollValueChanged(Vector2 value)
    {
        if (digitalTwinsScrollRect.content.anchoredPosition.y < pullThreshold && canRefresh) {
            TriggerRefresh();
        }
    }

    /// <summary>
    /// StartCoroutine runs RefreshCooldown up to its first yield at once, so canRefresh is already
    /// false before the next scroll callback arrives.
    /// </summary>
    private void TriggerRefresh()
    {
        onRefreshKnowledgeBaseEvent.Invoke();
        StartCoroutine(RefreshCooldown());
        // Stops any spin still running, so a new refresh starts a full turn from zero instead of
        // stacking tweens.
        itemsRefreshIcon.transform.DOKill();
        digitalTwinsRefreshIcon.transform.DOKill();
        // FastBeyond360 is needed because -360 and 0 are the same angle, so a shortest-path
        // rotation would not move at all. The icon makes one linear full turn in 0.3 seconds.
        itemsRefreshIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.3f, RotateMode.FastBeyond360).From(Vector3.zero, true).SetEase(Ease.Linear);
        digitalTwinsRefreshIcon.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.3f, RotateMode.FastBeyond360).From(Vector3.zero, true).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Blocks refresh for refreshCooldown seconds; if the object is disabled mid-wait the coroutine
    /// stops, and OnDisable allows refresh again.
    /// </summary>
    private IEnumerator RefreshCooldown()
    {
        canRefresh = false;
        yield return new WaitForSeconds(refreshCooldown);
        canRefresh = true;
    }

    /// <summary>
    /// Exactly one of the two buttons is visible. The digital twins list shows return-to-projects
    /// and the items list shows previous-folder.
    /// </summary>
    private void SetPreviousButtonsState(bool isDigitalTwinsList)
    {
        previousFolderButton.gameObject.SetActive(!isDigitalTwinsList);
        returnToProjectsButton.gameObject.SetActive(isDigitalTwinsList);
    }

    #endregion

    #region Draw

    public override void Draw(KnowledgeBasePageData data)
	{
		// ShowSearch is nullable. Null leaves the search box as it is, and false hides it.
		if(data.ShowSearch != null)
        {
            if (data.ShowSearch.Value)
            {
                searchHolder.SetActive(true);
                // Restores the stored search text with the setter that does not notify, so the
                // page's own text change is not raised as a new search.
                search.SetTextWithoutNotify(data.CurrentSearch);
            }
            else
            {
                searchHolder.SetActive(false);
            }
        }

        // Project view: the toggles are reset without raising their handlers so the items list is
        // selected, and the toggles, folder name and search box are hidden. It then returns before
        // any folder logic runs.
        if (data.Projects != null)
        {
            hasPreviousFolder = false;
            previousFolderButtonHolder.SetActive(false);

            PopulateProjects(data);

            digitalTwinsToggle.SetIsOnWithoutNotify(false);
            itemsAndFoldersToggle.SetIsOnWithoutNotify(true);
            togglesHolder.gameObject.SetActive(false);
            digitalTwinsContentHolder.SetActive(false);
            itemsAndFoldersContentHolder.SetActive(true);
            folderName.gameObject.SetActive(false);

            // Layout is rebuilt now because children were activated, deactivated or added during
            // this frame.
            Functions.ForceRebuild(itemsAndFoldersContent);
            Functions.ForceRebuild(digitalTwinsContent);
            searchHolder.gameObject.SetActive(false);
            return;
        } 

        // Folder view.
        hasPreviousFolder = true;
        // Back navigation is hidden while a search term is entered.
        previousFolderButtonHolder.SetActive(search.text.Length == 0);
        previousFolderButton.textRef.text = data.PreviousFolderName;

        PopulateFoldersAndProcedures(data);


        // Reads the panel that SetPanelsVisibility left active inside
        // PopulateFoldersAndProcedures, so this line must run after population.
        SetPreviousButtonsState(!itemsAndFoldersContentHolder.gameObject.activeSelf);

        if (String.IsNullOrEmpty(data.CurrentFolderName))
            folderName.gameObject.SetActive(false);
        else
        {
            folderName.gameObject.SetActive(true);
            folderName.text = data.CurrentFolderName;
        }

        Functions.ForceRebuild(itemsAndFoldersContent);
        Functions.ForceRebuild(digitalTwinsContent);
    }

    private void PopulateFoldersAndProcedures(KnowledgeBasePageData data)
    {
        // The child count is taken before any viewers are added. HideExtraObjects therefore only
        // touches children that existed before this draw, and newly created viewers lie beyond
        // this count.
        var contentCount = itemsAndFoldersContent.childCount;
        var folderIndex = 0;

        SetPanelsVisibility(data);

        // Folders fill the items list first, and folderIndex is then passed by ref so that
        // non-Fusion procedures continue after them. With 3 existing children, 2 folders and 2
        // non-Fusion procedures: the folders use children 0 and 1, the first procedure uses child
        // 2, the second gets a new viewer, and the index ends at 3, so nothing is hidden.
        folderIndex = PopulateFolders(data, folderIndex, contentCount);

        PopulateProcedures(data, contentCount, out var digitalTwinsContentCount, out var currentDigitalTwinIndex, ref folderIndex);

        HideExtraObjects(itemsAndFoldersContent, folderIndex, contentCount);
        HideExtraObjects(digitalTwinsContent, currentDigitalTwinIndex, digitalTwinsContentCount);
    }

    private void SetPanelsVisibility(KnowledgeBasePageData data)
    {
        // Read before the holders are changed below, so the panel the user was on is kept when
        // both lists have content.
        var isDigitalTwinsList = digitalTwinsContentHolder.gameObject.activeSelf;

        // Folders count toward both lists, so a non-empty folder list makes both flags true.
        var hasItemsAndFolders = data.Folders.Count > 0 ||
                                 data.Procedures.Any(procedure => procedure.ProcedureType != ProcedureTypeEnum.Fusion);

        var hasDigitalTwins =  data.Folders.Count > 0  || 
                               data.Procedures.Any(procedure => procedure.ProcedureType == ProcedureTypeEnum.Fusion);

        // The digital twins list is shown when it has content and either it was already open or
        // the items list is empty. For example, a folder holding only Fusion procedures switches
        // to digital twins even if the items list was open.
        var showDigitalTwins = hasDigitalTwins && (isDigitalTwinsList || !hasItemsAndFolders);

        itemsAndFoldersContentHolder.gameObject.SetActive(!showDigitalTwins);

        digitalTwinsToggle.gameObject.SetActive(hasItemsAndFolders);
        itemsAndFoldersToggle.gameObject.SetActive(hasItemsAndFolders);
        // The toggle row appears only when both lists have something to show.
        togglesHolder.SetActive(hasItemsAndFolders && hasDigitalTwins);

        digitalTwinsContentHolder.gameObject.SetActive(showDigitalTwins);
    }

    private bool PopulateProcedures(KnowledgeBasePageData data, int contentCount, out int digitalTwinsContentCount, out int currentDigitalTwinIndex, ref int currentIndex)
    {
        GameObject gameObject = null;
        bool isDigitalTwinsList = false;
        // The digital twins list keeps its own child count and its own index, starting at 0.
        digitalTwinsContentCount = digitalTwinsContent.childCount;
        currentDigitalTwinIndex = 0;
        
        foreach (var procedure in data.Procedures)
        {
            // Becomes true if any procedure is Fusion, and that value is returned.
            if (procedure.ProcedureType == ProcedureTypeEnum.Fusion)
                isDigitalTwinsList = true;

            var itemViewer = procedure.ProcedureType == ProcedureTypeEnum.Fusion ? GetOrAddItem(digitalTwinsContent, ref currentDigitalTwinIndex, digitalTwinsContentCount) : GetOrAddItem(itemsAndFoldersContent, ref currentIndex, contentCount);
            var itemData = new KnowledgeBaseItemData()
            {
                Folder = null,
                Procedure = procedure,
                ItemTypeIcon = GetTypeIcon(procedure.ProcedureType)
            };

            itemViewer.Draw(itemData);

            // If several procedures match SelectedItem, the last one drawn is the one selected.
            if (procedure.ProcedureIdentifier == data.SelectedItem)
                gameObject = itemViewer.gameObject;
            
            var itemEvents = itemViewer.GetEvents();
            // Handlers are assigned with = rather than +=, so a reused viewer replaces the
            // handlers from its previous draw. events is read when the handler runs, not when it
            // is assigned.
            itemEvents.OnItemChosen = (identifier, isFolder, isProject) => events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            itemEvents.OnContextMenu = (identifier) => events?.OnContextMenu?.Invoke(identifier);
        }

        if (gameObject != null)
            EventSystem.current.SetSelectedGameObject(gameObject);

        return isDigitalTwinsList;
    }

    /// <summary>
    /// Returns the index just past the last child used, so procedures continue from there.
    /// </summary>
    private int PopulateFolders(KnowledgeBasePageData data, int currentIndex, int contentCount)
    {
        foreach (var folder in data.Folders)
        {
            var itemViewer = GetOrAddItem(itemsAndFoldersContent, ref currentIndex, contentCount);
            var itemData = new KnowledgeBaseItemData()
            {
                Folder = folder,
                Procedure = null,
                ItemTypeIcon = AppIcons.Type.Folder,
                IsFavorite = false,
            };

            itemViewer.Draw(itemData);

            var itemEvents = itemViewer.GetEvents();
            itemEvents.OnItemChosen = (identifier, isFolder, isProject) => events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            itemEvents.OnContextMenu = (identifier) => events?.OnContextMenu?.Invoke(identifier);
        }

        return currentIndex;
    }

    /// <summary>
    /// Projects always go into the items list, which starts from its first child.
    /// </summary>
    private void PopulateProjects(KnowledgeBasePageData data)
    { 
        var contentCount = itemsAndFoldersContent.childCount;
        var index = 0;
        
        foreach (var project in data.Projects)
        {
            var itemViewer = GetOrAddItem(itemsAndFoldersContent, ref index, contentCount);
            var itemData = new KnowledgeBaseItemData()
            {
                Project = project,
                Folder = null,
                Procedure = null,
                ItemTypeIcon = AppIcons.Type.WORKORDER_FILLED,
                IsFavorite = false,
            };

            HideExtraObjects(itemsAndFoldersContent, index, contentCount);

            itemViewer.Draw(itemData);

            var itemEvents = itemViewer.GetEvents();
            // Assigned as for folders and procedures, so a reused viewer drops the handlers of its
            // previous draw and a choice is reported once.
            itemEvents.OnItemChosen = (identifier, isFolder, isProject) => events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            itemEvents.OnContextMenu = (identifier) => events?.OnContextMenu?.Invoke(identifier);
        }
    }

    /// <summary>
    /// Scans the children from startIndex up to count and skips those without an item viewer, such
    /// as the refresh holders. It activates the first one it finds and moves the index past it. For
    /// example, with children [refresh holder, item] and startIndex 0, it skips child 0, returns
    /// the item and leaves startIndex at 2. When no reusable child is found, ViewersManager
    /// supplies a viewer under the layout and the index is not advanced.
    /// </summary>
    private MobileKnowledgeBaseItemViewer GetOrAddItem(Transform layout, ref int startIndex, int count)
    {
        MobileKnowledgeBaseItemViewer itemViewer = null;

        while (startIndex < count)
        {
            var child = layout.GetChild(startIndex);
            itemViewer = child.GetComponent<MobileKnowledgeBaseItemViewer>();

            if (itemViewer != null)
            {
                child.gameObject.SetActive(true);
                startIndex++;
                break;
            }

            startIndex++;
        }

        if (itemViewer == null)
            itemViewer = ViewersManager.GetViewer<MobileKnowledgeBaseItemViewer>(layout);

        return itemViewer;
    }

    /// <summary>
    /// Deactivates the children in [startIndex, count), except the two refresh holders, so the
    /// pull-to-refresh indicators stay visible.
    /// </summary>
    private void HideExtraObjects(Transform layout, int startIndex, int count)
    {
        var childrenCount = count;
        for (int i = startIndex; i < childrenCount; i++)
        {
            var gameObject = layout.GetChild(i).gameObject;

            if (gameObject == itemsRefreshHolder || gameObject == digitalTwinRefreshHolder)
                continue;

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Procedure types not listed here get the None icon.
    /// </summary>
    private AppIcons.Type GetTypeIcon(ProcedureTypeEnum type)
    {
        return type switch
        {
            ProcedureTypeEnum.Fusion => AppIcons.Type.DigitalTwin,
            ProcedureTypeEnum.Vision => AppIcons.Type.DESKTOP_CASE,
            ProcedureTypeEnum.Supervisor => AppIcons.Type.SORT_VALUES_NEWST_OLDEST,
            ProcedureTypeEnum.Video => AppIcons.Type.Play,
            ProcedureTypeEnum.KnowledgeBaseArticle => AppIcons.Type.READ_TUTORIAL,
            ProcedureTypeEnum.DigitalTwinV2 => AppIcons.Type.SWITCH_CAMERA_LATEST,
            _ => AppIcons.Type.None,
        };
    }
    #endregion

    #region Events
    protected override void InitEvents()
	{
		previousFolderButton.clicked += () => events.OnPreviousFolderClicked?.Invoke();
        returnToProjectsButton.clicked += () => events.OnReturnToProjectsClicked?.Invoke();
		// Added alongside Start's handler on the same search event, so one keystroke both updates
		// the icons and raises OnSearch.
		search.onValueChanged += (value) => events.OnSearch?.Invoke(value);
    }
	#endregion

	#endregion
}
