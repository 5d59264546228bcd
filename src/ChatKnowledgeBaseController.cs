/*
 * Drives a knowledge-base panel for chat: it fills one ChatKnowledgeBaseData object with
 * favorites, the project list or a single project's folders and procedures, and passes it to the
 * viewer to draw. Start creates the viewer and wires its events before InitController loads any
 * data, so viewer and viewerData exist before the first data draw. Each draw sets one Draw flag,
 * calls viewer.Draw and then clears the flag, so the next draw repaints only what it asks for.
 * Opening a project shows a cached local copy first, then waits up to 60 seconds for server
 * folders and procedures, draws them and saves them back to local files. Guest users get the panel
 * closed and nothing loaded.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;
using Frontline.Utils.KnowledgeBase;
using SELVEVIK.NetworkManager;
using Frontline.ScriptableData.Events;
using SELVEVIK.Static;

public class ChatKnowledgeBaseController : FrontlineUIController
{
    [SerializeField]
    private ScriptableEventInvoker<bool> setChatKnowledgeBaseLoadingStateEvent;


    private Viewer<ChatKnowledgeBaseData, ChatKnowledgeBaseEvents> viewer;
    private ChatKnowledgeBaseData viewerData;
    /// <summary>
    /// Handle of the running project load; PopulateFavorites, OpenProject and ClosePanel stop it so
    /// a late server reply cannot draw over another view.
    /// </summary>
    private Coroutine openProjectCoroutine = null;

    private bool isViewFavorites = true;

    public event Action<ChatProjectItemData> OnSendData;
    public event Action<bool> OnVisibilityChanged;

    /// <summary>
    /// Unity runs this Start as a coroutine: InitViewer runs at once and InitController continues
    /// from the same call.
    /// </summary>
    private IEnumerator Start()
    {
        InitViewer();
        yield return InitController();
    }

    private IEnumerator InitController()
    {
        if (ApplicationConfig.IsLoggedAsGuest)
        {
            ClosePanel();
            yield break;
        }

        // Favorites and projects start loading one frame after the viewer's first, empty draw.
        yield return null;

        PopulateFavorites();

        // Favorites and projects load independently; a failed project request only shows a toast
        // and leaves the project list undrawn.
        ProjectNetworkManager.GetAllProjects().Then(DrawProjectsList).Fail(() =>
        {
            MaterialUI.ToastManager.Show("Failed to load projects");
        });
    }

    private void DrawProjectsList(List<Project> allProjects)
    {
        viewerData.Projects = allProjects;
        viewerData.DrawProjects = true;
        viewerData.DrawProjectData = false;
        viewer.Draw(viewerData);
        // Resetting the flag straight after the draw keeps later draws from repainting the project
        // list.
        viewerData.DrawProjects = false;
    }

    private void InitViewer()
    {
        viewer = GetViewer<ChatKnowledgeBaseViewer>();

        // The viewer's first Draw gets an empty, closed state with every list null.
        viewerData = new ChatKnowledgeBaseData
        {
            Folders = null,
            Projects = null,
            Favorites = null,
            Items = null,
            DrawProjectData = false,
            DrawProjects = false,
            IsPanelOpen = false
        };
        viewer.Draw(viewerData);
        InitViewerEvents();
    }

    private void InitViewerEvents()
    {
        ChatKnowledgeBaseEvents events = viewer.GetEvents();
        events.OnFavoritesClicked += PopulateFavorites;
        events.OnProjectClicked += OpenProject;
        // Re-raises the viewer's send event through this controller's own OnSendData, so listeners
        // subscribe here rather than to the viewer.
        events.OnSendData += (ChatProjectItemData data) => OnSendData?.Invoke(data);

        events.OnClickOutsideOfPanel += ClosePanel;
    }

    private void PopulateFavorites()
    {
        // A stopped project load would never reach its own reset, so the loading indicator is
        // cleared here.
        if (openProjectCoroutine != null)
        {
            StopCoroutine(openProjectCoroutine);
            setChatKnowledgeBaseLoadingStateEvent.Invoke(false);
        }

        isViewFavorites = true;
        GetController<FavoritsAndRecentlyViewdController>().GetAllFavoritesItems(favorites =>
       {
           viewerData.Folders = null;
           viewerData.Items = null;
           // Only the values of the favorites collection are shown, in its enumeration order.
           viewerData.Favorites = favorites.Values.ToList();
           viewerData.DrawProjects = false;
           viewerData.DrawProjectData = false;
           viewerData.DrawFavorites = true;
           viewer.Draw(viewerData);
           viewerData.DrawFavorites = false;
       });

    }

    private void OpenProject(Project project)
    {
        isViewFavorites = false;

        // Only one project load runs at a time; opening a second project cancels the first.
        if (openProjectCoroutine != null)
            StopCoroutine(openProjectCoroutine);
        openProjectCoroutine = StartCoroutine(OpenProjectEnumerator(project));

    }

    private IEnumerator OpenProjectEnumerator(Project project)
    {
        setChatKnowledgeBaseLoadingStateEvent.Invoke(true);

        //if there is local database try draw from it until the actual database fetched
        TryLoadLocalFoldersAndItems(project);

        bool failed = false;
        List<Folder> folders = null;
        List<Procedure> items = null;
        // Timeout in seconds, counted down by frame time in the wait loop below.
        float timeoutTimer = 60;

        // Both requests run at the same time; either failure sets failed, which ends the wait loop
        // early.
        ProjectNetworkManager.GetAllFolders(project.ProjectIdentifier).Then(json => folders = JsonConvert.DeserializeObject<List<Folder>>(json))
            .Fail(() => { failed = true; });

        UserNetworkManager.GetAllProcedures(project.ProjectIdentifier, ApplicationConfig.ActiveDomain, false).
             Then(list => items = list).
             Fail(() =>
             {
                 failed = true;
             });

        // Example: if both replies come after 2 s the loop ends then; if only folders arrive, it
        // runs until the timer reaches 0 after about 60 s.
        while (!failed && (folders == null || items == null) && timeoutTimer > 0)
        {
            timeoutTimer -= Time.deltaTime;
            yield return null;
        }

        setChatKnowledgeBaseLoadingStateEvent.Invoke(false);

        // A timeout leaves a list null, which counts as failure so nothing is saved locally.
        failed |= folders == null || items == null;

        // An empty project with no folders and no procedures also shows the toast, but failed
        // stays false, so the empty lists are still saved below.
        if (failed || folders == null || items == null || (folders.Count == 0 && items.Count == 0))
        {
            MaterialUI.ToastManager.Show("Failed to load project");

            items = new List<Procedure>();
            folders = new List<Folder>();
        }

        // True keeps the scroll position from the earlier local-copy draw when server data
        // replaces it.
        DrawData(project.ProjectName, folders, items, true);
        // save it locally if successful fetch
        if (!failed)
        {
            SaveLocalFoldersAndItems(project, folders, items);
        }

    }

    /// <summary>
    /// Missing or unreadable files give empty lists; when both are empty nothing is drawn and the
    /// loading indicator stays on.
    /// </summary>
    private void TryLoadLocalFoldersAndItems(Project project)
    {

        //load folders
        string localFoldersPath = KnowledgebaseUtils.LocalFoldersPath(project.ProjectIdentifier);
        List<Folder> folders = new List<Folder>();
        if (UnifiedIO.File.Exists(localFoldersPath))
        {
            string foldersJson = UnifiedIO.File.ReadText(localFoldersPath);

            string s = UnifiedIO.File.ReadAllText(localFoldersPath);
            try
            {
                folders = JsonConvert.DeserializeObject<List<Folder>>(foldersJson);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to deserialize local folders json.\nError: {e}\nJson: {foldersJson}");
            }
        }

        //load items
        string localItemsPath = KnowledgebaseUtils.LocalItemsPath(project.ProjectIdentifier);
        List<Procedure> items = new List<Procedure>();
        if (UnifiedIO.File.Exists(localItemsPath))
        {
            string itemsJson = UnifiedIO.File.ReadText(localItemsPath);

            try
            {
                items = JsonConvert.DeserializeObject<List<Procedure>>(UnifiedIO.File.ReadText(localItemsPath));
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to deserialize local items json.\nError: {e}\nJson: {itemsJson}");
            }
        }
        if (items.Count == 0 && folders.Count == 0)
        {
            return;
        }

        // Local data hides the loading indicator early; the wait loop in OpenProjectEnumerator
        // still runs and turns it off again.
        setChatKnowledgeBaseLoadingStateEvent.Invoke(false);
        // CancelSearch is set only for this draw; DrawData resets it afterwards.
        viewerData.CancelSearch = true;
        DrawData(project.ProjectName, folders, items, false);
    }

    /// <summary>
    /// Flags set here and CancelSearch set by the caller last for this single Draw call and are
    /// cleared right after it.
    /// </summary>
    private void DrawData(string projectName, List<Folder> folders, List<Procedure> items, bool keepScrollPosition = false)
    {
        viewerData.Folders = folders;
        viewerData.Items = items;
        viewerData.ProjectName = projectName;
        viewerData.DrawProjectData = true;
        viewerData.KeepScrollbarValue = keepScrollPosition;
        viewer.Draw(viewerData);
        viewerData.DrawProjectData = false;
        viewerData.KeepScrollbarValue = false;
        viewerData.CancelSearch = false;
    }

    /// <summary>
    /// A folder serialize failure returns before items are written, while a folder write failure is
    /// only logged and items are still saved.
    /// </summary>
    private void SaveLocalFoldersAndItems(Project project, List<Folder> folders, List<Procedure> items)
    {

        //save folders
        string localFoldersPath = KnowledgebaseUtils.LocalFoldersPath(project.ProjectIdentifier);
        string serialized = "";
        try
        {
            serialized = JsonConvert.SerializeObject(folders);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to serialized items list.\nError: {e}");
            return;
        }
        try
        {
            UnifiedIO.File.WriteAllText(localFoldersPath, serialized);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to save local folders.\nError: {e}");
        }



        //save items
        string localItemsPath = KnowledgebaseUtils.LocalItemsPath(project.ProjectIdentifier);
        serialized = "";

        try
        {
            serialized = JsonConvert.SerializeObject(items);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to serialized items list.\nError: {e}");
            return;
        }

        try
        {
            UnifiedIO.File.WriteAllText(localItemsPath, serialized);
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to save local items.\nError: {e}");
        }
    }

    /// <summary>
    /// Also bound to clicks outside the panel; the project load is stopped so it cannot redraw a
    /// closed panel.
    /// </summary>
    public void ClosePanel()
    {
        if (openProjectCoroutine != null)
        {
            StopCoroutine(openProjectCoroutine);
            setChatKnowledgeBaseLoadingStateEvent.Invoke(false);
        }
        viewerData.IsPanelOpen = false;
        viewer.Draw(viewerData);

        OnVisibilityChanged?.Invoke(false);
    }

    /// <summary>
    /// Loads nothing; the panel shows whatever viewerData last held.
    /// </summary>
    public void OpenPanel()
    {
        viewerData.IsPanelOpen = true;
        viewer.Draw(viewerData);
        OnVisibilityChanged?.Invoke(true);
    }
}
