using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// What a scene does for the tests: serialized fields set by name, UI children and assets as the
/// scene holds them, event assets made for every event field a component leaves empty, the errors
/// the engine logs, and the company backend's stand-in run in this process.
/// </summary>
internal static class TestHost
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    /// <summary>
    /// Each run of the player is a new start of the program: no user is signed in yet, whatever an
    /// earlier test's sign-in left in the session's statics.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void EachRunStartsSignedOut()
    {
        // The internet check pings, and the call's media socket is, this machine, as the start sets them.
        Environment.SetEnvironmentVariable("FRONTLINE_PING_HOST", "127.0.0.1");
        Environment.SetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL", "http://127.0.0.1:5100/socket.io/");
        // The stand-ins' servers answer on pool threads while the test's thread runs the frames; on a
        // machine of two cores the pool would add its threads only slowly, and an answer would miss
        // a timeout counted in frames.
        System.Threading.ThreadPool.SetMinThreads(32, 32);
        // The twins' index (DigitalTwinDataBase) takes its folder once, when first touched: this
        // run's own, emptied at each start as each test's data folder is a fresh one.
        string twinsIndex = Path.Combine(Path.GetTempPath(), "FrontlineTests", Guid.NewGuid().ToString("N"));
        string dataFolder = UnityEngine.StandIn.Player.PersistentDataPath;
        UnityEngine.StandIn.Player.PersistentDataPath = twinsIndex;
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Frontline.Modules.WELSANIA.DigitalTwinDataBase).TypeHandle);
        UnityEngine.StandIn.Player.PersistentDataPath = dataFolder;
        UnityEngine.StandIn.Player.Resetting += () =>
        {
            if (Directory.Exists(twinsIndex))
            {
                Directory.Delete(twinsIndex, true);
            }
            SELVEVIK.Static.ApplicationConfig.IsLoggedIn = false;
            SELVEVIK.Static.ApplicationConfig.IsLoggedAsGuest = false;
            SELVEVIK.Static.ApplicationConfig.ApplicationToken = "";
            PopupDialogManager.IsPopupOpen = false;
            PopupDialogManager.QeueItems.Clear();
            typeof(SELVEVIK.Modules.Popups.PopupsHolder).GetField("hasInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            SELVEVIK.RuntimeManagment.ProcedureModsManager.AvailableProceduresMods = new ThreeDProceduresMod[0];
            SELVEVIK.RuntimeManagment.ProcedureModsManager.ActiveMod = new ThreeDProceduresMod();
            // A twin's interactions an earlier run asked for and never got no longer hold back a 3D start.
            typeof(Frontline.Utils.KnowledgeBase.KnowledgebaseUtils).GetProperty("DoneSettingCustomInteractionData").SetValue(null, true);
            // The clip encoders that earlier runs' scenes subscribed are gone with their scenes.
            WebmCreator.OnHaveAllFrames = null;
            foreach (string checkedAtStart in new[] { "versionChecked", "isCheckedForUpdates" })
            {
                typeof(LoginManager).GetField(checkedAtStart, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
            }
        };
    }

    /// <summary>
    /// Sets a serialized field by name, declared on the target's type or a base, as the scene file
    /// does.
    /// </summary>
    public static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    public static T Get<T>(object target, string name)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return (T)field.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>
    /// A UI child of the parent, as the scene's hierarchy holds it.
    /// </summary>
    public static GameObject Child(string name, Transform parent, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// A new asset of the type, named as the project's asset is when a name is given.
    /// </summary>
    public static T Asset<T>(string name = null) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        if (name != null)
        {
            asset.name = name;
        }
        return asset;
    }

    /// <summary>
    /// The errors and exceptions the engine logs from now on.
    /// </summary>
    public static List<string> CollectErrors()
    {
        var errors = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                errors.Add(condition);
            }
        };
        return errors;
    }

    /// <summary>
    /// Gives each empty event listener or invoker field of the target a new event asset, as the
    /// scene's references would; returns the assets by field name.
    /// </summary>
    public static Dictionary<string, ScriptableObject> WireEvents(object target)
    {
        var assets = new Dictionary<string, ScriptableObject>();
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                Type fieldType = field.FieldType;
                if (fieldType.Namespace != "Frontline.ScriptableData.Events" || HasAsset(field.GetValue(target)))
                {
                    continue;
                }
                string name = fieldType.Name.Split('`')[0];
                if (name != "ScriptableEventListener" && name != "ScriptableEventInvoker")
                {
                    continue;
                }
                Type eventType = fieldType.GetField("_event", Fields).FieldType;
                var asset = ScriptableObject.CreateInstance(eventType) ?? throw new InvalidOperationException($"no asset of {eventType} for {field.Name}");
                field.SetValue(target, Activator.CreateInstance(fieldType, new object[] { asset }));
                assets[field.Name] = asset;
            }
        }
        return assets;
    }

    private static bool HasAsset(object wrapper)
    {
        return wrapper != null && wrapper.GetType().GetField("_event", Fields)?.GetValue(wrapper) != null;
    }

    public static void Raise<T>(ScriptableObject asset, T value) => ((ScriptableEvent<T>)asset).Event?.Invoke(value);

    public static void Raise(ScriptableObject asset) => ((ScriptableEvent)asset).Event?.Invoke();

    /// <summary>
    /// A session of the seed's user in workspace "acme" on the backend's stand-in, as signing in
    /// gives one, handed GenericNetwork by the start's UI core layer.
    /// </summary>
    public static void WireGenericNetwork(Backend.BackendHost backend, string userId)
    {
        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = backend.Address;
        SELVEVIK.Static.ApplicationConfig.ApplicationToken = backend.Store.NewSession(backend.Store.UserById(userId), "acme");
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace("acme", "acme");
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
    }

    public static void UnwireGenericNetwork()
    {
        GenericNetwork.RunCoroutine = null;
        GenericNetwork.GetServerEndPoint = null;
        GenericNetwork.GetApplicationToken = null;
        GenericNetwork.GetDeviceID = null;
        GenericNetwork.GetActiveWorkspace = null;
        GenericNetwork.GetActiveProjectIdentifier = null;
    }

    /// <summary>
    /// What the immersive room scene opens over: the signed-in user and the main menu's socket (to
    /// this machine, not connected), which the room's avatar sends name each frame.
    /// </summary>
    public static void SignedInWithSocket()
    {
        Program.Asset<ScriptableVariable<AppUser>>("activeUser").Value = new AppUser { id = "u-ana", Name = "Ana" };
        Program.Asset<ScriptableVariable<BestHTTP.SocketIO.Socket>>("activeSocket").Value = new BestHTTP.SocketIO.SocketManager(
            new Uri("http://127.0.0.1:" + FreePort() + "/socket.io/"), new BestHTTP.SocketIO.SocketOptions { AutoConnect = false }).Socket;
    }

    /// <summary>
    /// The company backend's stand-in, run in this process on a free port of this machine, its store
    /// filled from the seed file (users ana@acme.test and ben@acme.test, workspaces acme and demo).
    /// </summary>
    public static Backend.BackendHost StartBackend()
    {
        var backend = new Backend.BackendHost();
        backend.Start(FreePort());
        return backend;
    }

    /// <summary>A port of this machine that no one listens on now.</summary>
    public static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The start's main menu with the twin scene loaded over it, as the knowledge base opens a twin.</summary>
    public static void LoadTwinScene()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        UnityEngine.SceneManagement.SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Program.DigitalTwinViewerSceneName, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        Player.RunFrames(3);
        TwinLoaded();
    }

    /// <summary>
    /// The twin's loading done, as its loader tells the twin scene (the scene's part that takes
    /// the twin's model and device starts then; with no twin of its own, on the scene's frame).
    /// </summary>
    public static void TwinLoaded()
    {
        Raise(Program.Asset<ScriptableEvent>("doneLoadingDigitalTwinSceneEvent"));
        Player.RunFrames(2);
    }

    /// <summary>The scene's theme manager with the shipped light theme, set.</summary>
    public static void NewThemeManager()
    {
        var managerObject = new GameObject("UI Theme Manager");
        managerObject.SetActive(false);
        SetField(managerObject.AddComponent<UIThemeManager>(), "themes", new List<Theme> { Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName) });
        managerObject.SetActive(true);
        UIThemeManager.SetTheme(UIThemeManager.LightThemeName);
    }

    /// <summary>
    /// A fresh persistent data folder for one test.
    /// </summary>
    public static string FreshDataFolder()
    {
        string path = Path.Combine(Path.GetTempPath(), "FrontlineTests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        UnityEngine.StandIn.Player.PersistentDataPath = path;
        return path;
    }

    /// <summary>
    /// A scene's object as the start's builders make one: the component on a new object, the
    /// test's settings first, then its empty asset fields given the program's shared assets of their
    /// names and its empty UI elements blank children (the builders' own completion), then woken.
    /// </summary>
    public static T SceneObject<T>(string name, Action<T> configure = null) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        configure?.Invoke(component);
        const BindingFlags builder = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(Program).GetMethod("Assets", builder).Invoke(null, new object[] { component });
        typeof(Program).GetMethod("Blank", builder).Invoke(null, new object[] { component, 0 });
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>The asset type of the project's "Active User" variable.</summary>
    public sealed class UserVariable : ScriptableVariable<AppUser>
    {
    }

    /// <summary>The permissions settings asset with its variables, as the project's asset holds them.</summary>
    public static PermissionsManager NewPermissionsManager()
    {
        var manager = ScriptableObject.CreateInstance<PermissionsManager>();
        foreach (FieldInfo field in typeof(PermissionsManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(ScriptableVariable<bool>))
            {
                field.SetValue(manager, ScriptableObject.CreateInstance<ScriptableBoolVariable>());
            }
            else if (field.FieldType == typeof(ScriptableVariable<AppUser>))
            {
                field.SetValue(manager, ScriptableObject.CreateInstance<UserVariable>());
            }
        }
        return manager;
    }
}

