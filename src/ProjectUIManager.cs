/*
 * Runs the project list screen. It fetches all projects, builds or refreshes one ProjectUIListItem
 * row per project, filters the rows by name and shows the selected project's details.
 * GetAllAvailableProjects first fills the list from a per-domain, per-user JSON cache file. When
 * the server replies, it repopulates through the dispatcher, reapplies the search and rewrites the
 * cache. AllDomainProjects and ProjectListItems are also written by the list items and are cleared
 * together. LoadProject resets ApplicationConfig, makes the chosen project active, fills the
 * detail panel and can raise OnProjectLoaded.
 */
using SELVEVIK_Battlehub.Dispatcher;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Frontline.ScriptableData.Variables;
using Dispatcher = SELVEVIK_Battlehub.Dispatcher.Dispatcher;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using SELVEVIK.NetworkManager;

public class ProjectUIManager : MonoBehaviour
{
    public static ProjectUIManager Instance;
    public bool isMain;
    public bool RefreshOnStart;
    public GameObject ProjectDetails;

    public TextMeshProUGUI ProjectNameHolder;

    public TextMeshProUGUI ProjectName;
    public TextMeshProUGUI ProjectDescription;
    public Image ProjectCoverImage;
    public List<Project> AllDomainProjects;
    public InputField ProjectContactName;
    public InputField ProjectContactEmail;
    public InputField ProjectContactPhone;
    public GameObject ListObject;
    public GameObject SquareListObject;
    public ProjectUIListItem ListItem;
    public ProjectUIListItem SquareListItem;
    public List<GameObject> ProjectListItems;
    public InputField SearhText;

    public GameObject ProjectUiGameObject;

    public List<Project> LocalDomainProjects;

    public bool GotOwnerAndPublicProjects;
    public bool GotColaboratorsProjects;
    public List<Project> OwnerProjects;
    public List<Project> CollaborateProjects;
    public MainAppBar appBar;
    public GameObject LoadingDataUI;

    [SerializeField]
    ScriptableVariable<bool> isVoiceCommandsEnabled;

    public UnityEvent OnProjectLoaded;
    public void PanelOpened()
    {
        // LoadDefault runs one second later through Invoke.
        Invoke("LoadDefault", 1);
    }

    void LoadDefault()
    {
        // Auto-loads only when exactly one project is listed.
        if (AllDomainProjects.Count == 1)
        {
            LoadProject(AllDomainProjects[0], true);
        }
    }

    public void SetVoiceCommandsState(bool state)
    {
        isVoiceCommandsEnabled.Value = state;
    }

    public void UpdateVoiceCommands()
    {
    }

    public void OnVoiceSelectedProject(int id)
    {
        // id is an index into AllDomainProjects, which follows the order in which projects were
        // added.
        LoadProject(AllDomainProjects[id], true);
    }


    void Awake()
    {
        // Only an instance marked isMain can become Instance, and only when none is set yet.
        if (isMain)
            if (Instance == null)
                Instance = this;
    }

    void Start()
    {
        if (RefreshOnStart)
            RefreshProjectData();

        // Hands ClearList and RefreshProjectData to MemoryHelper's low-memory callback
        // registration.
        SingletonMonoBehavior<MemoryHelper>.Instance.RegisterLowMemCbs(ClearList, RefreshProjectData);
    }

    void Update()
    {
        // F5 reloads the list only while the project panel is active in the hierarchy.
        if (ProjectUiGameObject && ProjectUiGameObject.activeInHierarchy && Input.GetKeyUp(KeyCode.F5))
            RefreshProjectData();
    }

    public void RefreshProjectData()
    {
        ShowLoadingUI();
        ClearList();
            GetAllAvailableProjects();
    }

    public void ShowLoadingUI()
    {
        if (LoadingDataUI)
            LoadingDataUI.SetActive(true);
    }

