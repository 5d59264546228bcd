using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// What the sign-in leaves behind for the part 029 T-Z tests: a fresh player and data folder, the
/// backend stand-in on this machine with a session of a seed user, and the application's config and
/// network delegates pointing at it, as the login flow and the app's start set them.
/// </summary>
internal sealed class Part029TzSession : SignedInSession
{
    /// <summary>A value asset of any type, as the project's variable assets are.</summary>
    public sealed class Variable<T> : ScriptableVariable<T>
    {
    }

    /// <summary>
    /// Gives each empty value-asset field of the target a new asset of its type, as the scene's
    /// references would; returns them by field name.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, ScriptableObject> WireVariables(object target)
    {
        var assets = new System.Collections.Generic.Dictionary<string, ScriptableObject>();
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Type valueType = null;
                for (Type t = field.FieldType; t != null && valueType == null; t = t.BaseType)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(ScriptableVariable<>))
                    {
                        valueType = t.GetGenericArguments()[0];
                    }
                }
                if (valueType == null || field.GetValue(target) as UnityEngine.Object != null)
                {
                    continue;
                }
                Type assetType = field.FieldType.IsAbstract ? typeof(Variable<>).MakeGenericType(valueType) : field.FieldType;
                var asset = ScriptableObject.CreateInstance(assetType);
                field.SetValue(target, asset);
                assets[field.Name] = asset;
            }
        }
        return assets;
    }

    /// <summary>The asset type of the project's "Active Procedure" variable.</summary>
    public sealed class ProcedureVariable : ScriptableVariable<SELVEVIK.Data.Procedure>
    {
    }

    public Part029TzSession(string email = "ana@acme.test", string workspace = "acme") : base(email, workspace)
    {
        Global<ScriptableWorkspaceDataVariable>("Active Workspace").Value = new SELVEVIK.Data.Workspace(workspace, workspace);
        WireNetwork();
    }

    /// <summary>
    /// Lists an asset in the Global Scriptable Data settings under its name, as the project's
    /// settings asset lists the global variables the code looks up by name.
    /// </summary>
    public static T Global<T>(string name) where T : ScriptableObject
    {
        T asset = TestHost.Asset<T>(name);
        var index = TestHost.Get<System.Collections.Generic.Dictionary<string, ScriptableObject>>(GlobalScriptableData.LoadSettings(), "allScriptableObjects");
        index[name] = asset;
        return asset;
    }

    /// <summary>A copy of a record of the backend's store, by its list and a field's value.</summary>
    public JObject Stored(string list, string field, string value)
    {
        lock (Backend.Store)
        {
            return (JObject)Backend.Store.Find(list, record => Store.Is(record, field, value))?.DeepClone();
        }
    }

    /// <summary>Changes the backend's data as another client would.</summary>
    public void Change(Action<Store> change)
    {
        lock (Backend.Store)
        {
            change(Backend.Store);
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        ApplicationConfig.IsCustomServer = false;
        ApplicationConfig.customServerEndPoint = "";
        DbgSettings.disableDataPoll = false;
        Player.Reset();
    }

    /// <summary>
    /// What every screen of the signed-in scene stands on: the event system, the theme manager
    /// with the light theme its widgets read, and the canvas.
    /// </summary>
    public static Canvas NewCanvas()
    {
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        TestHost.NewThemeManager();
        return new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
    }

    /// <summary>A UI child holding one component of the type.</summary>
    public static T Child<T>(string name, Transform parent) where T : Component
    {
        return TestHost.Child(name, parent).AddComponent<T>();
    }
}
