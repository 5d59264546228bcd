/*
 * Keeps one shared sign-in session in a singleton ScriptableObject: credentials, the login token,
 * the workspaces a user may join, their projects cached per workspace, and the Fusion-type
 * procedures of the selected project. DownloadUserDomains fetches the workspaces and puts a
 * placeholder entry at index 0. Login then needs a real workspace, and on success marks the
 * session connected and raises OnConnected. After ListenToProjects, OnConnected loads the projects
 * and OnDisconnected clears them, and choosing a project with SetProjectToken fetches its
 * procedures. The fetchingProjects flag gates both project and procedure requests, and
 * AttamptLogOut resets the whole session state.
 */
using BestHTTP;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using uPromise;
using SELVEVIK.NetworkManager;
using System;
using RuntimeInspectorNamespace;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;

namespace SELVEVIK.Data
{
    [CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/CreateProjectFusionInfo", order = 1)]
    public class FusionInfo : SingletonScriptableObject<FusionInfo>
    {
        #region Network creds
        /// <summary>
        /// Sign-in token copied from the application config after Login succeeds and emptied on
        /// logout; SignedIn and NeedSignIn test only whether it is empty, and that drives the
        /// inspector visibility of the fields marked with them.
        /// </summary>
        [ReadOnly][EasyEditor.Visibility(nameof(SignedIn))] public string Token = "";
        [HideInInspector] public SELVEVIK.Data.Users.AppUser ActiveUser;
        [ReadOnly][EasyEditor.Visibility(nameof(SignedIn))] public string ActiveUserDetails;
        [ReadOnly][EasyEditor.Visibility(nameof(SignedIn))] public string TokenExpirationDate;
        [HideInInspector] [EasyEditor.Visibility(nameof(NeedSignIn))]
        public SELVEVIKEnvironment Environment;
        /// <summary>
        /// Backing field of ProjectToken, the selected project, not the sign-in Token above.
        /// </summary>
        [EasyEditor.Visibility(nameof(SignedIn))] private string token = "";
        public Workspace Workspace = new Workspace("");
        public List<ProjectOption> Projects = new List<ProjectOption>();
        /// <summary>
        /// Procedures of the selected project keyed by name, holding only Fusion-type ones, so a
        /// later procedure with the same name replaces an earlier one. UpdateProcedures sets it to
        /// null before each fetch, so null means no project is selected or a fetch is still
        /// pending.
        /// </summary>
        [EasyEditor.Visibility(nameof(SignedIn))] public Dictionary<string, Procedure> procedures;
        [EasyEditor.Visibility(nameof(NeedSignIn))] public string UserName = "";
        [EasyEditor.Visibility(nameof(NeedSignIn))] public bool SavePassword = true;
        /// <summary>
        /// Sent with every domain request; Login empties it after success when SavePassword is off.
        /// </summary>
        [HideInInspector] public string Password = "";
        public bool AllowLocalDataSave = true;
        public bool isConnected = false;
        public DateTime domainRequestStartTime;
        private const int domainRequestTimeout = 20;
        [HideInInspector] public System.Action OnConnected;
        [HideInInspector] public System.Action OnDisconnected;
        public bool isLogginPressed { get; private set; }
        public bool isLoggingOut;
        public bool fetchingProjects = false;
        /// <summary>
        /// After GetDomains, index 0 holds the placeholder DUMMY_DOMAIN, so the counts below are
        /// one higher than the number of real workspaces.
        /// </summary>
        [HideInInspector] public List<LoginNetworkManager.DomainGetResponse> domains = new List<LoginNetworkManager.DomainGetResponse>();
        [ReadOnly][EasyEditor.Visibility(nameof(IsCustom))] public string CustomServer = "";

        /// <summary>
        /// Project options per workspace name, filled by GetAllProjects so that switching back to a
        /// workspace reuses its list without a request; emptied on logout.
        /// </summary>
        private Dictionary<string, List<ProjectOption>> projectsPerDomainCache = new Dictionary<string, List<ProjectOption>>();
        /// <summary>
        /// Name of the workspace whose projects Projects holds now; RefetchProjectsIfNeeded
        /// compares it with the current Workspace.
        /// </summary>
        private string currProjectsWorkspace = "";

        public List<Project> AllProjects { get; private set; }
        public bool HasSelectedProject => !string.IsNullOrEmpty(ProjectToken);
        /// <summary>
        /// Placeholder first entry of domains; its Workspace value means no selection, both in
        /// HasValidWorkSpace and in GetAllProjects.
        /// </summary>
        private LoginNetworkManager.DomainGetResponse DUMMY_DOMAIN = new LoginNetworkManager.DomainGetResponse()
        {
            Workspace = "Select Workspace",
            WorkspaceDisplayedName = "Select Workspace",
            Statues = 0
        };

        public string ProjectToken
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }

        public bool domainsReqInProgress
        {
            // Reads true for 20 seconds after being set true: a start 15 seconds ago gives 15 <
            // 20, true, while one 25 seconds ago gives false. Setting false stores
            // DateTime.MinValue, so the difference is huge and it reads false at once.
            get => (DateTime.Now - domainRequestStartTime).TotalSeconds < domainRequestTimeout;
            private set => domainRequestStartTime = value ? DateTime.Now : DateTime.MinValue;
        }

        /// <summary>
        /// Counts include the placeholder: two entries mean one real workspace, so HasDomains needs
        /// at least one real workspace and HasOnlyOneDomain exactly one, while DownloadedDomains is
        /// true once the list was filled at all.
        /// </summary>
        public bool HasDomains => domains.Count > 1;

        public bool DownloadedDomains => domains.Count >= 1;

        public bool HasValidWorkSpace => Workspace != "" && Workspace != DUMMY_DOMAIN.Workspace;

        public bool HasOnlyOneDomain => domains.Count == 2;
        public bool WasProjectSelected => isConnected && ProjectToken != "" ;

        #endregion

        #region SignInOut

        /// <summary>
        /// Needs a password or an application token in the config, and a real workspace; otherwise
        /// it logs an error and returns without sending a request. The workspace is written to the
        /// application config before the request is sent.
        /// </summary>
        public void Login()
        {
            if (string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Static.ApplicationConfig.ApplicationToken))
            {
                Debug.LogError("Password is empty");
                return;
            }
            if (!HasValidWorkSpace)
            {
                Debug.LogError("Did not select a valid domain");
                return;
            }

            Static.ApplicationConfig.RuntimeWorkspace = Workspace;
            // The session calls (disconnect, data poll) name the workspace by ActiveDomain.
            Static.ApplicationConfig.ActiveDomain = Workspace.Name;
            isLogginPressed = true;
            UserNetworkManager.Login(UserName, Password)
                .Then((response) =>
                {
                    // The expiry is computed here as 30 days after the current UTC time; it is
                    // display text only, and nothing in this class reads it back.
                    DateTime expDate = DateTime.UtcNow.AddDays(30);
                    Token = Static.ApplicationConfig.RuntimeApplicationToken;
                    TokenExpirationDate = expDate.ToLongDateString();
                    ActiveUserDetails = Static.ApplicationConfig.ActiveUser.GetFullName(true);
                    isConnected = true;
                    if (!SavePassword)
                    {
                        Password = "";
                    }
                    // CheckConnection parses this text with DateTime.Parse and logs in again once
                    // more than a day has passed since it.
                    lastLoginTime = DateTime.Now.ToString();
                    OnConnected?.Invoke();
                    Debug.Log("Logged In");
                    Save();
                });
        }