    public void GetAllAvailableProjects()
    {
        // The cache file name joins the active domain, the user id and "Projects", so each user in
        // each domain gets a separate file.
        var localProjjectsList = ApplicationConfig.ActiveDomain + ApplicationConfig.ActiveUser.id + "Projects";
        ProjectNetworkManager.GetAllProjects().Then(delegate (List<Project> projects) {
            // List changes and the cache write are posted through Dispatcher.Current, while
            // HideLoadingUI below runs directly in the callback.
            Dispatcher.Current.BeginInvoke(() => {
        PopulateProjectList(projects);
        OnSearch();

                UnifiedIO.File.WriteText(localProjjectsList, JsonConvert.SerializeObject(projects));
            });
            HideLoadingUI();
        });

        // The cache is read right after the request starts, so cached rows can appear before the
        // server reply. That reply then updates them by identifier.
        if (UnifiedIO.File.Exists(localProjjectsList))
        {
            PopulateProjectList(JsonConvert.DeserializeObject<List<Project>>(UnifiedIO.File.ReadText(localProjjectsList)));
        }
    }
    public void HideLoadingUI()
    {
        if (LoadingDataUI)
            LoadingDataUI.SetActive(false);
    }

    void PopulateProjectList(List<Project> projects)
    {
        for (int i = 0; i < projects.Count; i++)
        {
            // A project with no owner, or an owner other than the active user, is marked
            // "Collaborator".
            if (projects[i].ProjectOwner != null && projects[i].ProjectOwner.id == ApplicationConfig.ActiveUser.id)
                projects[i].UserRole = "Owner";
            else
                projects[i].UserRole = "Collaborator";

            // Rows are matched on ProjectIdentifier. Matching rows get the new Project and are
            // re-initialised, and no new AllDomainProjects entry is added. When several rows
            // match, only the first is updated.
            List<GameObject> existingItems = ProjectListItems.FindAll(delegate (GameObject project) {
                return project.GetComponent<ProjectUIListItem>().ProjectRef.ProjectIdentifier == projects[i].ProjectIdentifier;
            });

            if (existingItems.Count == 0)
            {
                CreateListItem(projects[i], projects[i].UserRole);
            }
            else
            {
                existingItems[0].GetComponent<ProjectUIListItem>().ProjectRef = projects[i];
                existingItems[0].GetComponent<ProjectUIListItem>().Init(projects[i].UserRole);
            }
        }
    }

    public void CreateListItem(Project projectInfo, string role = "")
    {
        // The template depends on the layout, and each clone becomes a sibling of that template.
        var listItemReference = ApplicationConfig.IsBigLayout ? SquareListItem : ListItem;
        GameObject proj = Instantiate(listItemReference.gameObject);
        proj.name = projectInfo.ProjectName;
        // SetParent keeps the world transform, so local scale, position and rotation are reset
        // afterwards.
        proj.transform.SetParent(listItemReference.transform.parent);
        proj.SetActive(true);
        proj.transform.localScale = Vector3.one;
        proj.transform.localPosition = Vector3.zero;
        proj.transform.localEulerAngles = Vector3.zero;

        var listItem = proj.GetComponent<ProjectUIListItem>();
        listItem.ProjectRef = projectInfo;
        listItem.Init(role: role);
        AllDomainProjects.Add(projectInfo);
        ProjectListItems.Add(proj);

        // Shows a 1-based running number: the third row created shows "3".
        if (listItem.ProjectId)
            listItem.ProjectId.text = ProjectListItems.Count.ToString() + "";
    }

    public void CreateCollaboratorListItem(string projectRef,string role = "")
    {
        var listItemReference = ApplicationConfig.IsBigLayout ? SquareListItem : ListItem;
        GameObject proj = Instantiate(listItemReference.gameObject);
        // No name is set here because the project is fetched asynchronously by
        // ProjectUIListItem.Init.
        proj.transform.parent = listItemReference.transform.parent;
        proj.SetActive(true);
        proj.transform.localScale = Vector3.one;
        proj.transform.localEulerAngles = Vector3.zero;
        proj.transform.localPosition = Vector3.zero;

        var listItem = proj.GetComponent<ProjectUIListItem>();
        listItem.Init(projectRef, role: role);
        ProjectListItems.Add(proj);

        if (listItem.ProjectId)
            listItem.ProjectId.text = ProjectListItems.Count.ToString() + "";
    }

