using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Backend;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

/// <summary>
/// What the part 029 A-D tests share: the backend stand-in on this machine with a seed user signed
/// in (the application's config and GenericNetwork pointing at it, as the login and the scene's
/// integration layer leave them), and the widgets a scene holds.
/// </summary>
internal sealed class Part029AdSession : SignedInSession
{
    public Part029AdSession(string email = "ana@acme.test", string workspace = "acme") : base(email, workspace)
    {
        WireNetwork();
    }
}

/// <summary>The widgets and clicks of the part 029 A-D screens.</summary>
internal static class Part029AdUi
{
    /// <summary>A variable asset of any value type, as the project's variable assets are.</summary>
    public sealed class Variable<T> : ScriptableVariable<T>
    {
    }

    /// <summary>
    /// Gives each empty variable field of the target a new variable asset, and each empty event
    /// field a new event asset, as the scene's references would; returns the assets by field name.
    /// </summary>
    public static Dictionary<string, ScriptableObject> WireAssets(object target)
    {
        Dictionary<string, ScriptableObject> assets = TestHost.WireEvents(target);
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Type fieldType = field.FieldType;
                if (!fieldType.IsGenericType || fieldType.GetGenericTypeDefinition() != typeof(ScriptableVariable<>) || field.GetValue(target) as UnityEngine.Object != null)
                {
                    continue;
                }
                var asset = ScriptableObject.CreateInstance(typeof(Variable<>).MakeGenericType(fieldType.GetGenericArguments()));
                field.SetValue(target, asset);
                assets[field.Name] = asset;
            }
        }
        return assets;
    }

    /// <summary>The event system and the theme manager every screen's widgets read (its theme with
    /// the pointer's hand cursor); the canvas.</summary>
    public static Transform NewCanvas()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        TestHost.NewThemeManager();
        Theme theme = UIThemeManager.Instance.ActiveTheme;
        theme.AppIcons ??= new AppIcons();
        theme.AppIcons.HandCursor = new IconPrefab { Name = "hand", Image = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero) };
        return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
    }

    /// <summary>
    /// Gives each empty component or GameObject field of the target a child of its own, holding
    /// that component (its own empty fields filled the same way, to the depth given), and each
    /// empty variable and event field an asset, as the scene's hierarchy and references would. A
    /// field of a type the chain above already holds is a reference back to it, left for the code.
    /// Returns the target's own assets by field name.
    /// </summary>
    public static Dictionary<string, ScriptableObject> Fill(Component target, int depth = 2, List<Type> chain = null)
    {
        chain = new List<Type>(chain ?? new List<Type>()) { target.GetType() };
        Dictionary<string, ScriptableObject> assets = WireAssets(target);
        // The project's own fields; the engine's and plug-ins' components keep theirs.
        for (Type type = target.GetType(); type != null && type.Assembly == typeof(AssetBundleLoader).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                if (!serialized || field.GetValue(target) as UnityEngine.Object != null)
                {
                    continue;
                }
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(target, TestHost.Child(field.Name, target.transform));
                }
                else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.FieldType != typeof(Transform)
                    && !chain.Any(field.FieldType.IsAssignableFrom))
                {
                    GameObject child = TestHost.Child(field.Name, target.transform, false);
                    Component component = field.FieldType == typeof(RectTransform) ? child.transform : child.AddComponent(field.FieldType);
                    if (depth > 0 && component is MonoBehaviour)
                    {
                        Fill(component, depth - 1, chain);
                    }
                    field.SetValue(target, component);
                    child.SetActive(true);
                }
            }
        }
        return assets;
    }

    public static T Widget<T>(string name, Transform parent) where T : Component
    {
        return TestHost.Child(name, parent).AddComponent<T>();
    }

    public static void Click(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }
}
