/*
 * Static, app-wide state shared across scenes: the signed-in user, the active procedure, project
 * and folder, session and device ids, server endpoints, version numbers and build flags. Several
 * members store nothing themselves: ActiveProcedure forwards to SELVEVIK.Static.ApplicationConfig,
 * the build flags read and write the BuildParameters asset, and ActiveProject fetches a scriptable
 * variable the first time it is used. IsBigLayout, DeviceId and DeviceGUID work out their value on
 * first read and then keep it. Reset puts the folder, procedure and preview state back to their
 * starting values.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Teldazo.Data;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;

public class ApplicationConfig
{
    /// <summary>
    /// Setting the user through this property keeps _ActiveUserShort in step with it. Writing the
    /// public _ActiveUser field directly skips that sync.
    /// </summary>
    public static AppUser ActiveUser
    {
        get
        {
            return _ActiveUser;
        }
        set
        {
            _ActiveUser = value;
            _ActiveUserShort = (AppUserShort)_ActiveUser;
        }
    }
    public static bool IsLoggedAsGuest = false;
    public static bool IsLoggedIn = false;

    /// <summary>
    /// Both user fields start as empty instances rather than null, so reads made before login find
    /// an object.
    /// </summary>
    public static AppUser _ActiveUser = new AppUser();
    public static AppUserShort _ActiveUserShort = new AppUserShort();
    public static int ActiveProcedureId = -1;

    public static Procedure DigitalTwinProcedure = new Procedure();
    static Procedure _activeProcedure;

    /// <summary>
    /// ActiveFolder starts equal to ActiveFolderDefault, and Reset copies the default back into it.
    /// </summary>
    public static string ActiveFolder = "root";
    public static string ActiveFolderDefault = "root";
    public static SELVEVIK.Data.Folder ActiveFolderRef;
    public static string NewFolderTarget; 
    public static float ScreenSize = 5;
    public static float MinBigLayoutScreenSize = 8;
    /// <summary>
    /// Worked out once on first read and cached in isBigLayout. Changing MinBigLayoutScreenSize
    /// afterwards has no effect. The first read also overwrites ScreenSize with the measured
    /// diagonal.
    /// </summary>
    public static bool IsBigLayout
    {
        get
        {
            if (isBigLayout == null)
            {
                ScreenSize = Functions.DeviceDiagonalSizeInInches();
                Debug.Log("Device name: " + SystemInfo.deviceName + ", model: " + SystemInfo.deviceModel);
                // Devices whose lower-cased model string matches this check get the small layout
                // whatever their size.
                if (SystemInfo.deviceModel.ToLower().Contains("iphone") == true)
                {
                    isBigLayout = false;
                }
                else
                {
                    // The comparison is strict. A 10.2-inch diagonal gives true, while a 6.1-inch
                    // or an exactly 8-inch diagonal gives false.
                    isBigLayout = (ScreenSize > MinBigLayoutScreenSize);
                }
            }
            // Cannot be null here, because both branches above assign a value.
            return (bool)isBigLayout;
        }
    }
    public static string ProjectRef = "General";

    public static bool IsPreviewingProcedure = false;
    public bool IsSwitchWorkspace = false;

    public static bool IsStreamMode = false;
    public static bool IsStreamFlipped = false;
    public static bool IsSitePrepActivated = false;
    public static bool IsRemoteStreamInstance = false;

    public static string _deviceGUID = "";
    /// <summary>
    /// Null means the layout has not been decided yet.
    /// </summary>
    static bool? isBigLayout = null;
    /// <summary>
    /// Gets and sets the id of the current session.
    /// </summary>
    /// <remarks>Everyone in the same session will have the same <see cref="SessionId"/>. </remarks>
    public static string SessionId = "";
    public static bool WasSessionSet = false;
    /// <summary>
    /// Creates an unique id for the current session.
    /// </summary>
    public static void CreateSessionId()
    {
        WasSessionSet = true;
        // The "N" format produces 32 hex digits without hyphens.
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
        // Derived lazily from DeviceId and cached. Setting an empty string through the setter
        // makes the next read derive the value again.
        get
        {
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

    /// <summary>
    /// Starts equal to ProdServerEndPoint, so IsProd() returns true and IsDev() returns false until
    /// this is reassigned.
    /// </summary>
    public static string ServerEndPoint = "https://api.service.example";


    /// <summary>
    ///Dynamic property that is updated based on the server it is communicating with
    /// </summary>
    public static string SocketServerEndPoint { get; set; } = "https://websocket.service.example/socket.io/";

    public static string DevServerEndPoint = "https://api.dev.service.example";
    /// <summary>
    /// Holds the same value as ProdSocketServerEndPoint. GetDefaultConferenceAppSocketEndPoint
    /// returns this field.
    /// </summary>
    public static string DefaultSocketServerEndPoint = "https://socket.service.example/socket.io/";
    public static string DevSocketServerEndPoint = "https://socket-dev.service.example/socket.io/";
    public static string ProdSocketServerEndPoint = "https://socket.service.example/socket.io/";
    public static string DemoServerEndPoint = "https://api.demo.service.example";
    public static string ProdServerEndPoint = "https://api.service.example";
    public static string HPProdServerEndPoint = "https://partner-api.service.example";
    public static string HPDevServerEndPoint = "https://partner-api.dev.service.example";
    public static List<Folder> ProjectFolders = new List<Folder>();
    public static string ActiveDomain = "";



    public static SystemMode SystemMode = SystemMode.Interact;

    public static string MainMenuSceneName = "MainMenu";
    public static string EditorSceneName = "Editor";

    public static string ApplicationToken = "";

    public static bool VrState = false;

    public static string VersionFilename = "ver";
    public static string AutoVersionFileName = "autover";
    public static int VersionId = 1;
    public static int MajorVer = 25;
    public static int MinorVer = 0;

    public static bool ErrorPopups = false;

    public static string _deviceId = "";

    /// <summary>
    /// Provides a unique id of the device in play. 
    /// </summary>
    public static string DeviceId
    {
        // Reads SystemInfo.deviceUniqueIdentifier on first access and caches it. There is no
        // setter, but the public _deviceId field can be written directly.
        get
        {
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
    public static string virtualRoomId = null;
    public static bool isVirtualRoomHost = false;

    //Build Type Settings
    public static bool isProdBuild
    {
        get
        {
            return BuildParameters.Instance.IsProdBuild;
        }
        set
        {
            BuildParameters.Instance.IsProdBuild = value;
        }
    }

    public static bool isBetaBuild
    {
        get {
            return BuildParameters.Instance.IsBeta;
        }
    }

    public static bool isHPBuild
    {
        get
        {
            return BuildParameters.Instance.IsHPBuild;
        }
        set
        {
            BuildParameters.Instance.IsHPBuild = value;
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
    public static TimeZoneInfo LocalTimeZoneInfo = TimeZoneInfo.Local;
    public static double LocalTimeZoneDiff;

    public static Texture2D ActiveCamFeed;

    static ScriptableVariable<Project> _activeProject;

    public delegate void JoinRoomDeep(SupportRoomData s);

    public static event JoinRoomDeep OnJoinRoomDeep;

    public static string ConversationID { get; set; }


    /// <summary>
    /// Setting ActiveProcedure to null goes through the forwarding property, so it also clears the
    /// procedure held by SELVEVIK.Static.ApplicationConfig.
    /// </summary>
    public static void Reset()
    {
        ActiveFolder = ActiveFolderDefault;
        ActiveProcedure = null;
        NewFolderTarget = "";
        IsPreviewingProcedure = false;
    }
    public static void Init()
    {
    }

    public static string FullVer;
    /// <summary>
    /// Returns the same fixed string on every platform.
    /// </summary>
    public static string getDeviceType()
    {
        return "Windows";
    }

    /// <summary>
    /// Maps an EXIF orientation to a rotation in degrees and drops any mirroring. RotateRight and
    /// MirrorHorizontalAndRotateLeft give -90, RotateLeft and MirrorHorizontalAndRotateRight give
    /// 90, Rotate180 and MirrorVertical give 180, and every other value, including unlisted ones,
    /// falls to 0.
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
    /// This and IsProd compare strings exactly. With any other endpoint, such as the demo or
    /// partner ones, both return false.
    /// </summary>
    public static bool IsDev()
    {
        return ServerEndPoint == DevServerEndPoint;
    }

    public static bool IsProd()
    {
        return ServerEndPoint == ProdServerEndPoint;
    }

    public static string GetDefaultConferenceAppSocketEndPoint { get { return DefaultSocketServerEndPoint; } }

    /// <summary>
    /// Forwards to the static in SELVEVIK.Static, so both classes share one active procedure.
    /// </summary>
    public static Procedure ActiveProcedure
    {
        get
        {
            return SELVEVIK.Static.ApplicationConfig.ActiveProcedure;
        }
        set
        {
            SELVEVIK.Static.ApplicationConfig.ActiveProcedure = value;
        }
    }

    /// <summary>
    /// Both accessors first make sure the backing scriptable variable has been fetched, then use
    /// its Value.
    /// </summary>
    public static Project ActiveProject
    {
        get
        {
            ValidateActiveProject();
            return _activeProject.Value;
        }
        set
        {
            ValidateActiveProject();
            _activeProject.Value = value;
        }
    }
    /// <summary>
    /// The lookup is repeated on each access for as long as _activeProject is still null.
    /// </summary>
    private static void ValidateActiveProject()
    {
        if (_activeProject == null)
        {
            GlobalScriptableData.TryToGetScriptableVariable("Active Project", out _activeProject);
        }
    }
}
