/*
 * Keeps a registry of Viewer components keyed by their exact runtime type and hands them out on
 * request. Types listed as prefabs are cloned anew on each GetViewer call, while scene viewers are
 * existing instances grouped in one set per type. Both dictionaries are built once from the
 * serialized lists, in OnAwake or lazily on the first lookup, and the lists are then set to null.
 * When a type is in neither dictionary, lookups search the scene, register what they find through
 * TryToAddViewer and log that the list is incomplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Tools;
using UnityEngine;

public class ViewersManager : SingletonMonoBehavior<ViewersManager>, IOptionalExistenceLifeCycle
{
    public static Func<bool> IsSmallMobile;

    [SerializeField]
    private List<Viewer> phoneAndTabletsPrefabs = new();

    [SerializeField]
    private List<Viewer> phonePrefabs = new();

    [SerializeField]
    private List<Viewer> prefabs = new();

    [SerializeField]
    private List<Viewer> sceneViewers = new();

    private Dictionary<Type, Viewer> prefabsDictionary = new();

    // Scenes viewers are not necessarily singletons. e.g. toolTips.
    private Dictionary<Type, HashSet<Viewer>> sceneViewersDictionary = new();

    /// <summary>
    /// Set only at the end of PopulateDictionary. GetViewer and TryGetAllViewers check it so that
    /// lookups made before this component's Awake still see filled dictionaries.
    /// </summary>
    private bool initialized;

    protected override void OnAwake()
    {
        // A lookup may already have run population lazily, and a second run would find the lists
        // already set to null.
        if (!initialized)
        {
            PopulateDictionary();
        }
        base.OnAwake();
    }

    private void PopulateDictionary()
    {
        foreach (var prefabViewer in prefabs)
        {
            try
            {
                var prefabType = prefabViewer.GetType();
                // One prefab is kept per type, and a later list entry of the same type overwrites
                // an earlier one.
                prefabsDictionary[prefabType] = prefabViewer;
                // Marks the prefab asset so that TryToAddViewer refuses it later.
                prefabViewer.wasAdded = true;
            }
            catch (Exception e)
            {
                Debug.LogError($"{e}");
            }
        }

        phoneAndTabletsPrefabs.Clear();
        phoneAndTabletsPrefabs = null;
        phonePrefabs.Clear();
        phonePrefabs = null;

        void addViewer(Viewer sceneViewer)
        {
            Type sceneViewerType = null;

            try
            {
                sceneViewerType = sceneViewer.GetType();
            }
            catch (Exception e)
            {
                Debug.Log($"{e}");
            }


            // A scene viewer whose type is already a prefab type is left out, so no type is served
            // both ways.
            if (sceneViewerType != null && !prefabsDictionary.ContainsKey(sceneViewerType))
            {
                try
                {
                    if (!sceneViewersDictionary.ContainsKey(sceneViewerType))
                    {
                        sceneViewersDictionary[sceneViewerType] = new HashSet<Viewer>();
                    }
                    sceneViewersDictionary[sceneViewerType].Add(sceneViewer);
                    sceneViewer.wasAdded = true;

                }
                catch (Exception e)
                {
                    Debug.LogError($"{e}");
                }
            }
        }

        foreach (var element in sceneViewers)
        {
            addViewer(element);
        }

        prefabs.Clear();
        prefabs = null;
        sceneViewers.Clear();
        sceneViewers = null;
        initialized = true;
    }

    public static bool TryToAddViewer(Viewer viewer)
    {
        if (!HasInstance)
        {
            return false;
        }

        // The flag is set on registration and TryToRemoveViewer does not clear it, so a viewer
        // that was removed is refused here afterward.
        if (viewer.wasAdded)
        {
            return false;
        }

        var viewerType = viewer.GetType();

        // Types served from prefabs cannot gain scene instances.
        if (Instance.prefabsDictionary.ContainsKey(viewerType))
        {
            return false;
        }

        if (!Instance.sceneViewersDictionary.ContainsKey(viewerType))
        {
            Instance.sceneViewersDictionary[viewerType] = new();
        }

        Instance.sceneViewersDictionary[viewerType].Add(viewer);

        viewer.wasAdded = true;

        return true;
    }

    public static bool TryToRemoveViewer(Viewer viewer)
    {
        if (!HasInstance)
        {
            return false;
        }

        var viewerType = viewer.GetType();

        if (Instance.prefabsDictionary.ContainsKey(viewerType))
        {
            Debug.LogWarning("Cannot remove prefab viewers");
            return false;
        }

        if (!Instance.sceneViewersDictionary.ContainsKey(viewerType))
        {
            Debug.LogWarning($"You are trying to remove viewer of type {viewerType}, but there is no such viewer");
            return false;
        }

        Instance.sceneViewersDictionary[viewerType].Remove(viewer);

        // Empty sets are dropped so that later ContainsKey checks treat the type as unregistered.
        if (Instance.sceneViewersDictionary[viewerType].Count == 0)
        {
            Instance.sceneViewersDictionary.Remove(viewerType);
        }

        return true;
    }

    public static T GetViewer<T>(Transform transform = default) where T : Viewer
    {
        if (!Instance.initialized)
        {
            Instance.PopulateDictionary();
        }

        var viewerType = typeof(T);

        // Lookup uses typeof(T) exactly. Each call for a prefab type returns a new clone, parented
        // under transform when one is given.
        if (Instance.prefabsDictionary.TryGetValue(viewerType, out var prefab))
        {
            return Instantiate(prefab, transform) as T;
        }

        if (Instance.sceneViewersDictionary.TryGetValue(viewerType, out var viewers) && viewers.Count > 0)
        {
            // HashSet order is unspecified, so with several instances of one type, any of them may
            // be returned.
            return viewers.First() as T;
        }

        // Passing true includes inactive objects, and the search also returns instances of types
        // derived from T.
        var allViewers = FindObjectsOfType<T>(true);

        if (allViewers != null && allViewers.Length > 0)
        {
            // do this to avoid log error about missing Viewers being added to Scene Viewers List 
            foreach (var element in allViewers)
            {
                TryToAddViewer(element);
            }

            Debug.LogWarning($"You are trying to get viewer of type {viewerType} that is not in the 'Scene Viewers List' although there are instances in the scene.\n" +
                             $"In order to preserve functionality, an instance was taken from the scene, but this is very inefficient.\n" +
                             $"Please fix it by adding the missing viewers to the list.", allViewers[0]);

            return allViewers[0];
        }

        Debug.LogWarning($"There was no Viewers of type {viewerType} in the scene nor in the 'Prefabs' list.");

        return null;
    }

    public static bool TryGetAllViewers<T>(out T[] allViewers) where T : Viewer
    {
        if (!Instance.initialized)
        {
            Instance.PopulateDictionary();
        }

        var viewerType = typeof(T);

        // Prefab types have no fixed instances to list, so this yields false with a null array.
        if (Instance.prefabsDictionary.ContainsKey(viewerType))
        {
            allViewers = null;
            Debug.LogWarning($"You cannot get a list of all viewers of type {viewerType} since this is a prefab viewer.");
            return false;
        }

        if (Instance.sceneViewersDictionary.TryGetValue(viewerType, out var viewers) && viewers.Count > 0)
        {
            // Copies the set into a new array, so later registrations do not change the result.
            allViewers = viewers.Select(element => element as T).ToArray();
            return true;
        }

        var viewersFromScene = FindObjectsOfType<T>(true);

        if (viewersFromScene != null && viewersFromScene.Length > 0)
        {
            // do this to avoid log error about missing Viewers being added to Scene Viewers List 
            foreach (var element in viewersFromScene)
            {
                TryToAddViewer(element);
            }

            Debug.LogError($"You are trying to get viewer of type {viewerType} that is not in the 'Scene Viewers List' although there are instances in the scene.\n" +
                           $"In order to preserve functionality, an instance was taken from the scene, but this is very inefficient.\n" +
                           $"Please fix it by adding the missing viewers to the list.", viewersFromScene[0]);

            allViewers = viewersFromScene;
            return true;
        }

        allViewers = null;
        Debug.LogError($"There are no Viewers of type {viewerType} in the scene.");
        return false;
    }
}
