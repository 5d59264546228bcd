/*
 * Describes UI prefab entries for editor tooling and generates C# source text from them. Each
 * entry exposes its component type and the events it lists as EventsData. EventsData turns each
 * event into a System.Action field declaration and a line that forwards the component's event into
 * that field. UIPrefabs is the asset that holds these entries polymorphically and validates each
 * one when edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELVEVIK.Tools;
using Object = UnityEngine.Object;
using Collections = SELVEVIK.FunctionalPatterns.CollectionsOperations;

[Serializable]
public abstract class UIPrefab
{
    public string Name;
    public abstract Type GetPrefabType();
    /// <summary>
    /// Produces one declaration string per event that the subclass reports, for the given variable
    /// name.
    /// </summary>
    public List<string> GetEventsDeclarations(string variableName) =>
        GetEventsData().Select(d => d.GetDeclaration(variableName)).ToList();
    public List<string> GetEventsConnections(string variableName, string eventsName = "events") =>
        GetEventsData().Select(d => d.GetConnection(variableName, eventsName)).ToList();
    /// <summary>
    /// Uses the full type name, so the generated field compiles without extra using directives.
    /// </summary>
    public string GetFieldDeclaration(string variableName) => $"[SerializeField] private {GetPrefabType().FullName} {variableName};";
    public abstract List<EventsData> GetEventsData();
    public abstract void ApplyStyle();
    protected abstract void Init();
    public virtual void Validate() { }

    public UIPrefab()
    {
        Name = "";
    }
}

[System.Serializable]
public abstract class UIPrefab<T> : UIPrefab where T : MonoBehaviour, IUIPrefab
{
    public T prefab;
    public override Type GetPrefabType() => typeof(T);

    public override void ApplyStyle()
    {
        prefab.ApplyStyle();
    }

    public override void Validate()
    {
        if (prefab == null)
        {
            return;
        }

        // An empty Name is filled from the assigned prefab's object name; a name that is already
        // set is kept.
        if (String.IsNullOrEmpty(Name))
        {
            Name = prefab.name;
        }
        base.Validate();
    }

    /// <summary>
    /// Init is called from the base constructor, so a subclass override runs before that subclass's
    /// own constructor body. The non-generic constructor has already set Name to an empty string.
    /// </summary>
    public UIPrefab()
    {
        Init();
    }
}

public class EventsData
{
    public string EventName;
    public string EventFullName;
    public string ArgumentTypes;
    public bool IsUnityEvent;
    public EventsData(string EventName, string EventFullName, string ArgumentTypes, bool IsUnityEvent)
    {
        // Initial setup
        (this.EventName, this.EventFullName, this.ArgumentTypes, this.IsUnityEvent) = (EventName, EventFullName, ArgumentTypes, IsUnityEvent);
    }
    /// <summary>
    /// Example: ArgumentTypes "float", EventName "ValueChanged", variable "Slider" gives "public
    /// System.Action&lt;float&gt; OnSliderValueChanged;". With no argument types, the generic part
    /// is dropped.
    /// </summary>
    public string GetDeclaration(string variableName)
    {
        var argumentsString = ArgumentsCount() == 0 ? "" : $"<{ArgumentTypes}>";
        return $"public System.Action{argumentsString} {GetEventName(variableName)};";
    }

    public string GetConnection(string variableName, string eventsName = "events")
    {
        string arguments = GetParameters();
        // A single lambda parameter is wrapped in brackets so it can be passed to Invoke
        string lambdaParameters = arguments.Length == 3 ? $"({arguments})" : arguments;
        string eventName = GetEventName(variableName);
        // Example: a Unity event "onValueChanged" with one argument on "slider" yields
        // "slider.onValueChanged.AddListener((val)=>events.OnsliderValueChanged?.Invoke(val));".
        // With zero arguments, the text "()" serves both as the lambda head and as the Invoke
        // call.
        if (IsUnityEvent)
        {
            return $"{variableName}.{EventFullName}.AddListener({lambdaParameters}=>{eventsName}.{eventName}?.Invoke{lambdaParameters});";
        }

        return $"{variableName}.{EventFullName} += {lambdaParameters}=>{eventsName}.{eventName}?.Invoke{lambdaParameters};";
    }

    private string GetEventName(string variableName)
    {
        return $"On{variableName}{EventName}";
    }

    private int ArgumentsCount()
    {
        // Counts the comma-separated pieces, so "int, float" gives 2, and an empty or null string
        // gives 0.
        return !String.IsNullOrEmpty(ArgumentTypes) ? ArgumentTypes.Split(',').Length : 0;
    }

    private string GetParameters()
    {
        var count = ArgumentsCount();
        if (count == 0)
        {
            return "()";
        }
        else if (count == 1)
        {
            return "val";
        }
        // For three arguments, the loop builds "(val1,val2,val3," and the trailing comma is then
        // cut off before the closing bracket.
        string res = "(";
        for (int i = 0; i < count; i++)
        {
            res += $"val{i + 1},";
        }

        return res.Substring(0, res.Length - 1) + ")";
    }
}

[CreateAssetMenu(fileName = "UI Prefabs", menuName = "SELVEVIK/UI/Create UI Prefabs")]
public class UIPrefabs : ScriptableObject
{
    /// <summary>
    /// SerializeReference lets Unity store each entry as its own concrete UIPrefab subclass instead
    /// of the abstract base.
    /// </summary>
    [SerializeReference]
    public List<UIPrefab> prefabs = new();

    /// <summary>
    /// Unity calls this in the editor when the asset changes; null slots are skipped and every
    /// other entry validates itself.
    /// </summary>
    void OnValidate()
    {
        foreach (var prefab in prefabs)
        {
            if (prefab == null)
            {
                continue;
            }

            prefab.Validate();
        }
    }
}
