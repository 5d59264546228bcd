using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Net;
using System.Net.Sockets;
using Backend;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// What the scenes and the company's servers give the jobs of part 029's files E to L: the backend
/// and socket stand-ins on this machine with the app pointed at them, a signed-in session, the
/// scene's viewers and controllers managers, and the user's clicks.
/// </summary>
internal static class Part029ELHost
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>The scene's assets by name and kind: one file each, shared by every reference.</summary>
    private static readonly Dictionary<string, ScriptableObject> assets = new Dictionary<string, ScriptableObject>();
    private static readonly Dictionary<Type, Type> kinds = new Dictionary<Type, Type>();
    private static ModuleBuilder assetModule;

    static Part029ELHost()
    {
        UnityEngine.StandIn.Player.Resetting += assets.Clear;
    }

    /// <summary>
    /// The asset the scene names <paramref name="name"/> (a field's name) of the kind: made the
    /// first time, with its own references set the same way, and shared after.
    /// </summary>
    public static T Asset<T>(string name) where T : ScriptableObject => (T)Asset(typeof(T), name);

    private static ScriptableObject Asset(Type type, string name)
    {
        string key = name.Replace(" ", "").ToLowerInvariant() + "|" + type.FullName;
        if (!assets.TryGetValue(key, out ScriptableObject asset) || asset == null)
        {
            // An asset that ships (the global ones) is the one the scene references.
            asset = Resources.LoadAll<ScriptableObject>("Scriptable Data").FirstOrDefault(shipped => type.IsInstanceOfType(shipped) && Key(shipped.name) == Key(name));
            if (asset != null)
            {
                return assets[key] = asset;
            }
            asset = ScriptableObject.CreateInstance(Kind(type));
            asset.name = name;
            assets[key] = asset;
            WireAssets(asset);
        }
        return asset;
    }

    /// <summary>"activeUser" and "Active User Variable" name one asset, as do "onUserJoinEvent" and "On User Join".</summary>
    private static string Key(string name)
    {
        string key = name.Replace(" ", "").ToLowerInvariant();
        foreach (string kind in new[] { "variable", "event" })
        {
            if (key.EndsWith(kind) && key.Length > kind.Length)
            {
                key = key.Substring(0, key.Length - kind.Length);
            }
        }
        return key;
    }

    /// <summary>A kind an asset can be of: the type, else a class of the project's deriving from it, else one made here.</summary>
    private static Type Kind(Type type)
    {
        if (!type.IsAbstract)
        {
            return type;
        }
        if (!kinds.TryGetValue(type, out Type kind))
        {
            kind = typeof(PermissionsManager).Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t));
            if (kind == null)
            {
                assetModule ??= AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("Part029Assets"), AssemblyBuilderAccess.Run).DefineDynamicModule("Part029Assets");
                kind = assetModule.DefineType("Asset" + kinds.Count, TypeAttributes.Public | TypeAttributes.Sealed, type).CreateType();
            }
            kinds[type] = kind;
        }
        return kind;
    }

    /// <summary>
    /// Sets every asset reference the target leaves empty (variables, services, event listeners and
    /// invokers) to the scene's asset of the field's name, as the scene file references them, and
    /// gives each UnityEvent field its (empty) event.
    /// </summary>
    public static void WireAssets(object target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(ScriptableObject); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                Type fieldType = field.FieldType;
                FieldInfo inner = fieldType.Namespace == "Frontline.ScriptableData.Events" && !typeof(UnityEngine.Object).IsAssignableFrom(fieldType)
                    ? fieldType.GetField("_event", Fields) : null;
                if (inner != null)
                {
                    object wrapper = field.GetValue(target);
                    if (wrapper == null || inner.GetValue(wrapper) as UnityEngine.Object == null)
                    {
                        field.SetValue(target, Activator.CreateInstance(fieldType, new object[] { Asset(inner.FieldType, field.Name) }));
                    }
                }
                else if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && field.GetValue(target) as UnityEngine.Object == null)
                {
                    field.SetValue(target, Asset(fieldType, field.Name));
                }
                else if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && field.GetValue(target) == null)
                {
                    // The serializer never leaves a UnityEvent empty.
                    field.SetValue(target, Activator.CreateInstance(fieldType));
                }
            }
        }
    }

    /// <summary>A scene object with the component, its asset references set, awake.</summary>
    public static T Scene<T>(string name, Transform parent = null) where T : Component
    {
        T component = Inactive<T>(name, parent);
        WireAssets(component);
        component.gameObject.SetActive(true);
        return component;
    }


    /// <summary>
    /// The backend stand-in from its seed, with the app's server choice set to it (the Custom
    /// entry) and GenericNetwork handed what the start hands it; signed out.
    /// </summary>
    public static BackendHost StartBackend()
    {
        var backend = new BackendHost(null, "");
        backend.Start(TestHost.FreePort());
        ApplicationConfig.ServerEndPoint = backend.Address;
        ApplicationConfig.ApplicationToken = "";
        ApplicationConfig.ActiveDomain = "";
        ApplicationConfig.IsLoggedAsGuest = false;
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        return backend;
    }

    /// <summary>The socket server stand-in on this machine, with the app's socket address set to it.</summary>
    public static SocketServer.SocketServerHost StartSocketServer()
    {
        var server = new SocketServer.SocketServerHost();
        server.Start(TestHost.FreePort());
        ApplicationConfig.SocketServerEndPoint = server.Address + "socket.io/";
        return server;
    }

    /// <summary>The scene's socket manager, connected to the socket stand-in (the signed-in user's room joined).</summary>
    public static SocketNetworkManager NewSocketManager()
    {
        var socket = Inactive<SocketNetworkManager>("Socket Network Manager");
        socket.InitiateSocketOnStart = true;
        WireAssets(socket);
        socket.gameObject.SetActive(true);
        Xunit.Assert.True(UnityEngine.StandIn.Player.RunUntil(() => socket.isConnected, 3000));
        return socket;
    }

    /// <summary>
    /// The main scene's call managers: the socket manager (connected), the conference app with its
    /// media socket manager, the call manager (no call on) and the remote connection interface.
    /// </summary>
    public static RemoteConnectionManager NewCallManagers()
    {
        if (UnityEngine.Object.FindObjectOfType<SocketNetworkManager>() == null)
        {
            NewSocketManager();
        }
        var conference = Inactive<ConferenceApp>("Conference App");
        conference.RemoteSupportManagerRef = Scene<RemoteSupportManager>("Remote Support Manager");
        WireAssets(conference);
        conference.gameObject.SetActive(true);
        Asset<ScriptableVariable<SupportRoomData>>("activeSupportRoomData").Value = new SupportRoomData();
        new GameObject("Remote Connection Interface").AddComponent<RemoteConnectionInterface>();
        return Scene<RemoteConnectionManager>("Remote Connection Manager");
    }

    /// <summary>
    /// The seed user signed in to the workspace, as a saved session gives it: the app holds the
    /// session's token, the user and the workspace (the active workspace asset too).
    /// </summary>
    public static AppUser SignIn(BackendHost backend, string email, string workspace)
    {
        JObject user = backend.Store.UserByEmail(email);
        ApplicationConfig.ApplicationToken = backend.Store.NewSession(user, workspace);
        ApplicationConfig.ActiveDomain = workspace;
        Asset<ScriptableVariable<SELVEVIK.Data.Workspace>>("activeWorkspace").Value =
            new SELVEVIK.Data.Workspace(workspace, (string)backend.Store.Workspace(workspace)["WorkspaceDisplayedName"]);
        ApplicationConfig.ActiveUser = JsonConvert.DeserializeObject<AppUser>(backend.Store.Public(user, workspace).ToString());
        return ApplicationConfig.ActiveUser;
    }

    /// <summary>The scene's viewers manager, with the prefabs and scene viewers it is given.</summary>
    public static ViewersManager NewViewersManager(IEnumerable<Viewer> prefabs = null, IEnumerable<Viewer> sceneViewers = null)
    {
        var managerObject = new GameObject("Viewers Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<ViewersManager>();
        TestHost.SetField(manager, "prefabs", new List<Viewer>(prefabs ?? new Viewer[0]));
        TestHost.SetField(manager, "sceneViewers", new List<Viewer>(sceneViewers ?? new Viewer[0]));
        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>The scene's UI manager holding the controllers, over the main canvas.</summary>
    public static SceneUIManager NewSceneUIManager(Canvas mainCanvas, params FrontlineUIController[] controllers)
    {
        var managerObject = new GameObject("Scene UI Manager");
        managerObject.SetActive(false);
        var manager = managerObject.AddComponent<SceneUIManager>();
        TestHost.SetField(manager, "mainCanvas", mainCanvas);
        TestHost.SetField(manager, "controllers", new List<FrontlineUIController>(controllers));
        TestHost.WireEvents(manager);
        managerObject.SetActive(true);
        return manager;
    }

    /// <summary>A component on a new inactive object, to be wired before it wakes.</summary>
    public static T Inactive<T>(string name, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        gameObject.transform.SetParent(parent, false);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The general popup prefab: title, message, device id, input field and its three buttons, as
    /// the popups canvas spawns it.
    /// </summary>
    public static GeneralMessagePopupViewer NewMessagePopupPrefab()
    {
        var popup = Inactive<GeneralMessagePopupViewer>("General Message Popup");
        Transform root = popup.transform;
        GameObject holder = TestHost.Child("Device ID Holder", root);
        TestHost.SetField(popup, "deviceIDHolder", holder);
        TestHost.SetField(popup, "deviceID", TestHost.Child("Device ID", holder.transform).AddComponent<FrontlineText>());
        TestHost.SetField(popup, "title", TestHost.Child("Title", root).AddComponent<FrontlineText>());
        TestHost.SetField(popup, "message", TestHost.Child("Message", root).AddComponent<FrontlineText>());
        foreach (string name in new[] { "confirmationButton", "declineButton", "closeButton" })
        {
            var button = Inactive<FrontlineButton>(name, root);
            button.textRef = TestHost.Child("Text", button.transform).AddComponent<FrontlineText>();
            button.gameObject.SetActive(true);
            TestHost.SetField(popup, name, button);
        }
        var field = Inactive<FrontlineInputField>("Input Field", TestHost.Child("Input Holder", root).transform);
        field.textComponent = TestHost.Child("Text", field.transform).AddComponent<FrontlineText>();
        field.placeholder = TestHost.Child("Placeholder", field.transform).AddComponent<FrontlineText>();
        field.gameObject.SetActive(true);
        TestHost.SetField(popup, "inputfield", field);
        return Prefab(popup);
    }

    /// <summary>The popups canvas and its manager: a content child and a background button.</summary>
    public static PopupWindowsManager NewPopupWindows()
    {
        var canvas = new GameObject("Popups Canvas", typeof(RectTransform), typeof(CanvasGroup)).AddComponent<Canvas>();
        TestHost.Child("Content", canvas.transform);
        var manager = Inactive<PopupWindowsManager>("Popup Windows Manager");
        TestHost.SetField(manager, "popupsCanvas", canvas);
        TestHost.SetField(manager, "backgroundButton", TestHost.Child("Background", canvas.transform).AddComponent<UnityEngine.UI.Button>());
        TestHost.WireEvents(manager);
        manager.gameObject.SetActive(true);
        return manager;
    }

    /// <summary>The component's object made a prefab, active as prefabs are kept.</summary>
    public static T Prefab<T>(T component) where T : Component
    {
        UnityEngine.StandIn.Player.AsPrefab(component.gameObject);
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>A left click on the object, as the event system gives it.</summary>
    public static void Click(GameObject target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }
}