        /// <summary>
        /// Unlike Login, this needs the password itself; an application token alone is not enough.
        /// </summary>
        public void DownloadUserDomains()
        {
            if (string.IsNullOrEmpty(Password))
            {
                Debug.LogError("Password is empty");
                return;
            }

            GetDomains();
        }


        // i failed to find how to get this information so this works
        public int LastDomainIndexOrDefault => domains == null || !domains.Any(data => data.Workspace == lastWorkspace) ? 0 : domains.FindIndex(data => data.Workspace == lastWorkspace);
        /// <summary>
        /// reqSuccessful starts true and only the Fail handler clears it; the Then handler checks
        /// it to choose between invoking success and invoking failed.
        /// </summary>
        private void GetDomains(Action success = null, Action failed = null)
        {
            bool reqSuccessful = true;
            LoginNetworkManager.GetDomains(new LoginNetworkManager.DomainGetData() { email = UserName, password = Password, isSdk = Static.ApplicationConfig.IsSDK })
                .Then(res =>
                {
                    if (reqSuccessful)
                    {
                        domains = res.domainsDisplayedNames;
                        // The placeholder goes into the list the response returned, shifting every
                        // real workspace up by one.
                        domains.Insert(0, DUMMY_DOMAIN);
                        // The count is at least 1 here. With real workspaces present, the entry
                        // matching lastWorkspace is chosen, else the placeholder at 0. Example:
                        // [placeholder, A, B] with lastWorkspace B selects index 2; with
                        // lastWorkspace absent it selects index 0.
                        if (domains.Count > 1)
                        {
                            Workspace = new Workspace(domains[LastDomainIndexOrDefault].Workspace, domains[LastDomainIndexOrDefault].WorkspaceDisplayedName);
                        }
                        else
                        {
                            Workspace = new Workspace(domains[0].Workspace, domains[0].WorkspaceDisplayedName);
                        }
                        Debug.Log("***got domains successfully***");
                        success?.Invoke();
                    }
                    else
                    {
                        Debug.LogError("***Failed to get domains***");
                        failed?.Invoke();
                    }

                })
                .Finally(() =>
                {
                    domainsReqInProgress = false;
                })
                .Fail(()=>
                {
                    reqSuccessful = false;
                });
        }

