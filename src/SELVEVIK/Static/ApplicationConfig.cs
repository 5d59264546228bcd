using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;
using UnityEngine;
using SELVEVIK.XR;

namespace SELVEVIK.Static {
    using Procedure = SELVEVIK.Data.Procedure;

    /// <summary>
    /// Static holder for the runtime state of the SDK. Most values are plain statics; the ones
    /// backed by named scriptable variables look up their variable lazily on first access and reuse
    /// it afterwards.
    /// </summary>
    public class ApplicationConfig
    {
        //backing field to be set in editor
        [SerializeField]
        private static ScriptableVariable<string> activeDigitalTwinId;

        // Seperated Are Viewed throug Separted bundles while joined meshes are meshes joined together to a single file that is built ahead of time 
        // If IsSeperatedMeshes is false then UseCullingV2 will be true if not it will be false
        public static bool IsSeperatedMeshes = false;

        /// <summary>
        /// Always the inverse of IsSeperatedMeshes; it has no setter, so culling mode is changed
        /// only by changing IsSeperatedMeshes.
        /// </summary>
        public static bool UseCullingV2
        {
            get
            {
                if (IsSeperatedMeshes)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        public static bool IsHeavyDutyMode { get => _IsHeavyDutyMode; set => _IsHeavyDutyMode = value; }

        private static bool _IsHeavyDutyMode = false;
        public static bool IsHeavyModel = false;
        public static bool IsVRStandalone = false;
        public static bool IsVRStandaloneAREnabled = false;
        public static string SocketID = "";
        public static bool UseTTSByDefault = true;
        public static bool DoProcessVoiceCommands = true;
        public static bool Is3DActive = false;
        public static bool IsFrontlineEditorRuning = false;
        public static string AssetBundleKeyName = "BundleRef";
        public static string MeshesKeyName = "meshData";
        public static string MeshAssetFilePath = "";

        public static string fileId;
        public static event Action<List<GameObject>> OnGetMeshes;

        public static Procedure LoadedProcedure;

        public static bool modelEditMode = false;

        //If it set to custom interaction edit mode (when interaction is editable)
        public static bool interactionEditMode = false;

        //The name of an interection which we can interact from
        public static string ActiveCustomInteraction = null;

        //The data of the currently editing custom procedeure data  (when the user is editing a custom interaction)
        public static CustomInteractionData interactionEditData = null;

        public static string MainMenuSceneName = "MainMenu";
        public static string EditorSceneName = "Editor";

        public static event Action on3DClose;

        public static float GlobalAnimatorSpeed = 1.0f;

        public static SupportRoomData activeSupportRoom = null;

        public static bool isActiveSupportRoomHost = false;

        public static int OverrideModeIndex = -1;

        public static bool IsLoggedAsGuest = false;

        public static float ScreenSize = 5;
        public static bool IsSitePrepActivated = false;

        /// <summary>
        /// The variable is looked up by name on first use. If no variable named "All Object
        /// Tracking Managers" exists, the field stays null and Value throws a
        /// NullReferenceException on both get and set.
        /// </summary>
        public static List<global::ObjectTrackingManager> AllObjectTrackingManagers
        {
            get
            {
                if (_allObjectTrackingManagers == null)
                    GlobalScriptableData.TryToGetScriptableVariable("All Object Tracking Managers", out _allObjectTrackingManagers);
                return _allObjectTrackingManagers.Value;
            }
            set
            {
                if (_allObjectTrackingManagers == null)
                    GlobalScriptableData.TryToGetScriptableVariable("All Object Tracking Managers", out _allObjectTrackingManagers);
                _allObjectTrackingManagers.Value = value;
            }
        }
        private static ScriptableVariable<List<global::ObjectTrackingManager>> _allObjectTrackingManagers;

        #region IsProdBuild

        /// <summary>
        /// Replaceable delegate so another assembly can decide the build type at runtime; it
        /// returns true until reassigned.
        /// </summary>
        public static Func<bool> IsProdBuild = () => { return true; };
        public static bool isProdBuild
        {
            get
            {
                return IsProdBuild();
            }
        }

#endregion

        #region ActiveProject

        /// <summary>
        /// Looks up the variable only while the field is null, so a failed lookup is retried on
        /// every later access.
        /// </summary>
        private static void ValidateProjectVariable()
        {
            if (_activeProjectVariable == null)
                GlobalScriptableData.TryToGetScriptableVariable("Active Project", out _activeProjectVariable);
        }

        public static Project ActiveProjectVariable
        {
            get
            {
                ValidateProjectVariable();
                return _activeProjectVariable.Value;
            }
            set
            {
                ValidateProjectVariable();
                _activeProjectVariable.Value = value;
            }
        }

        private static ScriptableVariable<Project> _activeProjectVariable;
        #endregion
        public static string GetDefaultConferenceAppSocketEndPoint;

        #region digital twin


        public static bool isHPBuild = false;

        public static string DigitalTwinId;

        /// <summary>
        /// Reads and writes the scriptable variable "Active Digital Twin Id" and is separate from
        /// the plain DigitalTwinId field, so setting one does not change the other.
        /// </summary>
        public static string DigitalTwinIdentifier
        {
            get
            {
                ValidateActiveDigitalTwinId();
                return activeDigitalTwinId.Value;
            }
            set
            {
                ValidateActiveDigitalTwinId();
                activeDigitalTwinId.Value = value;
            }
        }

        private static void ValidateActiveDigitalTwinId()
        {
            if (activeDigitalTwinId == null)
                GlobalScriptableData.TryToGetScriptableVariable("Active Digital Twin Id", out activeDigitalTwinId);
        }

        public static string DigitalTwinName;

        public static Procedure DigitalTwinProcedure;

        /// <summary>
        /// A digital twin counts as open exactly when its procedure is set; DigitalTwinId and
        /// DigitalTwinName are not checked.
        /// </summary>
        public static bool IsDigitalTwinOpen => DigitalTwinProcedure != null;

        #endregion

        public static Color ToastBcgColor
        {
            get
            {
                return new Color(0.21f, 0.25f, 0.36f);
            }
        }

        public static Color ToastTextColor
        {
            get
            {
                return new Color(1f, 1f, 1f);
            }
        }

        public static string PreformaceSessionIdentifier = Guid.NewGuid().ToString();
        public static bool ShowToolTip
        {
            get
            {
                // Tooltips default to shown while no digital twin is open.
                if (DigitalTwinProcedure == null)
                    return true;
                return DigitalTwinProcedure.ShowToolTip;
            }
        }

        #region ActiveProcedure
        private static ScriptableVariable<Procedure> activeProcedure;

        private static void ValidateActiveProcedure()
        {
            if (activeProcedure == null)
                GlobalScriptableData.TryToGetScriptableVariable("Active Procedure", out activeProcedure);
        }

        public static string ActiveDomain = "";

        /// <summary>
        /// set the active procedure at once
        /// </summary>
        public static Procedure ActiveProcedure
        {
            get
            {
                ValidateActiveProcedure();
                return activeProcedure.Value;
            }
            set
            {
                ValidateActiveProcedure();

                // Writes only on a change, so assigning the same procedure again does not notify
                // listeners of the variable.
                if (activeProcedure.Value != value)
                {
                    activeProcedure.Value = value;
                }

                if (value == null)
                {
                    // Clearing the active procedure also drops the auto procedure, so
                    // IsProcedureOpen does not compare against a stale one later.
                    autoProcedure = null;
                }

                // Mods are replaced only when the new procedure has at least one; otherwise the
                // previous list stays in place.
                if (activeProcedure.Value != null && activeProcedure.Value.ThreeDProceduresMods != null && activeProcedure.Value.ThreeDProceduresMods.Length > 0)
                {
                    ProcedureModsManager.AvailableProceduresMods = value.ThreeDProceduresMods;
                }

                // The check is on Settings being non-null, but the value copied is
                // CameraMovementSpeedBetweenStep. If "Animation Camera Tween Time" is not found,
                // the assignment throws.
                if (activeProcedure.Value != null && activeProcedure.Value.Settings != null)
                {
                    ScriptableVariable<float> tweenTimeVariable;
                    GlobalScriptableData.TryToGetScriptableVariable("Animation Camera Tween Time", out tweenTimeVariable);
                    tweenTimeVariable.Value = activeProcedure.Value.CameraMovementSpeedBetweenStep;
                }
            }
        }

        public static bool IsProcedureOpen
        {
            get
            {
                // A procedure set through SetAutoProcedure does not count as open, because its
                // identifier matches the auto procedure.
                return ActiveProcedure != null
                    && !ActiveProcedure.ProcedureIdentifier.IsNullOrEmpty()
                    && (autoProcedure == null || autoProcedure.ProcedureIdentifier != ActiveProcedure.ProcedureIdentifier);
            }
        }

        public static List<Procedure> ProjectProcedures = new List<Procedure>();
        public static List<Folder> ProjectFolders = new List<Folder>();

        public static Project _activeProject = new Project();

        private static Procedure autoProcedure = null;
        public static Folder ActiveFolderRef;

        public static bool ForceShowSelectModesWindow = false;
        public static bool RestrictedToSubProcedure = false;

        public static bool IsRestrictedGuest()
        {
            return IsLoggedAsGuest && RestrictedToSubProcedure;
        }
        #endregion

        #region ActiveProcedureMode
        public static void SetNewProcedureMode(int modeIndex)
        {
            ApplicationConfig.OverrideModeIndex = modeIndex;
        }
        #endregion


        #region ActiveProject
        public static event Action<Project> OnActiveProjectChanged;
        /// <summary>
        /// The getter fills a missing identifier from the project token and writes it into the
        /// stored project. Any exception from that lookup is swallowed, so the identifier can stay
        /// empty.
        /// </summary>
        public static Project ActiveProject
        {
            get
            {
                if (_activeProject != null && string.IsNullOrEmpty(_activeProject.ProjectIdentifier))
                {
                    try
                    {
                        _activeProject.ProjectIdentifier = SingletonScriptableObject<FusionInfo>.Instance?.ProjectToken;
                    }
                    catch (Exception)
                    {

                    }
                }
                return _activeProject;
            }
            set
            {
                _activeProject = value;
                ValidateProjectVariable();
                _activeProjectVariable?.SetValueWithValidation(value);
                OnActiveProjectChanged?.Invoke(value);
                // ForceCustomMods overrides the project's mods. Otherwise unselectable modes are
                // filtered out, and a null project or null mod array leaves the current list
                // unchanged.
                if (ProcedureModsManager.Instance && ProcedureModsManager.Instance.ForceCustomMods)
                {
                    ProcedureModsManager.AvailableProceduresMods = ProcedureModsManager.Instance.CustomProceduresMods;
                }
                else
                {
                    if (value != null && value.ThreeDProceduresMods != null)
                        ProcedureModsManager.AvailableProceduresMods = value.ThreeDProceduresMods.Where(mode => !mode.Features.IS_UNSELECTABLE).ToArray();
                }
            }
        }
        #endregion

        #region ActiveUser
        //Id of the upcoming folder target and may need to be wipe after use
        public static string NewFolderTarget;

        public static string ActiveFolder = "root";
        public static string ActiveFolderDefault = "root";
        public static bool IsPreviewingProcedure = false;

        /// <summary>
        /// In the editor, the user stored in FusionInfo takes priority, so the setter's value is
        /// not returned there even though it is stored.
        /// </summary>
        public static AppUser ActiveUser
        {
            get
            {
                if (IsInEditor() && SingletonScriptableObject<FusionInfo>.Instance != null)
                {
                    return SingletonScriptableObject<FusionInfo>.Instance.ActiveUser;
                }
                return RuntimeActiveUser;
            }
            set
            {
                RuntimeActiveUser = value;
                // The permission settings are updated on every assignment, including null.
                PermissionsManager userManager = ScriptableSettings<PermissionsManager>.LoadSettings();
                userManager.SetUser(value);
            }
        }

        private static AppUser RuntimeActiveUser = new AppUser();
        #endregion

        #region ServerEndPoint
        public static string SocketServerEndPoint = "https://websocket.platform.example/socket.io/";
        public const string devServerURL = "https://api.dev.platform.example";
        public const string serverURL = "https://api.platform.example";
        public static string virtualRoomId = null;
        public static bool isVirtualRoomHost = false;
        public static bool IsSitePrep = false;
        public static GameObject VirutalRoomHolder;


        /// <summary>
        /// The order is custom, then dev, then prod. Any environment other than Custom or Dev,
        /// including a missing FusionInfo, resolves to the prod URL.
        /// </summary>
        public static string ServerEndPoint
        {
            get
            {

                try
                {
                    if (IsCustom())
                    {
                        return customServerEndPoint;
                    }
                }
                catch (Exception)
                {

                }
                if (IsInDev())
                {
                    return devServerURL;
                }
                return serverURL;
            }
            // Any assignment switches FusionInfo to the Custom environment and sets
            // IsCustomServer, so later reads always take the custom branch.
            set
            {
                if (SingletonScriptableObject<FusionInfo>.Instance)
                {
                    SingletonScriptableObject<FusionInfo>.Instance.Environment = SELVEVIKEnvironment.Custom;
                    SingletonScriptableObject<FusionInfo>.Instance.CustomServer = value;
                }
                IsCustomServer = true;
                customServerEndPoint = value;
                Debug.Log("Setting server URL " + customServerEndPoint);
            }
        }

        public static bool IsInProd()
        {
            return SingletonScriptableObject<FusionInfo>.Instance != null && SingletonScriptableObject<FusionInfo>.Instance.Environment == SELVEVIKEnvironment.Prod;
        }

        public static bool IsInDev()
        {
            return SingletonScriptableObject<FusionInfo>.Instance != null && SingletonScriptableObject<FusionInfo>.Instance.Environment == SELVEVIKEnvironment.Dev;
        }

        public static bool IsCustomServer = false;
        public static string customServerEndPoint = "";

        /// <summary>
        /// This check has a side effect: in the Custom environment it assigns ServerEndPoint, which
        /// copies FusionInfo.CustomServer into customServerEndPoint and logs it on every call.
        /// </summary>
        private static bool IsCustom()
        {
            try
            {
                if (SingletonScriptableObject<FusionInfo>.Instance != null && SingletonScriptableObject<FusionInfo>.Instance.Environment == SELVEVIKEnvironment.Custom)
                {
                    ServerEndPoint = SingletonScriptableObject<FusionInfo>.Instance.CustomServer;
                    return true;
                }
                return IsCustomServer;
            }
            catch (Exception)
            {
            }
            return IsCustomServer;
        }
        #endregion

        #region Workspace
        private static ScriptableVariable<Workspace> runtimeWorkspace;
        private static void ValidateRuntimeWorkspace()
        {
            if (runtimeWorkspace != null) return;
            GlobalScriptableData.TryToGetScriptableVariable("Active Workspace", out runtimeWorkspace);
        }

        public static Workspace RuntimeWorkspace
        {
            get
            {
                ValidateRuntimeWorkspace();
                return runtimeWorkspace.Value;
            }
            set
            {
                ValidateRuntimeWorkspace();
                // Only Name is taken from the new value. DisplayName is kept from the current
                // workspace, and listeners are not notified. It throws if either the new value or
                // the current value is null.
                runtimeWorkspace.SetWithoutNotify(new Workspace(value.Name, runtimeWorkspace.Value.DisplayName));
            }
        }
        #endregion

        #region DeviceId
        private static string deviceId = "";

        public static string DeviceID
        {
            get
            {
                // The identifier is cached after the first successful read. If the read throws, it
                // stays empty and is retried on the next access.
                if (string.IsNullOrEmpty(deviceId))
                {
                    try
                    {
                        // The "_sdk" suffix keeps the SDK's device identifier distinct from the
                        // raw hardware identifier.
                        deviceId = SystemInfo.deviceUniqueIdentifier + "_sdk";
                    }
                    catch (Exception)
                    {
                    }
                }
                return deviceId;
            }
            set
            {
                deviceId = value;
            }
        }
        #endregion

        public static bool IsSDK
        {
            get
            {
                return true;
            }
        }

        #region ActiveWorkspace
        /// <summary>
        /// Always lower-cased, so callers comparing workspace names must use lower case too.
        /// </summary>
        public static string ActiveWorkspace
        {
            get
            {
                if (IsInEditor() && SingletonScriptableObject<FusionInfo>.Instance != null)
                {
                    return SingletonScriptableObject<FusionInfo>.Instance.Workspace.Name.ToLower();
                }
                return RuntimeWorkspace.Name.ToLower();
            }
        }
        #endregion

        #region ApplicationToken
        public static string ApplicationToken
        {
            get
            {
                if (IsInEditor() && SingletonScriptableObject<FusionInfo>.Instance != null)
                {
                    return SingletonScriptableObject<FusionInfo>.Instance?.Token;
                }
                return RuntimeApplicationToken;
            }
            set => RuntimeApplicationToken = value;
        }

        public static string RuntimeApplicationToken = "";
        #endregion

        #region ProjectToken
        public static string ProjectKey
        {
            get
            {
                // Unlike ApplicationToken, this does not fall back to the runtime value when
                // FusionInfo is missing in the editor; it returns null instead.
                if (IsInEditor())
                {
                    return SingletonScriptableObject<FusionInfo>.Instance?.ProjectToken;
                }
                return RuntimeProjectRef;
            }
        }

        public static string RuntimeProjectRef = "";
        #endregion

        public static bool IsClosing3DScene { get; set; }

        public static string LogoPath
        {
            get
            {
                if (DigitalTwinProcedure != null)
                {
                    return DigitalTwinProcedure.LogoPath;
                }
                return null;
            }
        }

        public static float Score = 100.0f;

        public static bool IsWaitingForInteraction = false;

        #region IsInEditor
        public static bool IsInEditor()
        {
            return StaticFunctions.IsInEditor();
        }
        #endregion

        public static bool IsBigLayout
        {
            get
            {
                return SELVEVIK.Tools.Functions.IsBigLayout();
            }
        }

        #region PlatformDetection
        /// <summary>
        /// These platform checks are fixed for the desktop build, so IsTablet and IsSmallMobile
        /// always return false here.
        /// </summary>
        public static bool IsDesktop()
        {
            return true;
        }

        public static bool IsWebGl()
        {
            return false;
        }

        public static bool IsMobile()
        {
            return false;
        }

        public static bool IsHeadset()
        {
            return false;
        }
        public static bool IsHololens()
        {
            return false;
        }
        public static bool IsTablet()
        {
            return IsMobile() && IsBigLayout;
        }
        public static bool IsSmallMobile()
        {
            return IsMobile() && !IsBigLayout;
        }
        #endregion

        public static string PathToFusion
        {
            get
            {
                return StaticFunctions.PathToFusion();
            }
        }

        public static string getDeviceType()
        {
            return "Windows";
        }

        public static string GetSessionDeviceType()
        {
            string deviceType = null;
            deviceType = SystemInfo.deviceType.ToString();
            // Unity's device type enum has no "n/a" member, so this branch can only match if
            // ToString produces that text.
            if (deviceType == "n/a")
            {
                Debug.LogWarning("Couldn't get device type!");
                deviceType = null;
            }
            return deviceType;
        }

        /// <summary>
        /// Keeps only the part after '@' when there is exactly one '@'. For example, "a@123" gives
        /// "123", while "a@b@c" and "123" are returned unchanged.
        /// </summary>
        public static string getVirtualRoomIdNum()
        {
            if (virtualRoomId == null)
            {
                return null;
            }
            string roomId = virtualRoomId;
            string[] splitted = roomId.Split('@');
            if (splitted.Length == 2)
            {
                roomId = splitted[1];
            }
            return roomId;
        }

        public static void Reset()
        {
            Debug.Log("OnReset");
            ActiveFolder = ActiveFolderDefault;
            // This goes through the property setter, so the auto procedure is cleared as well.
            ActiveProcedure = null;
            NewFolderTarget = "";
            IsPreviewingProcedure = false;
        }

        public static List<XR.SceneRoot> AllSceneRoots = new List<XR.SceneRoot>();
        /// <summary>
        /// The assignment order matters: ActiveProcedure must be set before autoProcedure, because
        /// setting it to null clears autoProcedure.
        /// </summary>
        public static void SetAutoProcedure(Procedure procedure, bool onlySubProcedure = true)
        {
            ApplicationConfig.ActiveProcedure = procedure;
            ApplicationConfig.autoProcedure = procedure;
            ApplicationConfig.ForceShowSelectModesWindow = true;
            ApplicationConfig.RestrictedToSubProcedure = onlySubProcedure;
        }

        public static void InvokeOn3DClose()
        {
            on3DClose?.Invoke();
        }

        public static void invokeGetMeshes(GameObject g)
        {
            var gos = new List<GameObject>();
            gos.Add(g);
            invokeGetMeshes(gos);
        }

        public static void invokeGetMeshes(List<GameObject> g)
        {
            OnGetMeshes?.Invoke(g);
        }

        #region Moved from the global copy
        // Members callers use that only the global ApplicationConfig (src/ApplicationConfig.cs) held; that
        // copy is left out, since this one is built.
        public static bool IsLoggedIn = false;
        public static bool IsStreamMode = false;
        public static bool IsStreamFlipped = false;
        public static string _deviceGUID = "";
        /// <summary>
        /// Gets and sets the id of the current session.
        /// </summary>
        /// <remarks>Everyone in the same session will have the same <see cref="SessionId"/>. </remarks>
        public static string SessionId = "";
        /// <summary>
        /// Set only by CreateSessionId, so a session id assigned directly leaves this false.
        /// </summary>
        public static bool WasSessionSet = false;
        /// <summary>
        /// Creates an unique id for the current session.
        /// </summary>
        public static void CreateSessionId()
        {
            WasSessionSet = true;
            // Format "N" gives 32 hex digits with no hyphens.
            SessionId = System.Guid.NewGuid().ToString("N");
        }
        /// <summary>
        /// The generated id of the current device. 
        /// </summary>
        /// <remarks>
        /// <paramref name="DeviceGUID"/> is an int conversion of the <paramref name="DeviceId"/>.
        /// </remarks>
        public static string DeviceGUID
        {
            get
            {
                // Derived lazily from DeviceId and then cached; an empty value assigned later is
                // derived again on next read.
                if (string.IsNullOrEmpty(_deviceGUID))
                {
                    _deviceGUID = Functions.StringToInt(DeviceId, true);
                }
                return _deviceGUID;

            }
            set
            {
                _deviceGUID = value;
            }
        }
        public static bool ShowRecordingTool = true;
        public static bool ShowExitBtns = true;
        public static string DevServerEndPoint = "https://api.dev.service.example";
        public static string ProdServerEndPoint = "https://api.service.example";
        public static string HPProdServerEndPoint = "https://partner-api.service.example";
        public static SystemMode SystemMode = SystemMode.Interact;
        public static string VersionFilename = "ver";
        public static string AutoVersionFileName = "autover";
        public static int MajorVer = 25;
        public static int MinorVer = 0;

        public static bool ErrorPopups = false;
        public static string _deviceId = "";

        /// <summary>
        /// Provides a unique id of the device in play. 
        /// </summary>
        public static string DeviceId
        {
            get
            {
                // Falls back to Unity's device identifier only while no id has been set.
                if (string.IsNullOrEmpty(_deviceId))
                {
                    //If you dont have an _deviceId generate one
                    _deviceId = SystemInfo.deviceUniqueIdentifier;
                }
                return _deviceId;
            }
        }
        public static bool SkipValidationForSignup = false;
        public static string SignUpValidationId = null;
        public static bool isBetaBuild
        {
            get {
                return BuildParameters.Instance.IsBeta;
            }
        }

        public static bool usingSSO
        {
            get
            {
                return BuildParameters.Instance.IsUsingSSO;
            }
            set
            {
                BuildParameters.Instance.IsUsingSSO = value;
            }
        }
        public static string ConversationID { get; set; }
        public static void Init()
        {
        }
        /// <summary>
        /// Maps EXIF orientation to degrees of rotation; mirror flags are not kept, and unknown values
        /// give 0.
        /// </summary>
        public static int GetExifOrinantation(ExifLib.ExifOrientation ExifID)
        {
            int ExifInt = 0;
            switch (ExifID)
            {
                case ExifLib.ExifOrientation.Undefined:
                case ExifLib.ExifOrientation.Horizontal:
                case ExifLib.ExifOrientation.MirrorHorizontal:
                default:
                    {
                        ExifInt = 0;
                        break;
                    }
                case ExifLib.ExifOrientation.Rotate180:
                case ExifLib.ExifOrientation.MirrorVertical:
                    {
                        ExifInt = 180;
                        break;
                    }
                case ExifLib.ExifOrientation.MirrorHorizontalAndRotateLeft:
                case ExifLib.ExifOrientation.RotateRight:
                    {
                        ExifInt = -90;
                        break;
                    }
                case ExifLib.ExifOrientation.MirrorHorizontalAndRotateRight:
                case ExifLib.ExifOrientation.RotateLeft:
                    {
                        ExifInt = 90;
                        break;
                    }
            }

            return ExifInt;
        }
        /// <summary>
        /// Compares by string equality, so a trailing slash or case change in ServerEndPoint makes both
        /// checks false.
        /// </summary>
        public static bool IsDev()
        {
            return ServerEndPoint == DevServerEndPoint;
        }

        public static bool IsProd()
        {
            return ServerEndPoint == ProdServerEndPoint;
        }
        #endregion
    }
}
