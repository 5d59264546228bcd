using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using BestHTTP;
using BestHTTP.Extensions;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using HighlightingSystem;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;
using SELVEVIK.Modules.Popups;
using SELVEVIK.NetworkManagement.Core;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;
#if !UNITY_STANDALONE_WIN
using static Win32.User32;
#endif

/// <summary>
/// Visit routes for more info:
/// ImaginationOverflow UniversalDeepLinking 
/// https://github.com/Imaginary-Overflow/Universal-DeepLink-Manager-for-Windows-Unity3d
/// 
/// To get links from other instances, communication between instances is done via
/// PlayerPrefs (PlayerPrefs.GetString, PlayerPrefs.SetString).
/// Important: While GetString seems to get fresh values, SetString only cashes the string.
/// But eventually the string is saved into FS - do not count on the values to be written to FS after SetString.
/// </summary>

public class DeepLinkManager : SingletonMonoBehavior<DeepLinkManager>, IApplicationExistenceLifeCycle, ISingletonLifeCycle
{
    private List<string> delayedLinks = new List<string>();

    private Dictionary<string, string> uriParams = new Dictionary<string, string>();

    public static UnityEvent OnAfterLoginProcess = new UnityEvent();
    private bool started = false;

    public bool wasThisApplicationOpenedWithDeeplink = false;
    [SerializeField] private string fakeLink;
    [SerializeField] private KnowledgeBaseProjectLoadingPipeline projectLoadingPipeline;

    private bool isOrigInstance = true;

    private const string USER_TOKEN_KEY = "userToken";
    private const string PROCEDURE_ID_KEY = "procId";
    private const string LOCK_FILE_NAME = "selvevik.lock";
    private const string REMOTE_DEEP_LINK_PREF = "DeepLinkFromSecInstance";
    private const string REMOTE_DEEP_LINK_DELIMITER = "!!!";
    private const float REMOTE_DEEP_LINK_EXPIRE_SEC = 40f;

    public enum DeepLinkType
    {
        Procedure,
        QrLogin,
        None
    };
    // Id used to identify the original instance of this application.
    private string myGuid = null;
    // File stream used to keep write-lock on lock file while app instance is alive.
    private FileStream lockFileFs = null;
    private string origLink;

    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;

    [Header("Variables")]
    [SerializeField] ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] ScriptableVariable<Workspace> activeWorkspace;

    [FormerlySerializedAs("webviewEvent")] [SerializeField] private ScriptableEventInvoker<string> openImmersiveRoomByIdEvent;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;

    [FormerlySerializedAs("onProcedureLoadEvent")] [SerializeField] private ScriptableEventInvoker<Procedure> procedureLoadedEvent;
    [FormerlySerializedAs("openProcedureItemEvent")] [SerializeField] private ScriptableEventInvoker<Procedure> openKnowledgeBaseItemEvent;
    [SerializeField] private KnowledgeBaseNetworkService knowledgeBaseNetworkService;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsSuccessEvent;
    [SerializeField] private ScriptableEventListener fetchingProjectItemsFailEvent;
    [SerializeField] private ProcedureOpeningService procedureOpeningService;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableEventInvoker requestCloseXRProcedureEvent;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportMinimized;
    [SerializeField] private ScriptableEventListener<ChatProjectItemData> openChatItemEvent;
    [SerializeField] private PopupsService popupsService;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isXRMainUIVisible;
    [SerializeField] private ScriptableEventListener<String> requestUserPermissionsEvent;
    [SerializeField] private ScriptableVariable<bool> loadingDeepLinkProcedure;

    int MaxRetry = 5;
    private int CurrentRetry = 0;
    private int NumberOfTries = 0;
    private bool RequiresModelReload = false;

#if UNITY_STANDALONE_WIN
        #region Use Windows import for Bringing the application window to the "foreground"    
         // Import SetForegroundWindow for App. Start from other app or start menu
         [System.Runtime.InteropServices.DllImport("user32.dll")]
         private static extern bool SetForegroundWindow(IntPtr hWnd);
         // Import ShowWindow for App. start from Visual Studio or unity.
         [System.Runtime.InteropServices.DllImport("user32.dll")]
         static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);
            [System.Runtime.InteropServices.DllImport("user32.dll")]
         private static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);
         [System.Runtime.InteropServices.DllImport("user32.dll")]
         private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
         [System.Runtime.InteropServices.DllImport("user32.dll")]
         private static extern IntPtr GetActiveWindow();
         #endregion 
