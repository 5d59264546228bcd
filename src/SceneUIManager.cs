/*
 * Scene-level singleton that owns the main UI canvas and a registry of UI controllers keyed by
 * their runtime type. On awake, the serialized controller list is moved into the dictionary and
 * the list is discarded. After that, GetController serves lookups from the dictionary and falls
 * back to a scene search that it caches. A connected scriptable event hides the canvas; ShowUI
 * reactivates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

/// <summary>
/// A negative execution order makes this Awake run before components on the default order 0, so the
/// registry is filled before they ask for controllers.
/// </summary>
[DefaultExecutionOrder(-400)]
public class SceneUIManager : SingletonMonoBehavior<SceneUIManager>, ISceneExistenceLifeCycle, ISingletonLifeCycle
{
    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private List<FrontlineUIController> controllers;
    [SerializeField] private ScriptableEventListener doneLoadingDigitalTwinSceneEvent;

    /// <summary>
    /// Keyed by each controller's concrete GetType(), so GetController&lt;T&gt; only gets a direct
    /// hit when T is that exact type.
    /// </summary>
    private readonly Dictionary<Type, FrontlineUIController> allControllers
    = new Dictionary<Type, FrontlineUIController>();

    protected override void OnAwake()
    {
        PopulateDictionary();
        // When this event fires, the whole main canvas is deactivated.
        doneLoadingDigitalTwinSceneEvent.Connect(this, HideUI);
        base.OnAwake();
    }

    private void PopulateDictionary()
    {
        if (controllers == null)
        {
            Debug.LogError($"controllers at PopulateDictionary in {name} is null");
            return;
        }
        // Null entries are skipped. If two controllers share a type, the later one in the list
        // overwrites the earlier one.
        foreach (FrontlineUIController controller in controllers.Where(controller => controller != null))
        {
            allControllers[controller.GetType()] = controller;
        }
        // Destroying components so they'll know to look in the dictionary if trying to get controllers
        controllers.Clear();
        controllers = null;
    }

    /// <summary>
    /// Returns null when no singleton instance exists yet, before any lookup is tried.
    /// </summary>
    public static T GetController<T>() where T : FrontlineUIController
    {
        if (!HasInstance)
        {
            return null;
        }
        var type = typeof(T);
        if (Instance.allControllers.TryGetValue(type, out FrontlineUIController res))
        {
            return (T)res;
        }

        // The first miss pays for a scene search and caches the result, so later calls for the
        // same T hit the dictionary.
        res = FindObjectOfType<T>();
        if (res != null)
        {
            // Populating the dict
            Instance.allControllers[type] = res;
            Debug.LogError(
                $"You are trying to get controller of type {type} that is not in the 'Controllers' although there are instances in the scene.\n" +
                $"In order to preserve functionality, an instance was taken from the scene, but this is very inefficient.\nPlease fix it by adding the missing controller to the list.",
                res
            );
            return (T)res;
        }

        Debug.Log($"There is no controller of type {type} in the 'Controllers' list nor in the scene.");
        return null;
    }

    public void HideUI()
    {
        mainCanvas.gameObject.SetActive(false);
    }

    public void ShowUI()
    {
        mainCanvas.gameObject.SetActive(true);
    }
}