    public void SetItemsState(bool state)
    {
        foreach (var proj in ProjectListItems)
        {
            proj.SetActive(state);
        }
    }

    public void OnSearch()
    {
        if (!SearhText)
            return;

        // The match is a case-insensitive substring test on the project name. An empty search
        // shows every row.
        string searchString = SearhText.text.ToLower();
        if (string.IsNullOrEmpty(searchString))
        {
            SetItemsState(true);
            return;
        }

        foreach (var item in ProjectListItems)
        {
            if (item.GetComponent<ProjectUIListItem>().ProjectRef.ProjectName.ToLower().Contains(searchString))
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }

    public void ClearList()
    {
        foreach (var item in ProjectListItems)
        {
            // Destroy takes effect later in the frame, while the lists are emptied right away.
            Destroy(item);
        }
        ProjectListItems.Clear();
        AllDomainProjects.Clear();
        LocalDomainProjects.Clear();
    }

    public void PupolateProjectData()
    {
        if (ProjectDetails)
            ProjectDetails.SetActive(true);
        if (ProjectName)
            ProjectName.text = ApplicationConfig.ActiveProject.ProjectName;

        if (ProjectNameHolder)
            ProjectNameHolder.text = ApplicationConfig.ActiveProject.ProjectName;

        if (ProjectDescription)
            ProjectDescription.text = ApplicationConfig.ActiveProject.ProjectDescription;
        if (ProjectContactName)
            ProjectContactName.text = ApplicationConfig.ActiveProject.ProjectContactName;
        if (ProjectContactEmail)
            ProjectContactEmail.text = ApplicationConfig.ActiveProject.ProjectContactEmail;
        if (ProjectContactPhone)
            ProjectContactPhone.text = ApplicationConfig.ActiveProject.ProjectContactPhone;

        if (ProjectCoverImage)
        {
            if (!string.IsNullOrEmpty(ApplicationConfig.ActiveProject.ProjectCoverImageThumb) && ProjectCoverImage)
            {
                // Takes the 10 characters starting 15 from the end. This cache holds raw image
                // bytes through UnifiedIO rather than ES3 textures.
                string path = ApplicationConfig.ActiveProject.ProjectCoverImageThumb.Substring(ApplicationConfig.ActiveProject.ProjectCoverImageThumb.Length - 15, 10);
                if (UnifiedIO.File.Exists(path))
                {
                    try
                    {
                        ProjectCoverImage.sprite = Functions.ToSprite(UnifiedIO.File.ReadAllBytes(path, 0, 0, true), 1024);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                else
                {
                    NetworkManager.GetFileFromServer(ApplicationConfig.ActiveProject.ProjectCoverImageThumb).Then(delegate (byte[] img) {
                        ProjectCoverImage.sprite = Functions.ToSprite(img, 1024);

                        ProjectCoverImage.gameObject.SetActive(true);

                        // Stores the downloaded bytes unchanged so the ReadAllBytes branch above
                        // can rebuild the sprite.
                        UnifiedIO.File.WriteBytes(path, img);

                        if (ProjectCoverImage.GetComponent<AspectRatioFitter>())
                            ProjectCoverImage.GetComponent<AspectRatioFitter>().aspectRatio =
                                (float)ProjectCoverImage.sprite.texture.width / (float)ProjectCoverImage.sprite.texture.height;
                    });
                }
            }
            else
            {
                if (ProjectCoverImage)
                    ProjectCoverImage.gameObject.SetActive(false);
            }
        }
    }

    public void LaunchProject()
    {
        OnProjectLoaded.Invoke();
    }

    public void LoadProject(Project loadedProject, bool InvokeLoad = true)
    {
        // ApplicationConfig is reset before the new project is made active and the panel is filled
        // from it.
        ApplicationConfig.Reset();
        ApplicationConfig.ActiveProject = loadedProject;
        PupolateProjectData();

        // With InvokeLoad false only the details are shown. List rows pass their
        // InvokeLoadOnSelect value here.
        if(InvokeLoad)
            LaunchProject();
    }
}
