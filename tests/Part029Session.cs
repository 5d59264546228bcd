using System;
using System.Reflection;
using Backend;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>What a scene holds for the part 029 M-Q screens: the event system, the theme, widgets.</summary>
internal static class Part029Ui
{
    /// <summary>The event system and the theme manager every screen's widgets read.</summary>
    public static Transform NewCanvas()
    {
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        TestHost.NewThemeManager();
        return new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
    }

    public static T Widget<T>(string name, Transform parent) where T : Component
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        return gameObject.AddComponent<T>();
    }

    public static FrontlineButton Button(string name, Transform parent)
    {
        FrontlineButton button = Widget<FrontlineButton>(name, parent);
        button.textRef = Widget<FrontlineText>("Label", button.transform);
        return button;
    }

    public static void Click(Component target)
    {
        UnityEngine.EventSystems.ExecuteEvents.Execute(target.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current),
            UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
    }
}

/// <summary>
/// The scene's shared assets for the part 029 M-Q tests: each empty variable field, and each event
/// listener or invoker field, of a component gets the asset its field name stands for, made on
/// first use and shared by every component wired after, as the scene's references share them.
/// </summary>
internal sealed class Part029Assets
{
    private sealed class Var<T> : ScriptableVariable<T>
    {
    }

    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly;

    public readonly System.Collections.Generic.Dictionary<string, ScriptableObject> ByName = new System.Collections.Generic.Dictionary<string, ScriptableObject>();

    public T Get<T>(string name) where T : ScriptableObject => (T)ByName[name];

    public ScriptableVariable<T> Variable<T>(string name) => (ScriptableVariable<T>)ByName[name];

    /// <summary>Another field name for the same asset, as two components name one reference.</summary>
    public void Alias(string name, string sameAs) => ByName[name] = ByName[sameAs];

    public T Wire<T>(T target)
    {
        for (Type type = target.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(Fields))
            {
                Type variable = VariableValueType(field.FieldType);
                if (variable != null && field.GetValue(target) as ScriptableObject == null)
                {
                    field.SetValue(target, Asset(field.Name, field.FieldType, () => field.FieldType.IsAbstract ? typeof(Var<>).MakeGenericType(variable) : field.FieldType));
                    continue;
                }
                string wrapper = field.FieldType.Namespace == "Frontline.ScriptableData.Events" ? field.FieldType.Name.Split('`')[0] : null;
                if ((wrapper == "ScriptableEventListener" || wrapper == "ScriptableEventInvoker") && !HasEvent(field.GetValue(target)))
                {
                    Type eventType = field.FieldType.GetField("_event", Fields & ~BindingFlags.DeclaredOnly).FieldType;
                    field.SetValue(target, Activator.CreateInstance(field.FieldType, new object[] { Asset(field.Name, eventType, () => eventType) }));
                }
            }
        }
        return target;
    }

    private ScriptableObject Asset(string name, Type fieldType, Func<Type> concrete)
    {
        if (!ByName.TryGetValue(name, out ScriptableObject asset) || !fieldType.IsInstanceOfType(asset))
        {
            asset = ScriptableObject.CreateInstance(concrete());
            asset.name = name;
            ByName[name] = asset;
        }
        return asset;
    }

    private static bool HasEvent(object wrapper) =>
        wrapper != null && wrapper.GetType().GetField("_event", Fields & ~BindingFlags.DeclaredOnly)?.GetValue(wrapper) != null;

    /// <summary>T of a ScriptableVariable&lt;T&gt; field type, null for any other type.</summary>
    private static Type VariableValueType(Type type)
    {
        for (; type != null; type = type.BaseType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ScriptableVariable<>))
            {
                return type.GetGenericArguments()[0];
            }
        }
        return null;
    }
}
