/*
 * Draws a chat knowledge-base panel from ChatKnowledgeBaseData. Draw shows or hides the panel
 * through a CanvasGroup, then fills the nested ChatProjectList with one of three things: project
 * buttons, one project's folders and items, or the favorites list. A favorites toggle and one
 * cloned toggle per project share a ToggleGroup. Their selection events, and item sends from the
 * list, are passed on through the viewer's events object. While the panel is visible, a mouse
 * click outside its rectangle raises OnClickOutsideOfPanel, and so does the close button. Every
 * Draw turns search input back on one frame later.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;
using InnovationJam.UI.ScriptableData;
using static SELVEVIK.Tools.Functions;

public class ChatKnowledgeBaseViewer : Viewer<ChatKnowledgeBaseData, ChatKnowledgeBaseEvents>
{
    /// <summary>
    /// Shown as the favorites entry, and also used as the template that PopulateProjectButtons
    /// clones once per project.
    /// </summary>
    [SerializeField] private Viewer<ChatProjectButtonData, ChatProjectButtonEvents> favoritesButton;
    [SerializeField] private RectTransform projectListContainer;
    [SerializeField] private GameObject favoritesSidePanel;

    [SerializeField] private ChatProjectList projectList;
    [SerializeField] private FrontlineImage panelBackgroundImage;
    [SerializeField] private FrontlineButton closeButton;
    
    
    /// <summary>
    /// Created or fetched in ValidateToggleGroupAndCanvasGroup. The favorites toggle and every
    /// project button are given this group, so they act as one radio set.
    /// </summary>
    private ToggleGroup toggleGroup;
    /// <summary>
    /// Visibility is set only through this group's alpha, interactable and blocksRaycasts. The
    /// GameObject is never deactivated here, so Update keeps running while the panel is hidden.
    /// </summary>
    private CanvasGroup canvasGroup;

    private RectTransform myRectTransform;


    private void Start()
    {
        // This must run before InitFavoritesToggle, which reads toggleGroup into the favorites
        // button data.
        ValidateToggleGroupAndCanvasGroup();
        InitFavoritesToggle();
        myRectTransform = GetComponent<RectTransform>();
        closeButton.clicked += () => events.OnClickOutsideOfPanel?.Invoke();
        SetMobileView();
    }
    
    /// <summary>
    /// The open/closed state is applied first on every call, then an optional search cancel, then
    /// at most one content mode.
    /// </summary>
    public override void Draw(ChatKnowledgeBaseData data)
    {
        if (data.IsPanelOpen)
        {
            OpenPanel();
        }
        else
        {
            ClosePanel();
        }

        if (data.CancelSearch)
        {
            projectList.CancelSearch();
        }

        // Only one content mode is drawn per call, chosen in this order: project buttons, then one
        // project's contents, then favorites.
        if (data.DrawProjects)
        {
            PopulateProjectButtons(data.Projects);
        }
        else if(data.DrawProjectData)
        {
            projectList.SetProjectList(data.ProjectName, data.Folders, data.Items, data.KeepScrollbarValue);
        }
        else if (data.DrawFavorites)
        {
            projectList.SetFavoritesList(data.Favorites);
        }

        // This runs whichever branch was taken, so a CancelSearch above keeps the input disabled
        // only until the next frame.
        Functions.Instance.CallInXFrames(projectList.AllowSearch, 1);
    }

    protected override void InitEvents()
    {
        projectList.OnSendData += (data) => events.OnSendData?.Invoke(data);

        favoritesButton.GetEvents().OnProjectSelected += () => events.OnFavoritesClicked?.Invoke();
    }

    /// <summary>
    /// Called from Start and again from OpenPanel and ClosePanel, because Draw may arrive before
    /// Start. The null checks stop repeated calls from replacing existing components.
    /// </summary>
    private void ValidateToggleGroupAndCanvasGroup()
    {
        if (toggleGroup == null)
        {
            toggleGroup = gameObject.GetOrAddComponent<ToggleGroup>();
            toggleGroup.allowSwitchOff = false;
        }

        if (canvasGroup == null)
        {
            canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
        }
    }

    private void InitFavoritesToggle()
    {
        ChatProjectButtonData favoritesButtonData = new ChatProjectButtonData
        {
            Group = toggleGroup,
            IsSelected = true,
            Name = "My Favorites",
            SelectedIcon = AppIcons.Type.FavoriteSelected,
            UnselectedIcon = AppIcons.Type.FavoriteUnselected
        };
        
        favoritesButton.Draw(favoritesButtonData);
    }

    private void OpenPanel()
    {
        if (canvasGroup == null)
        {
            ValidateToggleGroupAndCanvasGroup();
        }
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    private void ClosePanel()
    {
        if (canvasGroup == null)
        {
            ValidateToggleGroupAndCanvasGroup();
        }

        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    /// <summary>
    /// allowSwitchOff is turned on so each new button can join the group unselected. It is then
    /// turned off again and the favorites toggle is redrawn as selected, so favorites ends up as
    /// the active entry.
    /// </summary>
    private void PopulateProjectButtons(List<Project> projects)
    {
        toggleGroup.allowSwitchOff = true;
        foreach (var project in projects)
        {
            var button = Instantiate(favoritesButton, projectListContainer);
            var data = new ChatProjectButtonData
            {
                IsSelected = false,
                Name = project.ProjectName,
                Group = toggleGroup,
                SelectedIcon = AppIcons.Type.Project,
                UnselectedIcon = AppIcons.Type.Project
            };
            // The lambda captures this iteration's project, so each button reports its own
            // project.
            button.GetEvents().OnProjectSelected += () => events.OnProjectClicked?.Invoke(project);
            button.Draw(data);
        }
        toggleGroup.allowSwitchOff = false;
        InitFavoritesToggle();
    }

    private void Update()
    {
        // A hidden panel ignores clicks, because alpha is only ever set to 0 or 1.
        if (canvasGroup.alpha == 0) return;

        if (!Input.GetMouseButtonDown(0)) return;

        // The position is tested without a camera. A click inside the panel's own rectangle is not
        // treated as outside.
        if (RectTransformUtility.RectangleContainsScreenPoint(myRectTransform, Input.mousePosition)) return;
        events.OnClickOutsideOfPanel?.Invoke();
    }

    private void SetMobileView()
    {
        if (favoritesSidePanel.TryGetComponent(out LayoutElement layoutElement))
        {
            if (ApplicationConfig.IsMobile())
            {
                layoutElement.minWidth = 150;
            }
        }
        SELVEVIK.Tools.Functions.SetMobileFullscreen(gameObject.transform, panelBackgroundImage);
    }
}