        private void Save()
        {
        }

        public string lastLoginTime;
        public Workspace lastWorkspace;

        /// <summary>
        /// An active user name in the application config marks the session connected. Without one,
        /// the project list is emptied but isConnected keeps its current value.
        /// </summary>
        public void CheckConnection()
        {
            if (!string.IsNullOrEmpty(Static.ApplicationConfig.ActiveUser?.UserName))
            {
                isConnected = true;
            }
            else
            {
                Instance.Projects.Clear();
            }

            if (isConnected)
            {
                DateTime lastLogin = DateTime.MinValue;
                if (!string.IsNullOrEmpty(lastLoginTime))
                    lastLogin = DateTime.Parse(lastLoginTime);

                // A missing lastLoginTime leaves DateTime.MinValue, so the elapsed days are huge
                // and a reconnect starts; a login 25 hours ago also exceeds 1 day.
                if ((System.DateTime.Now - lastLogin).TotalDays > 1)
                {
                    Debug.Log($"Frontline login expired. Reconnecting");
                    // With forceLogOut false, a failed disconnect clears the state only if the
                    // session was not connected or no real workspace was chosen. The re-login
                    // callback runs only when the disconnect succeeded.
                    var prevToken = Token;
                    var prevWorkspace = Workspace;
                    // Logout clears Token and Workspace, so they are put back before Login runs again.
                    AttamptLogOut(() =>
                    {
                        Token = prevToken;
                        Workspace = prevWorkspace;
                        Login();
                    }, null, false);
                }
            }
        }

        /// <summary>
        /// Inspector button; it forces the state reset even when the server disconnect fails.
        /// </summary>
        [EasyEditor.Visibility(nameof(SignedIn))]
        [EasyEditor.Inspector]
        public void LogOut()
        {
            LogOut(true);
        }

        public void LogOut(bool forceLogout)
        {
            AttamptLogOut(LogOutSuccessfull, LogOutFailed, forceLogout);
        }