/// <summary>
/// What the sign-in leaves behind: the backend stand-in on this machine with a session of a seed
/// user, and the application's config pointing at it (server, token, workspace, user), as the login
/// flow sets them.
/// </summary>
internal class SignedInSession : IDisposable
{
    public SignedInSession(string email = "ana@acme.test", string workspace = "acme")
    {
        Player.Reset();
        DataFolder = TestHost.FreshDataFolder();
        Backend = TestHost.StartBackend();
        Newtonsoft.Json.Linq.JObject user = Backend.Store.UserByEmail(email);
        lock (Backend.Store)
        {
            Token = Backend.Store.NewSession(user, workspace);
            User = Backend.Store.Public(user, workspace).ToObject<AppUser>();
        }
        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = Backend.Address;
        SELVEVIK.Static.ApplicationConfig.ApplicationToken = Token;
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = workspace;
        SELVEVIK.Static.ApplicationConfig.IsLoggedAsGuest = false;
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new SELVEVIK.Data.Workspace(workspace, workspace);
        SELVEVIK.Static.ApplicationConfig.ActiveUser = User;
    }

    public Backend.BackendHost Backend { get; }

    public string Token { get; }

    public AppUser User { get; }

    public string DataFolder { get; }

    /// <summary>The stored record of a list ("items", "published", "notifications"...) by a field's value.</summary>
    public Newtonsoft.Json.Linq.JObject Find(string list, string field, string value)
    {
        lock (Backend.Store)
        {
            return Backend.Store.Find(list, record => global::Backend.Store.Is(record, field, value));
        }
    }

    /// <summary>
    /// The permissions asset the code loads, and GenericNetwork handed the session by the scene's
    /// integration layer.
    /// </summary>
    protected void WireNetwork()
    {
        Player.AddResource("Settings/Permissions Manager", TestHost.NewPermissionsManager());
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
    }

    public virtual void Dispose()
    {
        Backend.Dispose();
        TestHost.UnwireGenericNetwork();
        SELVEVIK.Static.ApplicationConfig.ApplicationToken = "";
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = "";
    }
}
