/*
 * Lays out the knowledge base page in one of two modes: when Projects is set it fills the content
 * grid with large project cards, otherwise it places folders and then procedures, sending Fusion
 * procedures to the digital twins layout and the rest to the grid. Cards are reused by child index
 * through GetOrAddItem, new ones are requested from ViewersManager once the existing children run
 * out, and HideExtraObjects deactivates any leftovers. Each card's OnItemChosen and OnContextMenu
 * are forwarded to this page's own events. The refresh button spins its icon and raises a
 * scriptable refresh event.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using Frontline.ScriptableData.Events;

[System.Serializable]
public class KnowledgeBasePageData
{
    public List<Project> Projects;
    public List<Folder> Folders;
    public List<Procedure> Procedures;
    public string SelectedItem;
    public string DigitalTwinTitle;
    public string AllItemsTitle;
    public string CurrentFolderName;
    public string PreviousFolderName;
    public bool? ShowSearch;
    /// <summary>
    /// Null counts as true in ShouldShowContent, so the side panels show unless this is explicitly
    /// false.
    /// </summary>
    public bool? ShowContent;
    public string CurrentSearch;
    /// <summary>
    /// Passed on to every procedure card, which polls it after a click to show its loading panel.
    /// </summary>
    public Func<KnowledgeBaseItemData, bool> IsLoading;
}
public class KnowledgeBasePageViewer : Viewer<KnowledgeBasePageData, KnowledgeBaseItemEvents>
{
    // kb page view
    [SerializeField] private GridLayoutGroup contentGrid;
    [SerializeField] private FrontlineText digitalTwinsTitle;
    [SerializeField] private FrontlineText allItemsTitle;
    
    // component view
    [SerializeField] private Transform digitalTwinsLayout;
    [SerializeField] private Transform digitalTwinsSidePanel;
    [SerializeField] private Transform knowledgeBaseContentSidePanel;
    [SerializeField] private RectTransform breadcrumbPanel;

    [SerializeField] private FrontlineButton refreshPageButton;

    /// <summary>
    /// Grid cell sizes: folder and procedure cards use 207 by 128, project cards 272 by 172.
    /// </summary>
    private const int ITEM_RECT_WIDTH = 207;
    private const int ITEM_RECT_HEIGHT = 128;
    private const int PROJECT_RECT_WIDTH = 272;
    private const int PROJECT_RECT_HEIGHT = 172;
    
    [SerializeField] private ScriptableEventInvoker onRefreshKnowledgeBaseEvent;
    /// <summary>
    /// A non-null Projects list, even an empty one, selects the projects view; an empty list simply
    /// hides every existing card.
    /// </summary>
    public override void Draw(KnowledgeBasePageData data)
    {
        if(data.Projects != null)
        {
            DrawProjectsView(data);
            return; 
        }

        DrawProceduresView(data);
    }

    /// <summary>
    /// Populates first, then hands the breadcrumb alignment and layout rebuilds to CallInXFrames
    /// with a count of 1 instead of running them immediately.
    /// </summary>
    private void DrawProceduresView(KnowledgeBasePageData data)
    {
        digitalTwinsTitle.gameObject.SetActive(true);
        allItemsTitle.gameObject.SetActive(true);
        
        digitalTwinsTitle.text = data.DigitalTwinTitle;
        allItemsTitle.text = data.AllItemsTitle;

        contentGrid.cellSize = new Vector2(ITEM_RECT_WIDTH, ITEM_RECT_HEIGHT);

        PopulateFoldersAndProcedures(data);

        Functions.Instance.CallInXFrames(() =>
        {
            // The breadcrumb panel takes the x of allItemsTitle when content is shown, otherwise
            // that of digitalTwinsTitle.
            AlignBreadcrumbsPanel(ShouldShowContent(data) ?  allItemsTitle.GetComponent<RectTransform>() : digitalTwinsTitle.GetComponent<RectTransform>());
            contentGrid.GetComponent<RectTransform>().ForceRebuild();
            (digitalTwinsLayout as RectTransform).ForceRebuild();
            
        }, 1);
    }

    /// <summary>
    /// Moves the panel along x only, to the given element's world x, keeping y and z, then rebuilds
    /// the parent layout immediately so its siblings reposition in the same frame.
    /// </summary>
    private void AlignBreadcrumbsPanel(RectTransform secondElement)
    {
        var position = breadcrumbPanel.position;
        breadcrumbPanel.position = new Vector3(secondElement.position.x, position.y, position.z);
        LayoutRebuilder.ForceRebuildLayoutImmediate(breadcrumbPanel.parent as RectTransform);
    }

    /// <summary>
    /// Unlike the procedures view, the rebuilds here run straight away, and both titles and the
    /// digital twins panel are hidden.
    /// </summary>
    private void DrawProjectsView(KnowledgeBasePageData data)
    {
        digitalTwinsSidePanel.gameObject.SetActive(false);
        contentGrid.cellSize = new Vector2(PROJECT_RECT_WIDTH, PROJECT_RECT_HEIGHT);
        
        PopulateProjects(data);

        contentGrid.GetComponent<RectTransform>().ForceRebuild();
        (digitalTwinsLayout as RectTransform).ForceRebuild();
        contentGrid.gameObject.SetActive(true);
        digitalTwinsTitle.gameObject.SetActive(false);
        allItemsTitle.gameObject.SetActive(false);
        knowledgeBaseContentSidePanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// The button stays disabled until the full -360 degree spin completes after 0.3 s, so clicks
    /// during the spin are ignored; the refresh event fires at once, not after the animation.
    /// FastBeyond360 makes DOTween turn the whole circle instead of treating -360 as no rotation.
    /// </summary>
    private void OnRefreshPageClicked()
    {
        refreshPageButton.interactable = false;
        refreshPageButton.iconRef.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.3f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad)
            .OnComplete(() => refreshPageButton.interactable = true);
        onRefreshKnowledgeBaseEvent.Invoke();
    }

    private void PopulateFoldersAndProcedures(KnowledgeBasePageData data)
    {
        // Child counts are taken before anything is added. Example: with 5 grid children, 2
        // folders and 1 regular procedure reuse children 0 to 2, currentIndex ends at 3, and
        // children 3 and 4 are hidden; with 8 grid items, children 0 to 4 are reused, 3 new
        // viewers are requested and nothing is hidden.
        int contentCount = contentGrid.transform.childCount;
        int currentIndex = 0;

        currentIndex = PopulateFolders(data, currentIndex, contentCount);

        // Procedures continue from the index after the last folder, so folders come first in the
        // grid.
        PopulateProcedures(data, contentCount, out int digitalTwinsContentCount, out int currentDigitalTwinIndex, ref currentIndex);

        HideExtraObjects(contentGrid.transform, currentIndex, contentCount);
        HideExtraObjects(digitalTwinsLayout, currentDigitalTwinIndex, digitalTwinsContentCount);

        digitalTwinsSidePanel.gameObject.SetActive(ShouldShowContent(data));
        knowledgeBaseContentSidePanel.gameObject.SetActive(ShouldShowContent(data));
    }

    private bool ShouldShowContent(KnowledgeBasePageData data)
    {
        return data.ShowContent ?? true;
    }

    /// <summary>
    /// Returns true if any procedure is Fusion. Fusion procedures use the digital twins layout with
    /// its own index and count; the others share the grid index with the folders.
    /// </summary>
    private bool PopulateProcedures(KnowledgeBasePageData data, int contentCount, out int digitalTwinsContentCount, out int currentDigitalTwinIndex, ref int currentIndex)
    {
        GameObject objectToBeSelected = null;
        var doesThisFolderContainDT = false;
        digitalTwinsContentCount = digitalTwinsLayout.childCount;
        currentDigitalTwinIndex = 1; // leader is an extra child
        foreach (Procedure procedure in data.Procedures)
        {
            if(procedure.ProcedureType == ProcedureTypeEnum.Fusion) doesThisFolderContainDT = true;
            KnowledgeBaseItemViewer itemPrefab =
                procedure.ProcedureType == ProcedureTypeEnum.Fusion
                    ? GetOrAddItem(digitalTwinsLayout, ref currentDigitalTwinIndex, digitalTwinsContentCount)
                    : GetOrAddItem(contentGrid.transform, ref currentIndex, contentCount);
            

            // A null from GetOrAddItem skips that procedure and the loop goes on.
            if (itemPrefab == null) continue;
            
            var itemData = new KnowledgeBaseItemData()
            {
                Folder = null,
                Procedure = procedure,
                ItemTypeIcon = GetTypeIcon(procedure.ProcedureType),
                IsLoading = data.IsLoading
            };
            itemPrefab.Draw(itemData);

            // If several procedures share the selected identifier, the last one drawn is the one
            // selected after the loop.
            if (procedure.ProcedureIdentifier == data.SelectedItem)
            {
                objectToBeSelected = itemPrefab.gameObject;
            }
            
            KnowledgeBaseItemEvents viewerEvents = itemPrefab.GetEvents();
            // Forwarding goes through events?., so nothing is raised while this page has no events
            // object.
            viewerEvents.OnItemChosen = (identifier, isFolder, isProject) =>
            {
                events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            };
            
            viewerEvents.OnContextMenu = (identifier) =>
            {
                events?.OnContextMenu?.Invoke(identifier);
            };

        }
        
        if (objectToBeSelected != null)
        {
            EventSystem.current.SetSelectedGameObject(objectToBeSelected);
        }

        return doesThisFolderContainDT;
    }

    /// <summary>
    /// Fills grid slots starting at currentIndex and returns the next free index for
    /// PopulateProcedures. Folder cards get the Folder icon and are never marked as favorites.
    /// </summary>
    private int PopulateFolders(KnowledgeBasePageData data, int currentIndex, int contentCount)
    {
        foreach (Folder folder in data.Folders)
        {
            var itemPrefab = GetOrAddItem(contentGrid.transform, ref currentIndex, contentCount);

            var folderData = new KnowledgeBaseItemData()
            {
                Folder = folder,
                Procedure = null,
                ItemTypeIcon = AppIcons.Type.Folder,
                IsFavorite = false
            };
            itemPrefab.Draw(folderData);

            KnowledgeBaseItemEvents viewerEvents = itemPrefab.GetEvents();
            viewerEvents.OnItemChosen = (identifier, isFolder, isProject) =>
            {
                events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            };
            
            viewerEvents.OnContextMenu = (identifier) =>
            {
                events?.OnContextMenu?.Invoke(identifier);
            };
        }

        return currentIndex;
    }

    /// <summary>
    /// We use this when viewing projects
    /// </summary>
    private void PopulateProjects(KnowledgeBasePageData data)
    {
        int contentCount = contentGrid.transform.childCount;
        // Starts at 0 on every call, because the projects view uses the whole grid.
        int currentIndex = 0;

        foreach (Project project in data.Projects)
        {
            var itemPrefab = GetOrAddItem(contentGrid.transform, ref currentIndex, contentCount);
            
            var itemData = new KnowledgeBaseItemData()
            {
                Project = project,
                Folder = null,
                Procedure = null,
                ItemTypeIcon = AppIcons.Type.Project,
                IsFavorite = false
            };

            // Called each iteration with a growing index, so old children past the current item
            // are hidden; when Projects is empty the call after the loop hides them.
            HideExtraObjects(contentGrid.transform, currentIndex, contentCount);
            itemPrefab.Draw(itemData); 

            KnowledgeBaseItemEvents itemEvents = itemPrefab.GetEvents();
            // Assigned with = so a reused card never collects duplicate forwarding handlers
            // across redraws.
            itemEvents.OnItemChosen = (identifier, isFolder, isProject) =>
            {
                events?.OnItemChosen?.Invoke(identifier, isFolder, isProject);
            };
            
            itemEvents.OnContextMenu = (identifier) =>
            {
                events?.OnContextMenu?.Invoke(identifier);
            };
        }

        HideExtraObjects(contentGrid.transform, currentIndex, contentCount);
    }

    /// <summary>
    /// While startIndex &lt; count it reuses the child at startIndex, activates it and advances the
    /// index; past that it asks ViewersManager for a new viewer, passing layout, without advancing,
    /// so every later call also requests a new one. A reused child without a
    /// KnowledgeBaseItemViewer yields null.
    /// </summary>
    private KnowledgeBaseItemViewer GetOrAddItem(Transform layout, ref int startIndex, int count)
    {
        KnowledgeBaseItemViewer itemPrefab;
        if (startIndex < count)
        {
            itemPrefab = layout.GetChild(startIndex).GetComponent<KnowledgeBaseItemViewer>();
           
            itemPrefab?.gameObject.SetActive(true); 
            
            ++startIndex;
        }
        else
        {
            itemPrefab = ViewersManager.GetViewer<KnowledgeBaseItemViewer>(layout);
        }
        return itemPrefab;
    }

    /// <summary>
    /// Deactivates the children from startIndex up to count - 1, and does nothing when startIndex
    /// &gt;= count.
    /// </summary>
    private void HideExtraObjects(Transform layout, int startIndex, int count)
    {
        for (int i = startIndex; i < count; i++)
        {
            layout.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// REGULAR and Workflow both map to the Guide icon; any value not listed gives None.
    /// </summary>
    private AppIcons.Type GetTypeIcon(ProcedureTypeEnum type)
    {
        switch (type)
        {
            case ProcedureTypeEnum.Fusion:
            {
                return AppIcons.Type.DigitalTwin;
            }
            case ProcedureTypeEnum.REGULAR:
            {
                return AppIcons.Type.Guide;
            }
            case ProcedureTypeEnum.SOP:
            {
                return AppIcons.Type.SOP;
            }
            case ProcedureTypeEnum.Document:
            {
                return AppIcons.Type.Documentation;
            }
            case ProcedureTypeEnum.Workflow:
            {
                return AppIcons.Type.Guide;
            }
            default:
            {
                return AppIcons.Type.None;
            }
        }
    }

    protected override void InitEvents()
    {
        // Only the refresh button is wired here; the card events are set during population.
        refreshPageButton.clicked += OnRefreshPageClicked;
    }
}
