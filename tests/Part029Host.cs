using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SocketServer;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// What the scenes and the login before them do for the part 029 (R to S) tests: the company
/// backend and its socket server on this machine, a signed-in user, and the scene's asset
/// references: each scriptable variable or event field a component leaves empty gets the asset of
/// that name, one asset per name, shared by every component that names it.
/// </summary>
internal sealed class Part029Host : IDisposable
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;
    private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>();
    private static readonly MethodInfo FillDefaults = typeof(UnityEngine.Object).Assembly.GetType("UnityEngine.Serializer").GetMethod("FillDefaults", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(object) }, null);
    private static readonly MethodInfo Awaken = typeof(ScriptableObject).GetMethod("Awaken", BindingFlags.Instance | BindingFlags.NonPublic);

    public readonly Dictionary<string, ScriptableObject> Assets = new Dictionary<string, ScriptableObject>();
    public BackendHost Backend;
    public SocketServerHost Sockets;
    public readonly List<string> Errors = new List<string>();
    /// <summary>The backend's line for each request it answered: method, path, status.</summary>
    public readonly List<string> Requests = new List<string>();
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "Part029", Guid.NewGuid().ToString("N"));

    public Part029Host(bool servers = true)
    {
        Player.Reset();
        Player.PersistentDataPath = DataFolder;
        Directory.CreateDirectory(DataFolder);
        Application.logMessageReceived += OnLog;
        var permissions = ScriptableObject.CreateInstance<PermissionsManager>();
        Wire(permissions);
        Player.AddResource("Settings/Permissions Manager", permissions);
        // Nobody is signed in yet.
        ApplicationConfig.ActiveUser = new AppUser();
        ApplicationConfig.ApplicationToken = "";
        if (!servers)
        {
            return;
        }
        Backend = new BackendHost();
        Backend.Log = line => { lock (Requests) Requests.Add(line); };
        Backend.Start(TestHost.FreePort());
        Sockets = new SocketServerHost();
        Sockets.Start(TestHost.FreePort());
        Environment.SetEnvironmentVariable("FRONTLINE_SOCKET_PORT", Sockets.Port.ToString());
        Environment.SetEnvironmentVariable("FRONTLINE_MEDIA_SOCKET_URL", Sockets.Address + "socket.io/");
        ApplicationConfig.ServerEndPoint = Backend.Address;
        ApplicationConfig.SocketServerEndPoint = Sockets.Address + "socket.io/";
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            Errors.Add(condition);
        }
    }

    /// <summary>Whether the backend answered a request whose line holds the text.</summary>
    public bool Answered(string text)
    {
        lock (Requests)
        {
            return Requests.Any(line => line.Contains(text));
        }
    }

    /// <summary>Fails with every error the scripts logged, but those the test expects.</summary>
    public void AssertNoErrors(params string[] expected)
    {
        List<string> errors = Errors.Where(error => !expected.Contains(error)).ToList();
        Xunit.Assert.True(errors.Count == 0, string.Join("\n----\n", errors));
    }


    /// <summary>
    /// What the login leaves behind: the user's session token, the user and the workspace.
    /// </summary>
    public AppUser SignIn(string email, string workspace = "acme")
    {
        JObject user = Backend.Store.UserByEmail(email);
        ApplicationConfig.ApplicationToken = Backend.Store.NewSession(user, workspace);
        ApplicationConfig.ActiveUser = Backend.Store.Public(user, workspace).ToObject<AppUser>();
        ApplicationConfig.ActiveDomain = workspace;
        ApplicationConfig.RuntimeWorkspace = new Workspace(workspace, workspace);
        return ApplicationConfig.ActiveUser;
    }

    /// <summary>
    /// A new object holding the component, its fields wired by <paramref name="wire"/> and its
    /// empty asset fields filled before it wakes, as a scene loads it.
    /// </summary>
    public T Add<T>(string name, Action<T> wire = null, Transform parent = null) where T : Component
    {
        var holder = new GameObject(name, typeof(RectTransform));
        holder.SetActive(false);
        if (parent != null)
        {
            holder.transform.SetParent(parent, false);
        }
        T component = holder.AddComponent<T>();
        wire?.Invoke(component);
        Wire(component);
        holder.SetActive(true);
        return component;
    }

    /// <summary>The scene's UI theme manager with the light theme, which the app's widgets style from.</summary>
    public UIThemeManager Theme()
    {
        return Add<UIThemeManager>("UI Theme Manager", theme => TestHost.SetField(theme, "themes", new List<Theme> { Resources.Load<Theme>("Themes/" + UIThemeManager.LightThemeName) }));
    }

    /// <summary>Gives each empty scriptable asset field of the target the asset of its name.</summary>
    public void Wire(object target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if (typeof(ScriptableObject).IsAssignableFrom(fieldType) && !(value is UnityEngine.Object asset && asset != null))
                {
                    field.SetValue(target, AssetFor(field.Name, fieldType));
                }
                else if (fieldType.Namespace == "Frontline.ScriptableData.Events" && fieldType.GetField("_event", Fields) != null
                         && (value == null || fieldType.GetField("_event", Fields).GetValue(value) == null))
                {
                    ScriptableObject eventAsset = AssetFor(field.Name, fieldType.GetField("_event", Fields).FieldType);
                    field.SetValue(target, Activator.CreateInstance(fieldType, new object[] { eventAsset }));
                }
            }
        }
    }

    public T Asset<T>(string name) where T : class => Assets[name] as T;

    private ScriptableObject AssetFor(string name, Type type)
    {
        ScriptableObject asset;
        if (Assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset))
        {
            return asset;
        }
        // As an asset loads: its references are set before it wakes.
        asset = (ScriptableObject)Activator.CreateInstance(ConcreteOf(type), true);
        FillDefaults.Invoke(null, new object[] { asset });
        asset.name = name;
        Assets[Assets.ContainsKey(name) ? name + "/" + type.Name : name] = asset;
        Wire(asset);
        Awaken.Invoke(asset, null);
        return asset;
    }

    private static Type ConcreteOf(Type type)
    {
        Type concrete;
        if (!Concrete.TryGetValue(type, out concrete))
        {
            concrete = !type.IsAbstract ? type : AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => { try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => !t.IsAbstract && !t.ContainsGenericParameters && type.IsAssignableFrom(t))
                ?? throw new InvalidOperationException("No asset class for " + type);
            Concrete[type] = concrete;
        }
        return concrete;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Player.Reset();
        Backend?.Dispose();
        Sockets?.Dispose();
        ApplicationConfig.ApplicationToken = "";
    }
}