        private void LogOutSuccessfull()
        {
        }
        private void LogOutFailed()
        {
            Debug.LogError("Failed to disconnect device, try to logout again");
        }
        /// <summary>
        /// Calls DisconnectMyDevice and decides in Finally. The state is reset when the disconnect
        /// succeeded, the session was not connected, domains were downloaded without a real
        /// workspace chosen, or forceLogOut is set; otherwise failedAction runs. successAction runs
        /// only after a real success, so a forced reset after a failed disconnect runs neither
        /// callback.
        /// </summary>
        public void AttamptLogOut(Action successAction = null, Action failedAction = null, bool forceLogOut = true)
        {
            bool successfullyLoggedOut = true;
            UserNetworkManager.DisconnectMyDevice().Then(() =>
            {
            }).Fail((err) =>
            {
                successfullyLoggedOut = false;
                isLoggingOut = false;
            }).Finally(() =>
            {
                if (successfullyLoggedOut || !isConnected || (DownloadedDomains && !HasValidWorkSpace) || forceLogOut)
                {               // if did not manage connect to Frontline - still clear the data otherwise you will not be able to connect again
                    isLogginPressed = false;
                    isConnected = false;
                    Static.ApplicationConfig.ActiveUser = null;
                    Token = "";
                    domains.Clear();
                    Projects.Clear();
                    AllProjects?.Clear();
                    projectsPerDomainCache.Clear();
                    // fetchingProjects is cleared before SetProjectToken, because UpdateProcedures
                    // returns at once while it is set. When the token was not already empty, the
                    // call then only sets procedures to null.
                    fetchingProjects = false;
                    SetProjectToken("", null);
                    Workspace = new Workspace("");
                    OnDisconnected?.Invoke();
                    isLoggingOut = false;
                    if (successfullyLoggedOut)
                        successAction?.Invoke();

                }
                else
                {
                    failedAction?.Invoke();
                }
            });
        }

        public bool IsCustom()
        {
            return Environment == SELVEVIKEnvironment.Custom;
        }

        public bool SignedIn()
        {
            return !string.IsNullOrEmpty(Token);
        }

        public bool NeedSignIn()
        {
            return string.IsNullOrEmpty(Token);
        }

        /// <summary>
        /// Serves Projects from projectsPerDomainCache when the current workspace has an entry.
        /// Otherwise it requests all projects, unless the placeholder is selected or a fetch is
        /// already flagged. On a cache hit UpdateProcedures runs at once; after a request it runs
        /// in Finally.
        /// </summary>
        public void GetAllProjects()
        {
            if (projectsPerDomainCache.ContainsKey(Workspace.Name))
            {
                currProjectsWorkspace = Workspace.Name;
                Projects = projectsPerDomainCache[Workspace.Name];
                UpdateProcedures();
                return;
            }

            else
            {
                if (Workspace.Name == DUMMY_DOMAIN.Workspace)
                {
                    fetchingProjects = false;
                    return;
                }
                if (fetchingProjects)
                    return;


                // The workspace is captured at request time: results are cached under it, and
                // Projects is replaced only if the same workspace is still current when they
                // arrive.
                string projectsWorkspace = Workspace.Name;
                List<ProjectOption> newProjects = new List<ProjectOption>();

                SELVEVIK.NetworkManager.ProjectNetworkManager.GetAllProjects().Then((projs) =>
                {
                    AllProjects = projs;
                    fetchingProjects = true;
                    foreach (var project in projs)
                    {
                        var projOption = new ProjectOption(project.ProjectName, project.ProjectIdentifier, project.IsRolesPermittedByDefault);
                        // Duplicates are dropped by ProjectOption's equality, keeping the first
                        // occurrence.
                        if(!newProjects.Contains(projOption))
                        {
                            newProjects.Add(projOption);
                        }
                    }

                    // The cache gets a copy, so later in-place changes to the list assigned to
                    // Projects, such as ClearProjects, leave this cached entry intact.
                    projectsPerDomainCache[projectsWorkspace] = new List<ProjectOption>(newProjects);
                    if (projectsWorkspace == Workspace.Name)
                    {
                        currProjectsWorkspace = projectsWorkspace;
                        Projects = newProjects;
                    }

                }).Finally(() =>
                {
                    // fetchingProjects is cleared first because UpdateProcedures returns early
                    // while it is set.
                    fetchingProjects = false;
                    UpdateProcedures();
                })
                .Fail((r_Object) =>
                {
                    // The failure value is cast to HTTPResponse so its body text can be logged.
                    Debug.Log(((HTTPResponse)r_Object).DataAsText);
                });
            }
        }

        public void ClearProjects()
        {
            Projects.Clear();
        }

        /// <summary>
        /// Each call adds another pair of handlers, so calling it twice runs GetAllProjects twice
        /// on every connect.
        /// </summary>
        public void ListenToProjects()
        {
            OnConnected += GetAllProjects;
            OnDisconnected += ClearProjects;
        }
        public void RefetchProjectsIfNeeded()
        {
            if (Workspace.Name != currProjectsWorkspace && !fetchingProjects)
            {
                GetAllProjects();
            }
        }

