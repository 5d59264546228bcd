using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using Frontline.ScriptableData;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;

/// <summary>
/// What the start and the login scene do for the part 037 tests: a new player with a data folder
/// of its own, the backend stand-in on this machine as the server, the global variables the config
/// reads, the integration layer that hands the REST calls the session, and a signed-in user.
/// </summary>
internal sealed class Part037Host : IDisposable
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    private sealed class ActiveUserVariable : Frontline.ScriptableData.Variables.ScriptableVariable<SELVEVIK.Data.Users.AppUser>
    {
    }

    private readonly string dataPath = Player.DataPath;

    public readonly BackendHost Backend;
    public readonly string DataFolder;
    public readonly List<string> Errors = new List<string>();

    private static Part037Host current;

    /// <param name="globals">Makes the further global variables the scene's scripts look up, once the player is new.</param>
    public Part037Host(bool withBackend = true, Func<ScriptableObject[]> globals = null)
    {
        current = this;
        Player.Reset();
        DataFolder = Path.Combine(Path.GetTempPath(), "Part037", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataFolder);
        Player.PersistentDataPath = DataFolder;
        Application.logMessageReceived += OnLog;

        var workspace = ScriptableObject.CreateInstance<ScriptableWorkspaceDataVariable>();
        workspace.name = "Active Workspace";
        workspace.Value = new Workspace("");
        var project = ScriptableObject.CreateInstance<ScriptableProjectVariable>();
        project.name = "Active Project";
        var session = ScriptableObject.CreateInstance<ScriptableProcedureSessionVariable>();
        session.name = "Active Procedure Session";
        var language = ScriptableObject.CreateInstance<ScriptableLanguageVariable>();
        language.name = "Procedure Selected Language";
        var procedure = ScriptableObject.CreateInstance<ScriptableProcedureVariable>();
        procedure.name = "Active Procedure";
        var global = ScriptableObject.CreateInstance<GlobalScriptableData>();
        var all = new List<ScriptableObject> { workspace, project, session, language, procedure };
        all.AddRange(globals?.Invoke() ?? new ScriptableObject[0]);
        Set(global, "globalScriptableData", all);
        Player.AddResource("Settings/Global Scriptable Data", Object.Instantiate(global));
        var permissions = ScriptableObject.CreateInstance<PermissionsManager>();
        foreach (FieldInfo field in typeof(PermissionsManager).GetFields(Fields))
        {
            if (field.FieldType == typeof(Frontline.ScriptableData.Variables.ScriptableVariable<bool>))
            {
                field.SetValue(permissions, ScriptableObject.CreateInstance<ScriptableBoolVariable>());
            }
        }
        Set(permissions, "activeUser", ScriptableObject.CreateInstance<ActiveUserVariable>());
        Player.AddResource("Settings/Permissions Manager", permissions);

        // A new session: no token or workspace left by an earlier run.
        ApplicationConfig.RuntimeApplicationToken = "";
        ApplicationConfig.ActiveDomain = "";
        new GameObject("UI Core Integration Layer").AddComponent<UICoreIntegrationLayer>();
        if (withBackend)
        {
            Backend = new BackendHost();
            Backend.Start(TestHost.FreePort());
            ApplicationConfig.ServerEndPoint = Backend.Address;
        }
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            lock (Errors)
            {
                Errors.Add(condition + (type == LogType.Exception ? stackTrace : ""));
            }
        }
    }


    /// <summary>Signs in as the login page does: the workspace chosen, then the app's own login call.</summary>
    public void SignIn(string email = "ana@acme.test", string password = "ana-pass-1", string workspace = "acme")
    {
        ApplicationConfig.RuntimeWorkspace = new Workspace(workspace);
        ApplicationConfig.ActiveDomain = workspace;
        bool done = false;
        UserNetworkManager.Login(email, password).Then(() => done = true);
        if (!Player.RunUntil(() => done, 3000))
        {
            throw new InvalidOperationException("The sign-in did not finish: " + string.Join("; ", Errors));
        }
    }

    /// <summary>Opens a project as the knowledge base does.</summary>
    public void OpenProject(string identifier)
    {
        ApplicationConfig.ActiveProject = new Project { ProjectIdentifier = identifier };
        ApplicationConfig.RuntimeProjectRef = identifier;
    }

    /// <summary>Runs frames until the promise's callback set the flag; fails the test when it did not.</summary>
    public static void Await(Func<bool> settled, int frames = 3000)
    {
        if (!Player.RunUntil(settled, frames))
        {
            throw new TimeoutException("The call did not settle. Errors: " + string.Join("; ", current?.Errors ?? new List<string>()));
        }
    }

    public static void Set(object target, string name, object value) => TestHost.SetField(target, name, value);

    public static T Get<T>(object target, string name) => TestHost.Get<T>(target, name);

    /// <summary>
    /// Gives each empty view field of the target (a GameObject, a transform, an engine or UI kit
    /// control, a themed widget) a new child of the target's object holding it, as the scene's
    /// hierarchy under the component does.
    /// </summary>
    public static void FillViews(Component target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                Type fieldType = field.FieldType;
                bool view = fieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract
                    && (fieldType.Assembly == typeof(GameObject).Assembly || fieldType.Name.StartsWith("Frontline") || fieldType.Name.StartsWith("Teldazo"));
                if (!view || field.IsStatic || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.GetValue(target) as Object != null)
                {
                    continue;
                }
                GameObject child = TestHost.Child(field.Name, target.transform);
                field.SetValue(target, fieldType == typeof(GameObject) ? child : fieldType == typeof(RectTransform) || fieldType == typeof(Transform) ? child.transform : (object)child.AddComponent(fieldType));
            }
        }
    }

    /// <summary>Adds the component to a new object with its serialized fields set before it wakes, as a scene does.</summary>
    public static T Add<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Set(component, field, value);
        }
        NewEvents(component);
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>Gives each empty UnityEvent field an event with no listeners, as the engine's serializer does.</summary>
    public static void NewEvents(object target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(target) == null)
                {
                    field.SetValue(target, Activator.CreateInstance(field.FieldType));
                }
            }
        }
    }

    /// <summary>A variable asset of any value type, for the fields whose type the project leaves abstract.</summary>
    private sealed class Variable<T> : Frontline.ScriptableData.Variables.ScriptableVariable<T>
    {
    }

    /// <summary>A named variable asset, as the global data lists the project's variables.</summary>
    public static ScriptableObject NamedVariable<T>(string name, T value = default)
    {
        var variable = ScriptableObject.CreateInstance<Variable<T>>();
        variable.name = name;
        variable.Value = value;
        return variable;
    }

    /// <summary>
    /// Gives each empty variable, event, listener or invoker field of the target a new asset, as
    /// the scene's references to the project's assets would.
    /// </summary>
    public static void WireAssets(object target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                if (field.IsStatic || field.IsNotSerialized || !field.IsPublic && !field.IsDefined(typeof(SerializeField), false))
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                FieldInfo wrapped = fieldType.Namespace == "Frontline.ScriptableData.Events" && !typeof(ScriptableObject).IsAssignableFrom(fieldType)
                    ? fieldType.GetField("_event", Fields) : null;
                if (wrapped != null && (value == null || wrapped.GetValue(value) == null))
                {
                    field.SetValue(target, Activator.CreateInstance(fieldType, new object[] { ScriptableObject.CreateInstance(wrapped.FieldType) }));
                }
                else if (value is Object asset ? asset == null : value == null)
                {
                    Type variable = VariableOf(fieldType);
                    if (variable != null)
                    {
                        field.SetValue(target, ScriptableObject.CreateInstance(fieldType.IsAbstract ? typeof(Variable<>).MakeGenericType(variable) : fieldType));
                    }
                    else if (fieldType.Namespace == "Frontline.ScriptableData.Events" && typeof(ScriptableObject).IsAssignableFrom(fieldType) && !fieldType.IsAbstract)
                    {
                        field.SetValue(target, ScriptableObject.CreateInstance(fieldType));
                    }
                }
            }
        }
    }

    private static Type VariableOf(Type type)
    {
        for (; type != null; type = type.BaseType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Frontline.ScriptableData.Variables.ScriptableVariable<>))
            {
                return type.GetGenericArguments()[0];
            }
        }
        return null;
    }

    /// <summary>The asset behind a variable, event, listener or invoker field.</summary>
    public static T Asset<T>(object target, string name) where T : ScriptableObject
    {
        object value = Get<object>(target, name);
        return value as T ?? (T)value.GetType().GetField("_event", Fields).GetValue(value);
    }

    /// <summary>Like Add, and every asset field left empty gets a new asset before the component wakes.</summary>
    public static T Scene<T>(string name, params (string field, object value)[] fields) where T : Component => Scene<T>(name, false, fields);

    /// <summary>Like Scene, and with views: every empty view field gets its child (FillViews).</summary>
    public static T SceneWithViews<T>(string name, params (string field, object value)[] fields) where T : Component => Scene<T>(name, true, fields);

    private static T Scene<T>(string name, bool views, (string field, object value)[] fields) where T : Component
    {
        var gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Set(component, field, value);
        }
        WireAssets(component);
        NewEvents(component);
        if (views)
        {
            FillViews(component);
        }
        gameObject.SetActive(true);
        return component;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Player.DataPath = dataPath;
        Backend?.Dispose();
        // Signed out as the program starts: an empty user, which the tests after this one may read.
        ApplicationConfig.ActiveUser = new SELVEVIK.Data.Users.AppUser();
        ApplicationConfig.RuntimeApplicationToken = "";
        ApplicationConfig.ActiveProject = null;
        ApplicationConfig.RuntimeProjectRef = "";
        ApplicationConfig.ActiveDomain = "";
    }
}