#endif

    IntPtr handle;
    protected override void OnAwake()
    {
        AddGuidToLockFile();
        CheckOrigInstance();
        InitEvents();
        loadingDeepLinkProcedure.Value = false;
    }

    private void InitEvents()
    {
        requestUserPermissionsEvent.Connect(this, GetWorkspacePermissions);
        openChatItemEvent.Connect(this, OnChatItemOpen);
    }

    private void OnChatItemOpen(ChatProjectItemData itemData)
    {
        knowledgeBaseNetworkService.GetItemById(itemData.Identifier, itemData.Workspace)
            .Then(LoadItem)
            .Fail(ShowError);
    }

    private void ShowError(object err)
    {
        if (err is not HTTPResponse response)
        {
            return;
        }

        UnityEngine.Debug.LogError($"Failed to load item: {response.StatusCode} {response.Message}");
        switch (response.StatusCode)
        {
            case 404:
                ToastManager.ShowInstantly("Item not found", 2);
                return;
            case 533:
                ToastManager.ShowInstantly("You do not have permission to view this item", 2);
                return;
            case 500:
                ToastManager.ShowInstantly("Server error", 2);
                return;
            default:
                ToastManager.ShowInstantly("Failed to load item", 2);
                return;
        }
    }

    private void LoadItem(Procedure procedure)
    {
        if (!isProcedureOpen.Value && !isDigitalTwinOpen.Value)
        {
            LoadItemAndItsDependencies(procedure);
        }
        else
        {
            var options = new List<PopupOptionBase>
            {
                new PopupOption("Continue", () => CloseActiveItemAndLoadItem(procedure).Forget()),
                new PopupOption("Cancel", null)
            };
        
            var popupData = new PopupData
            {
                Title = "Run new item?",
                Description = "Continuing will close the current item you are viewing.",
                Options = options
            };
            popupsService.ShowPopup(popupData);
        }
    }

    private async UniTaskVoid CloseActiveItemAndLoadItem(Procedure item)
    {
        requestCloseXRProcedureEvent.Invoke();
        await UniTask.WaitWhile(() => isProcedureOpen.Value || isDigitalTwinOpen.Value);
        LoadItemAndItsDependencies(item);
    }

    [ContextMenu("test Fake Link")]
    public void TestFakeLink()
    {
        if (!String.IsNullOrEmpty(fakeLink))
        {
            linkActivated(fakeLink);
        }
    }

    void Start()
    {
        Init();

        wasThisApplicationOpenedWithDeeplink = !String.IsNullOrEmpty(Application.absoluteURL);
        if (wasThisApplicationOpenedWithDeeplink)
        {
            Debug.Log(">>> DeepLinkManager.Awake(): wasThisApplicationOpenedWithDeeplink = " + wasThisApplicationOpenedWithDeeplink);
            if (!isOrigInstance)
            {
                Debug.Log(">>> DeepLinkManager.Awake(): isOrigInstance = " + isOrigInstance);
                // Closing new instance of Unity Editor preventing more than one application window creation.
                DestroyNewInstanceOfApplicationOpenedWithDeeplink(Application.absoluteURL);
            }
        }
        else
        {
            Debug.Log(">>> DeepLinkManager.Awake(): application was NOT opened with deeplink");
        }
    }

    private void Init()
    {
        StartCoroutine(ListenToDeepLinksFromOtherInstances());
        ImaginationOverflow.UniversalDeepLinking.DeepLinkManager.Instance.LinkActivated += Instance_LinkActivated;
        // stop being a prefab 
        transform.SetParent(null);
        DontDestroyOnLoad(gameObject);
#if UNITY_STANDALONE_WIN
        handle = GetActiveWindow();
#endif
    }

    void handleWinLink()
    {
        string[] args = Environment.GetCommandLineArgs();
        if (args.Length >= 2)
        {
            var link = args[1];
            linkActivated(link);
        }

        Debug.Log($">>>DeepLinkManager.HandleDelayedLinks(): process args: {args}");
    }

    public void HandleDelayedLinks()
    {
        Debug.Log($">>>DeepLinkManager.HandleDelayedLinks(): isOrigInstance = {isOrigInstance}");
        foreach (var link in delayedLinks)
        {
            Debug.Log(">>>DeepLinkManager.HandleDelayedLinks(): handling a delayed link");
            handleDeeplink(link);
        }

        delayedLinks.Clear();
        started = true; // stop storing links and start handling them
    }

    private void DestroyNewInstanceOfApplicationOpenedWithDeeplink(String uristr)
    {
        Debug.Log(">>>*****************DeepLinkManager.linkActivated():  there is already an existing unity process. Quiting application*************************");
        PlayerPrefs.SetString(REMOTE_DEEP_LINK_PREF, uristr + REMOTE_DEEP_LINK_DELIMITER + DateTime.Now.ToString());
        Application.Quit();
    }

    private void Instance_LinkActivated(ImaginationOverflow.UniversalDeepLinking.LinkActivation linkActivation)
    {
        Debug.Log(">>>DeepLinkManager.Instance_LinkActivated()");
        var linkString = linkActivation.ToString();

        Debug.Log(">>>DeepLinkManager.Instance_LinkActivated(): got deeplink");
        linkActivated(linkString);
    }

    public void linkActivated(string uristr)
    {
        Debug.Log($">>> DeepLinkManager.linkActivated():  isOrigInstance: {isOrigInstance}");

        if (!isOrigInstance)
        {
            DestroyNewInstanceOfApplicationOpenedWithDeeplink(uristr);
        }

        // 1. find deep link type
        var type = DeepLinkType.None;
        if (uristr.Contains("valtato://s/") ||
            uristr.Contains("frn://s/") ||
            uristr.Contains("vendor.example/s/"))
        {
            type = DeepLinkType.Procedure;
        }
        else if (uristr.Contains("valtato://l/") ||
                 uristr.Contains("frn://l/"))
        {
            type = DeepLinkType.QrLogin;
        }
        else
        {
            type = DeepLinkType.None;
        }

        // 2. parse uri to interface with the switch
        switch (type)
        {
            case DeepLinkType.Procedure:
                HandleProcedureLink(uristr);
                break;
            case DeepLinkType.QrLogin:
                break;
            case DeepLinkType.None:
                origLink = uristr;
                var uri = new Uri(uristr);
                var cleanLink = uristr; // backup if deeplink is not formatted valtato/procedures
                if (uri != null)
                {
                    if (uri.Scheme == "procedureio" || uri.Scheme == "valtato")
                    {
                        cleanLink = uri.Query.Substring(uri.Query.IndexOf('=') + 1);
                    }

                    cleanLink = UnityWebRequest.UnEscapeURL(cleanLink);
                    ParseGlobalURIParams(cleanLink);
                }

                if (started)
                    handleDeeplink(cleanLink); // app already started, work with the link
                else
                {
                    delayedLinks.Add(cleanLink);
                }

                break;
        }
    }

    private void HandleProcedureLink(string uristr)
    {
        string procedureToken = uristr.Split('/').Last();
      
        GenericNetwork<string>.Get(
            (res) =>
            {
                var o = JObject.Parse(res);
                string baseUrl = (string)o["baseUrl"];
                string oldLinkHref = (string)o["url"];

                linkActivated(baseUrl + oldLinkHref);
            },
            (err) =>
            {
                CurrentRetry++;
                if (CurrentRetry >= MaxRetry)
                {
                    ToastManager.Show("Failed getting info from server, Check internet connection", 2,
                        SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);
                    return;
                }
                linkActivated(uristr);
            },
            $"ProcedureManagment/short-url/get/{procedureToken}", addToken: true);
    }

    public void InvokeAfterLogin()
    {
        Invoke("InvokeAfterLoginIE", 4f);
    }

    public void InvokeAfterLoginIE()
    {
        OnAfterLoginProcess.Invoke();
    }

    public void ValidateDebug()
    {
        Debug.Log("Parse action called!");
    }

    private void GetWorkspacePermissions(String workspaceName)
    {
        if (workspaceName.IsNullOrEmpty())
        {
            return;
        }
        WorkspaceDataNetworkManager.GetWorkspacePermissions(workspaceName).Then(workspacePermissionsRes =>
           {
               ApplyUserPermissions(workspacePermissionsRes);

           }).Fail(UnityEngine.Debug.LogError);
    }

    private void ApplyUserPermissions(WorkspaceDataNetworkManager.GetWorkspacePermissionsResponse workspacePermissionsRes)
    {
        activeUser.Value.permissionsKeys = workspacePermissionsRes.Permissions.ToList();
        ApplicationConfig.ActiveUser = activeUser.Value;
        SELVEVIK.Static.ApplicationConfig.ActiveUser = activeUser.Value;
    }

    public void handleDeeplink(string uristr)
    {
        handleDeeplinkTask(uristr).Forget();
    }

    public async UniTaskVoid handleDeeplinkTask(string uristr)
    {
        Debug.Log(">>> DeepLinkManager.handleDeeplink(): Handling deeplink");

        var uri = new Uri(uristr);
        if (uri.Segments.Length > 2)
        {
            var segments = uri.Segments;
            var function = segments[2].Trim('\\', '/');

            var domain = segments[uri.Segments.Length - 2].Trim('\\', '/');

            switch (function.ToLower())
            {
                case "login":
                    break;
                case "view":
                {
                    string procedureId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    string server = GetServerFromUri(uri);
                    await GetWorkspaceDisplayName(domain);
                    
                    Debug.Log("##   SET ACTIVE DOMAIN:   " + domain + ":" + ApplicationConfig.IsLoggedIn);
                    SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
                    {
                        var (requestedProcedure, modeIndex) = GetModeAndProcecedure();
                        loadingDeepLinkProcedure.Value = true;
                        SetActiveProcedure(requestedProcedure, domain, modeIndex, procedureId);
                        GetWorkspacePermissions(domain);
                    });

                    bool containsUserToken = uriParams.ContainsKey("t");
                    if (string.IsNullOrEmpty(ApplicationConfig.ApplicationToken) && !containsUserToken)
                    {
                        OpenGuestPopUpIfNotLoggedIn();
                    }

                    viewProcedure(procedureId, domain, server,  () =>
                    {
                        uriParams
                            .LookUp("interactionStepId")
                            .Match(

                                id =>
                                {
                                   
                                    // interaction step ID provided
                                    CustomInteractionsNetworkManager.GetUserInteractionById(id,
                                        data =>
                                        {
                                            SELVEVIK.Static.ApplicationConfig.interactionEditData = data;
                                            doViewProcedure(procedureId, domain, server);
                                        });
                                },
                                () =>
                                {
                                  
                                    // check if interaction id exists and open the animation
                                    doViewProcedure(procedureId, domain, server);
                                });
                    });
                    break;
                }

                case "collaborate":
                {
                    string projectId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    string pendingCollaboratorId = segments[uri.Segments.Length - 2].Trim('\\', '/');
                    Debug.Log("collaborate from deeplink: " + projectId + ", " + pendingCollaboratorId);
                    collaborate(projectId, pendingCollaboratorId);
                    break;
                }
                case "validate":
                {
                    string validationId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    Debug.Log("validate from deeplink: " + validationId + ", " + domain);
                    validate(validationId, domain);
                    break;
                }

                case "accept-invite":
                {
                    string validationId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    Debug.Log("accept invite from deeplink: " + validationId + ", " + domain);
                    acceptInvite(validationId, domain);
                    break;
                }
                case "meet":
                {
                    string roomID = segments[uri.Segments.Length - 2].Trim('\\', '/');
                    string password = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    meet(roomID, password);

                    bool containsUserToken = uriParams.ContainsKey("t");
                    if (string.IsNullOrEmpty(ApplicationConfig.ApplicationToken) && !containsUserToken)
                    {
                        OpenGuestPopUpIfNotLoggedIn();
                    }

                    break;
                }
                
                case "virtualroom":
                {
                    var roomId = segments[uri.Segments.Length - 1].Trim('\\', '/');

                    GetWorkspaceDisplayName(domain).Forget();
                    HandleImmersiveRoomLink(roomId);

                    break;
                }
                case "edit-interactions":
                {
                    
                    CustomInteractionEditor.IsAnimationBuilderRunning = true;
                    
                    string procedureId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    string server = GetServerFromUri(uri);
                    
                    var createAnimationCallback = new Action(() =>
                    {
                        if (!SELVEVIK.Static.ApplicationConfig.ActiveUser.HavePermission("edit_procedures"))
                        {
                            ToastManager.Show("Your role don't have permission to create interactions.");
                            return;
                        }

                        SELVEVIK.Static.ApplicationConfig.interactionEditMode = true;

                        // check if interaction id exists
                        if (uriParams.ContainsKey("interactionStepId"))
                        {
                            CustomInteractionsNetworkManager.GetUserInteractionById(uriParams["interactionStepId"],
                                new Action<CustomInteractionData>(data =>
                                {
                                    SELVEVIK.Static.ApplicationConfig.interactionEditData = data;
                                    doViewProcedure(procedureId, domain, server);
                                }));
                        }
                        else
                        {
                            doViewProcedure(procedureId, domain, server);
                        }
                    });
                  viewProcedure(procedureId, domain, server, createAnimationCallback);
                    
                    break;
                }
                case "parts-catalog":
                {
                    string modelId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    string server = GetServerFromUri(uri);
                    
                    var showPartsCatalogCallback = new Action(() =>
                    {
                        if (!SELVEVIK.Static.ApplicationConfig.ActiveUser.HavePermission("edit_cad_data"))
                        {
                            ToastManager.Show("Only advanced content creators can edit Parts Catalog.");
                            return;
                        }

                        // check if interaction id exists
                        if (uriParams.ContainsKey("interactionStepId"))
                        {
                            CustomInteractionsNetworkManager.GetUserInteractionById(uriParams["interactionStepId"],
                                new Action<CustomInteractionData>(data =>
                                {
                                    SELVEVIK.Static.ApplicationConfig.interactionEditData = data;
                                    doViewProcedure(modelId, domain, server);
                                }));
                        }
                        else
                        {
                            doViewProcedure(modelId, domain, server);
                        }
                    });

                    GetWorkspaceDisplayName(domain);
                    viewProcedure(modelId, domain, server, showPartsCatalogCallback);
                    isEditingPartsCatalog.Value = true;
                    StartCoroutine(CallAfterConditionIsMet(() => SceneRefs.instance != null, () =>
                    {
                        var editorView = Instantiate(SceneRefs.instance.PartsCatalogEditorPrefab,
                            SceneRefs.instance.mainCanvas.transform);
                        editorView.transform.SetSiblingIndex(editorView.transform.GetSiblingIndex() - 1);
                    }));


                    break;
                }
                case "immersive-room":
                {
                    var roomId = segments[uri.Segments.Length - 1].Trim('\\', '/');
                    HandleImmersiveRoomLink(roomId);

                    break;
                }
            }
        }
        else
        {
            Debug.LogError(">>> handleDeeplink was called with bad Uri!");
        }
    }

    private void OpenProcedure(string domain, string procedureId, string server, System.Action viewProcedureAction)
    {
        OpenProcedureTask(domain, procedureId, server, viewProcedureAction).Forget();
    }
    
    private async UniTaskVoid OpenProcedureTask(string domain, string procedureId, string server, System.Action viewProcedureAction)
    {
        await GetWorkspaceDisplayName(domain);
        var (requestedProcedure, modeIndex) = GetModeAndProcecedure();

        SetActiveProcedure(requestedProcedure, domain, modeIndex, procedureId);

        viewProcedure(procedureId, domain, server, viewProcedureAction);
    }

    private (string, int) GetModeAndProcecedure()
    {
        var requestedProcedure = "";
        var modeIndex = -1;

        uriParams.LookUp("connected_procedure")
            .Do(procedure => requestedProcedure = procedure);

        uriParams.LookUp("mode_index")
            .Do(index => modeIndex = index.ToInt32());
        return (requestedProcedure, modeIndex);
    }

    private UniTask GetWorkspaceDisplayName(string domain)
    {
        var tcs = new UniTaskCompletionSource();
        WorkspaceDataNetworkManager.GetWorkspaceData(domain)
            .Then(data =>
            {
                activeWorkspace.Value = new Workspace(data.workspace, data.workspaceDisplayedName); 
                tcs.TrySetResult();
            })
            .Fail(() =>
            {
                activeWorkspace.Value = new Workspace(domain);
                tcs.TrySetResult();
            });

        return tcs.Task;
    }

    private void HandleImmersiveRoomLink(string roomId)
    {
        OpenGuestPopUpIfNotLoggedIn();

        SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
        {
            openImmersiveRoomByIdEvent.Invoke(roomId);
        });
    }

    private static void OpenGuestPopUpIfNotLoggedIn()
    {
        if (LoginManager.Instance)
        {
            LoginManager.Instance.RunIfNotLoggedIn(() =>
            {
                LoginManager.Instance.LoginAsGuest();
            });
        }
    }

    private IEnumerator CallAfterConditionIsMet(Func<bool> condition, Action callback, float timout = -1f)
    {
        if (condition == null)
        {
            yield break;
        }

        float counter = 0f;
        while (!condition() || (timout > 0 && counter < timout))
        {
            counter += Time.deltaTime;
            yield return null;
        }

        callback?.Invoke();
    }

    private string GetServerFromUri(Uri uri)
    {
        if (string.IsNullOrEmpty(uri.Host))
        {
            return "Default";
        }

        return uri.Host;
    }

    void virtualroom(string roomID, string password)
    {
        SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
        {
            doVirtualroom(roomID, password);
        });
    }

    private void SetActiveProcedure(string activeProcedureId, string domain, int modeIndex, string parentProcedureId)
    {
        StartCoroutine(SetActiveProcedureIe(activeProcedureId, domain, modeIndex, parentProcedureId));
    }

    private IEnumerator SetActiveProcedureIe(string activeProcedureId, string domain, int modeIndex, string parentProcedureId)
    {
        //Trim domain if needed
        if (domain.Length > 0 && (domain[domain.Length - 1] == '/' || domain[domain.Length - 1] == '\\'))
        {
            domain = domain.Remove(domain.Length - 1);
        }

        yield return new WaitForSeconds(2f);
        if (activeProcedureId != "")
        {
            UserNetworkManager.GetConnectedProcedureById(activeProcedureId, parentProcedureId, domain)
                .Then(response =>
                {
                    if (response != null)
                    {
                        Procedure activeProcedure = response;

                        SELVEVIK.Static.ApplicationConfig.SetNewProcedureMode(modeIndex);
                        SELVEVIK.Static.ApplicationConfig.SetAutoProcedure(activeProcedure, true);

                        procedureLoadedEvent.Invoke(this.activeProcedure.Value);
                        loadingDeepLinkProcedure.Value = false;
                    }
                })
                .Fail(o =>
                {
                    NumberOfTries++;

                    if (NumberOfTries < 5)
                        StartCoroutine(SetActiveProcedureIe(activeProcedureId, domain, modeIndex,
                            parentProcedureId));
                    else
                        loadingDeepLinkProcedure.Value = false;
                });
        }
        else
        {
            // no procedure to load, just clean up SELVEVIK variables
            loadingDeepLinkProcedure.Value = false;
        }
    }

    private void doVirtualroom(string roomID, string password)
    {
        Debug.Log("accept virtualroom from deeplink: " + roomID);
        SceneUIManager.GetController<VirtualRoomPageController>().JoinVirtualRoom(roomID);
    }

    private void meet(string roomID, string password)
    {
        SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
        {
            doMeet(roomID, password);
        });
    }

    private void doMeet(string roomID, string password)
    {
        Debug.Log("accept meeting from deeplink: " + roomID);
        SceneUIManager.GetController<RemoteSupportPageController>().JoinMeetingWithPassword(roomID, password);
    }

    
    private void viewProcedure(string procedureId, string domain, string server, System.Action callback = null)
    {
        if (!!LoginManager.Instance)
        {
            LoginManager.Instance.autoDomain = domain;
            LoginManager.Instance.autoServer = DomainChooser
                .GetServerEndPointFromName(server)
                .Reduce(() => null);
        }

        if (IsInsideFusion())
        {
            exitDigitalTwinEvent?.Invoke();
        }

        var currentScene = SceneConnector.Instance.GetCurScene();
        int timeout = currentScene == 0 ? 1 : SceneConnector.Instance.GetCurScene();
        SceneConnector.Instance.CallOrStoreSceneAction(timeout, () => callback?.Invoke());
    }

    bool IsInsideFusion()
    {
        try
        {
            return SELVEVIK.Static.ApplicationConfig.LoadedProcedure != null
                   && !string.IsNullOrEmpty(SELVEVIK.Static.ApplicationConfig.LoadedProcedure.ProcedureIdentifier);
        }
        catch (Exception _)
        {
            return false;
        }
    }

    
    
    public void doViewProcedure(string procedureId, string domain, string server)
    {
        System.Action<SELVEVIK.Data.Procedure> OpenProcedureCallback()
        {
            if (isRemoteSupportOpen.Value)
            {
                return procedure =>
                {
                    isRemoteSupportMinimized.Value = true;
                };
            }

            return null;
        }
        
        Debug.Log("start of getting procedure with id: " + procedureId + ".  domain: " + domain);
        SceneUIManager.GetController<KnowledgeBaseItemsController>().OpenRemoteItem(procedureId, domain, OpenProcedureCallback());
    }

    private void OpenProcedureUsingProjectNetworkManagerAndProcedureRuntimeManagerForGust(SELVEVIK.Data.Procedure procedure)
    {
        SELVEVIK.Static.ApplicationConfig.LoadedProcedure = procedure;
        ProjectNetworkManager.GetProject(procedure.ProjectRef).Then(projRes =>
        {
            Debug.Log($"Got procedure and project, loading | {projRes}");

            SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef = procedure.ProjectRef;
            ApplicationConfig.ActiveProject = projRes;
        }).Fail(o =>
        {
            Debug.LogError("Failed to get project by id");
            ToastManager.Show("Failed to get project by id", duration: 3, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor);
        })
        .Finally(() =>
        {
            if (ApplicationConfig.ActiveProcedure != null)
            {
                if (ApplicationConfig.ActiveProcedure.id != procedure.id)
                {
                    PostLoginManager.Instance.projectFileManager.LoadProcedureAndClosePrev(procedure);
                }
            }
            else
            {
                this.procedureLoadedEvent.Invoke(procedure);
            }
        });
    }

    private void LoadItemAndItsDependencies(Procedure procedure)
    {
        // load item
        knowledgeBaseNetworkService.GetProject(procedure.ProjectRef)
            .Then(project => LoadProject(procedure, project));
    }

    private void LoadProject(Procedure procedure, Project project)
    {
        void OpenProcedure()
        {
            PagesService.GoBack(PageGroup.UI);
            PagesService.GoBack(PageGroup.UI);
            if (!isXRMainUIVisible.Value)
            {
                isXRMainUIVisible.Value = true;
            }
            openKnowledgeBaseItemEvent.Invoke(procedure);

            fetchingProjectItemsSuccessEvent -= OpenProcedure;
            fetchingProjectItemsFailEvent -= OnFailToGetProjectItems;
        }

        void OnFailToGetProjectItems()
        {
            Debug.LogError("Failed to get project by id");
            ToastManager.Show("Failed to get project by id", duration: 3, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor);

            fetchingProjectItemsSuccessEvent -= OpenProcedure;
            fetchingProjectItemsFailEvent -= OnFailToGetProjectItems;
        }

        fetchingProjectItemsSuccessEvent += OpenProcedure;
        fetchingProjectItemsFailEvent += OnFailToGetProjectItems;
        
        projectLoadingPipeline.LoadProject(project);
    }

    private void SetActiveDomainToGuest(string domain)
    {
        ApplicationConfig.ActiveDomain = domain;
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace(domain);
        GetWorkspaceDisplayName(domain).Forget();
    }

    void onViewLogoutClick(string procedureId, string domain, string server)
    {
        SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.Logout(); });

        SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.autoDomain = domain; });

        if (server != null)
        {
            LoginManager.Instance.autoServer = DomainChooser
                .GetServerEndPointFromName(server)
                .Reduce(() => null);
        }
        SceneConnector.Instance.CallOrStoreSceneAction(0, () =>
        {
            SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
            {
                doViewProcedure(procedureId, domain, server);
            });
        });

        SceneConnector.Instance.ChangeScene(0);
    }

    private void validate(string validationId, string domain)
    {
        if (!!LoginManager.Instance)
        {
            LoginManager.Instance.autoDomain = domain;
        }
        UserNetworkManager.ValidateUser(validationId, domain).Then(res =>
        {
            if (res)
            {
                ToastManager.Show("Email has been confirmed",  duration: 2,  SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            } else
            {
                ToastManager.Show("Email has not been confirmed", duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                    SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            }
        }).Fail(err =>
        {
            Debug.Log(err);
            ToastManager.Show("Validation failed",  duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor);
        });
    }

    private void collaborate(string projectId, string pendingCollaboratorId)
    {
        ApplicationConfig.SkipValidationForSignup = true;
        SceneConnector.Instance.CallOrStoreSceneAction(1, () =>
        {
            doCollaborate(projectId, pendingCollaboratorId);
        });
    }

    private void doCollaborate(string projectId, string pendingCollaboratorId)
    {
        UserNetworkManager.GetProjectFromId(projectId).Then(projName =>
        {
            DialogManager.ShowAlert("Are you sure want to join project " + projName + "?",
                buttonPositiveAction: () => onCollaborateAction(true, pendingCollaboratorId), "Yes", "Join Project",
                null,
                () => onCollaborateAction(false, pendingCollaboratorId), "No");
        }).Fail(err => { ToastManager.Show("Collaboration failed", duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor); });
    }

    private void onCollaborateAction(bool state, string pendingCollaboratorId)
    {
        if (state)
        {
            UserNetworkManager.JoinCollaborator(pendingCollaboratorId).Then(res =>
            {
                ToastManager.Show("Joined project",  duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor);
            }).Fail(err => { ToastManager.Show("Failed to join project", duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor,
                SELVEVIK.Static.ApplicationConfig.ToastTextColor); });
        }
        else
            UserNetworkManager.DeleteCollaborator(pendingCollaboratorId);
    }

    #region  Accept invite
    
    private void acceptInvite(string validationId, string domain)
    {
        if (!!LoginManager.Instance)
        {
            LoginManager.Instance.autoDomain = domain;
        }
        ApplicationConfig.SignUpValidationId = validationId;
        UserNetworkManager.GetInviteEmail(domain, validationId).Then(res =>
        {
            Debug.Log("got invitation email: " + res?.ToString());
            if (ApplicationConfig.ActiveUser != null && ApplicationConfig.ActiveUser.id != null && ApplicationConfig.ApplicationToken != "")
            {
                DialogManager.ShowAlert("You were invited to join workspace '" + domain + "' as user '" + res.email +
                                        "'. Would you like to accept the invitation? Your current session will be logged out.",
                    () => onAcceptInvite(!res.isUser, res.email), "Yes", "Workspace Invitation", null, () => { }, "No");
            }
            else
                onAcceptInvite(!res.isUser, res.email);

        }).Fail(err => { ToastManager.Show("Failed to accept invite", duration: 2, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor); });
    }

    private void onAcceptInvite(bool isNewUser, string email)
    {
        SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.Logout(); });
        if (isNewUser)
        {
            SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.openRegisterWin(); });

            SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.preSetRegisterUser(email); });

            SceneConnector.Instance.CallOrStoreSceneAction(0,
                () => { ToastManager.Show("Register to join domain"); });
        }
        else
        {
            SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.openLoginWin(); });

            SceneConnector.Instance.CallOrStoreSceneAction(0, () => { LoginManager.Instance.preSetLoginUser(email); });

            SceneConnector.Instance.CallOrStoreSceneAction(0, () => { ToastManager.Show("Login to join domain"); });
        }

        SceneConnector.Instance.ChangeScene(0);
    }
    #endregion


    private void ParseGlobalURIParams(string uri)
    {
        uriParams.Clear();
        if (uri.Contains("?"))
        {
            var paramPortion = uri.Split('?')[1];
            var paramTokens = paramPortion.Split('&');
            foreach (var paramKeyValue in paramTokens)
            {
                var tokens = paramKeyValue.Split('=');
                if (tokens.Length >= 2)
                {
                    var key = tokens[0];
                    var value = tokens[1];
                    uriParams[key] = value;
                }
            }
        }

        var useStream = uriParams.ContainsKey("stream");
        if (useStream)
        {
            ApplicationConfig.IsStreamMode = true;
        }

        #region Handle Server\Workspace and Token by url arguments
        var containsUserToken = uriParams.ContainsKey("t");
        var uriContainsW = uriParams.ContainsKey("w");

        if (containsUserToken && uriContainsW)
        {
            var token = uriParams["t"];
            var wsp = uriParams["w"];
            bool hasToken = !(string.IsNullOrEmpty(token) || token == "undefined");
            bool hasWorkspace = !(string.IsNullOrEmpty(wsp) || wsp == "undefined");

            if (hasToken && hasWorkspace)
            {
                Login(token, wsp);
            }
        }
        //Vr client login is token only
        else if (containsUserToken)
        {
            var token = uriParams["t"];
            if (!(string.IsNullOrEmpty(token) || token == "undefined") && LoginManager.Instance)
            {
                LoginManager.Instance.SkipAutoLogin();
                // IMPORTANT NOTE: Do not use RunIfFinishedCheckForUpdates here to evaluate requiresUpdateToLatestVersion
                // as RunIfFinishedCheckForUpdates depends on the event that is only invoked in MainScene (see GetWorkspacesList). This causes stack at
                // application launch via deeplink, and application window freezes
                LoginManager.Instance.RunIfFinishedCheckForUpdates(() =>
                {
                    ApplicationConfig.ApplicationToken = token;

                    if (uriContainsW)
                    {
                        Login(token, uriParams["w"]);
                    }
                    else
                    {
                        var segments = new Uri(uri).Segments;
                        var domain = segments[segments.Length - 2].Trim('\\', '/');
                        if (!string.IsNullOrEmpty(domain))
                        {
                            Login(token, domain);
                        }
                    }
                });
            }
        }

        ParseDoceboParams();
        #endregion

    }

    private void Login(string token, string workspace)
    {
        LoginManager.Instance.SkipAutoLogin();
        ApplicationConfig.ApplicationToken = token;
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = workspace;
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace(workspace);

        WorkspaceDataNetworkManager.GetWorkspaceData(workspace)
            .Then(data => activeWorkspace.Value = new Workspace(data.workspace, data.workspaceDisplayedName))
            .Fail(() => activeWorkspace.Value = new Workspace(workspace))
            .Finally(() =>
            {
                ApplicationConfig.ActiveDomain = workspace;

                LoginNetworkManager
                    .Login("", "", false)
                    .Then(() =>
                    {
                        LoginManager.Instance.onLoginFinished();
                        LoginManager.Instance.storeLoginDetails();
                    });
            });
    }

    private bool IsParamExistAndNotEmpty(string key)
    {
        return uriParams.ContainsKey(key) && !string.IsNullOrEmpty(uriParams[key]);
    }

    private void ParseDoceboParams()
    {
        bool isEndpointExistAndNotEmpty = IsParamExistAndNotEmpty("endpoint");
        bool isAuthExistAndNotEmpty = IsParamExistAndNotEmpty("auth");
        bool isActivityIdExistAndNotEmpty = IsParamExistAndNotEmpty("activityId");
        bool isActorNameExistAndNotEmpty = IsParamExistAndNotEmpty("actorName");
        bool isMboxExistAndNotEmpty = IsParamExistAndNotEmpty("mbox");
        bool isRegistrationExistAndNotEmpty = IsParamExistAndNotEmpty("registration");
        if (isEndpointExistAndNotEmpty && isAuthExistAndNotEmpty && isActivityIdExistAndNotEmpty &&
            isMboxExistAndNotEmpty && isRegistrationExistAndNotEmpty && isActorNameExistAndNotEmpty)
        {
            ProcedureSessionRuntimeManager.doceboParams = new ProcedureSessionRuntimeManager.DoceboParams
            {
                endpoint = uriParams["endpoint"],
                auth = uriParams["auth"],
                activityId = uriParams["activityId"],
                mbox = uriParams["mbox"],
                registration = uriParams["registration"],
                actorName = uriParams["actorName"],
            };
        }
    }

    #region Multi instances handling

    /// <summary>
    /// Check if this instance of application is an "original" one - the one that previously launched application which is still running.
    /// Visit routes for more info:
    /// ImaginationOverflow UniversalDeepLinking 
    /// https://github.com/Imaginary-Overflow/Universal-DeepLink-Manager-for-Windows-Unity3d
    /// </summary>
    public void CheckOrigInstance()
    {
        string lockFilePath = System.IO.Path.Combine(Application.persistentDataPath, LOCK_FILE_NAME);
        try
        {
            using (StreamReader reader = new StreamReader(lockFilePath))
            {
                string firstLine = reader.ReadLine();
                isOrigInstance = (firstLine == myGuid);
                Debug.Log(">>> DeepLinkManager.CheckOrigInstance(): isOrigInstance = " + isOrigInstance);
            }
        }
        catch (Exception e)
        {
            Debug.Log(">>> DeepLinkManager.CheckOrigInstance(): cant check if i am original instance. Exception = " + e);
            isOrigInstance = false;
        }
    }

    /// <summary>
    /// Write Guid to the lock file, clearing all existing data. 
    /// If no other instances of the same Unity exe is running, the unique id is written to the lock file - 
    /// the timestamp of write may by used later to distinguish between an original instance of Unity executable and all consecutive instances which are subsequently launched from the deep link.
    /// If there is another Unity executable instance is running, this instance's Guid is written to the file. 
    /// Visit routes for more info:
    /// ImaginationOverflow UniversalDeepLinking 
    /// https://github.com/Imaginary-Overflow/Universal-DeepLink-Manager-for-Windows-Unity3d 
    /// </summary>
    void AddGuidToLockFile()
    {
        if (!myGuid.IsNullOrEmpty()) return;
        string lockFilePath = System.IO.Path.Combine(Application.persistentDataPath, LOCK_FILE_NAME);
        // check if this is original instance of this application and lock file needs to be created
        Process currentProc = Process.GetCurrentProcess();
        Process[] proc = Process.GetProcessesByName(currentProc.ProcessName);
        if (proc.Length == 1)
        {
            // Clearing the contents of file
            UnifiedIO.File.WriteAllText(lockFilePath, "");
        }

        myGuid = Guid.NewGuid().ToString();
        using (StreamWriter w = new StreamWriter(lockFilePath, true))
        {
            // Writing guid to file  to lock instance of the application.
            w.WriteLine(myGuid);
        }
    }

    /// <summary>
    /// Remove Guid of this application instance from lock file. This may be necessary on Application Quit
    /// to allow future runs of the application from the deep link.
    /// Visit routes for more info:
    /// ImaginationOverflow UniversalDeepLinking 
    /// https://github.com/Imaginary-Overflow/Universal-DeepLink-Manager-for-Windows-Unity3d 
    /// </summary>
    void RemoveGuidFromLockFile()
    {
        string lockFilePath = System.IO.Path.Combine(Application.persistentDataPath, LOCK_FILE_NAME);
        IList<string> allLines = UnifiedIO.File.ReadLines(lockFilePath);
        // Removing original instance Guid
        allLines = allLines.Where(line => !line.Contains(myGuid)).ToList();
        // now all lock instances are remeoved from lock file
        UnifiedIO.File.WriteLines(lockFilePath, allLines);
    }

    /// <summary>
    /// Runs as a coroutine to check for messages from other instances of Unity executable.
    /// Once deep link message arrives from another instance, this instance brings itself to the foreground and handles the deep link.
    /// </summary>
    /// <returns></returns>
    IEnumerator ListenToDeepLinksFromOtherInstances()
    {
        while (true)
        {
            if (!isOrigInstance)
                CheckOrigInstance();
            if (isOrigInstance && PlayerPrefs.HasKey(REMOTE_DEEP_LINK_PREF))
            {
                string gotDeepLink = PlayerPrefs.GetString(REMOTE_DEEP_LINK_PREF);
                PlayerPrefs.DeleteKey(REMOTE_DEEP_LINK_PREF);
                Debug.Log(">>> DeepLinkManager.ListenToDeepLinksFromOtherInstances(): Got remote deep link");
                string[] parts = gotDeepLink.Split(new string[]{REMOTE_DEEP_LINK_DELIMITER}, StringSplitOptions.None);
                if (parts.Length == 2)
                {
                    DateTime remoteLinkTime = DateTime.Parse(parts[1]);
                    // check that remote deep link has been issued no more than 40 seconds ago
                    if ((DateTime.Now - remoteLinkTime).TotalSeconds < REMOTE_DEEP_LINK_EXPIRE_SEC)
                    {
                        string uristr = parts[0];
                        BringToFront();
                        linkActivated(uristr);
                    }
                    else
                    {
                        Debug.LogWarning(">>> DeepLinkManager.ListenToDeepLinksFromOtherInstances(): Too much time passed since link issued");
                    }
                }
                else
                {
                    Debug.LogError(">>> DeepLinkManager.ListenToDeepLinksFromOtherInstances(): Remote deep link bad format");
                }
            }
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Brings current Unity Editor's window to the foreground.
    /// </summary>
    void BringToFront()
    {
#if UNITY_STANDALONE_WIN
        ShowWindow(handle, 5 /* SHOW_WINDOW */);
        SetForegroundWindow(handle);
#endif
    }

    #endregion

    private void OnDestroy()
    {
        ImaginationOverflow.UniversalDeepLinking.DeepLinkManager.Instance.LinkActivated -= Instance_LinkActivated;
        RemoveGuidFromLockFile();
    }
}