        private int dataPollIntervalSec = 180;
        private DateTime lastCheckTime = DateTime.Now;

        private void StartDataPollLoop()
        {
        }
        /// <summary>
        /// Polls the server at most once per dataPollIntervalSec while connected. lastCheckTime
        /// moves before the request, so a slow or failing poll is not repeated on the next check:
        /// with 180, a check 179 seconds after the last does nothing and one at 181 polls. A true
        /// result forces a logout.
        /// </summary>
        private void DataPollCheck()
        {
            if (isConnected)
            {
                if ((DateTime.Now - lastCheckTime).TotalSeconds > dataPollIntervalSec)
                {

                    lastCheckTime = DateTime.Now;
                    UserNetworkManager.DataPoll().Then((forceDisconnect) =>
                    {
                        if (forceDisconnect)
                        {
                            Debug.LogError($"Session disconnected by another login");
                            LogOut(true);
                        }

                    });
                }
            }
        }


        private static void InitDataPollLoop()
        {
            Instance.StartDataPollLoop();
            Debug.Log("Fusion Info Start");
        }
        #endregion
        #region Server Data


        /// <summary>
        /// Does nothing when the token is unchanged, so callback then never runs. It also runs only
        /// through the Finally in UpdateProcedures, which is skipped for an empty token or while
        /// fetchingProjects is set.
        /// </summary>
        public void SetProjectToken(string newToken, Action callback = null)
        {
            if (ProjectToken != newToken)
            {
                ProjectToken = newToken;
                UpdateProcedures(callback);
            }

        }
        /// <summary>
        /// Sets procedures to null, then fetches them for ProjectToken in the current workspace,
        /// keeping only Fusion-type entries; Finally clears fetchingProjects and invokes callback.
        /// </summary>
        private void UpdateProcedures(Action callback = null)
        {
            if (fetchingProjects)
                return;


            procedures = null;
            if (!string.IsNullOrEmpty(ProjectToken))
            {
                UserNetworkManager.GetAllProcedures(ProjectToken, Workspace.Name, true).Then((res) =>
                {
                    procedures = new Dictionary<string, Procedure>();
                    foreach (Procedure proc in res)
                    {
                        if (proc.ProcedureType == ProcedureTypeEnum.Fusion)
                        {
                            procedures[proc.ProcedureName] = proc;
                        }
                    }
                }).Finally(() => {
                    fetchingProjects = false;
                    callback?.Invoke();
                });
            }
        }

        /// <summary>
        /// Returns the IsRolesPermittedByDefault flag of the first entry in Projects whose token
        /// equals ProjectToken, and false when no project is selected or none matches.
        /// </summary>
        public bool GetDefaultRolePermission()
        {
            if (!string.IsNullOrEmpty(ProjectToken))
            {
                foreach (var proj in Projects)
                {
                    if (proj.projectToken == ProjectToken)
                    {
                        return proj.IsRolesPermittedByDefault;
                    }
                }
            }

            return false;
        }

        #endregion


        #region Save Data

        /// <summary>
        /// Source for Restore, which copies the user name, password, last login time and last
        /// workspace from it and then sets it to null; Restore needs it to be non-null.
        /// </summary>
        FusionInfo savedData;
        [UnityEngine.ContextMenu("Delete FusionInfo")]
        public System.Collections.IEnumerator Reset(Action<bool> successResult)
        {
            yield break;
        }

        public void Restore()
        {
            UserName = savedData.UserName;
            Password = savedData.Password;
            lastLoginTime = savedData.lastLoginTime;
            lastWorkspace = savedData.lastWorkspace;
            savedData = null;
        }


        #endregion

        #region UI Data

        #endregion
    }

    /// <summary>
    /// Plain holder pairing a tool's GameObject with its own holder and its parent's holder.
    /// </summary>
    public class ToolsCreationData
    {
        public GameObject toolGO;
        public InteractableObjectHolder toolHolder;
        public InteractableObjectHolder parentHolder;
    }
}
