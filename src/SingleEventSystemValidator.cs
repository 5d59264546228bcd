/*
 * Keeps a single EventSystem enabled. After start, asset bundle loads, data unloads and 3D closes,
 * it disables every registered EventSystem and re-enables the default one. It also hides the
 * default system's object while VR is open with an XR device active.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.XR;

public class SingleEventSystemValidator : MonoBehaviour
{
    EventSystem defaultEventSystem;
    public ScriptableVariable<bool> IsVROpened;
    // Start is called before the first frame update
    void Start()
    {
        // The system current at Start is the default; if that object is destroyed,
        // HandleDefaultEventSystem picks the first registered one.
        defaultEventSystem = EventSystem.current;
        EnableSingleEventSystem();

        AssetBundleLoader.Instance.OnLoadSceneDone.AddListener(EnableSingleEventSystem);
        AssetBundleLoader.Instance.OnLoadDone.AddListener(EnableSingleEventSystem);

        Functions.OnUnloadData.AddListener(EnableSingleEventSystem);
        Functions.OnStartClose3DScene += EnableSingleEventSystem;

        ApplicationConfig.on3DClose += EnableSingleEventSystem;

        IsVROpened.OnValueChanged += TurnAllSystemGoState;
    }

    private void OnDestroy()
    {
        Functions.OnUnloadData.RemoveListener(EnableSingleEventSystem);
        Functions.OnStartClose3DScene -= EnableSingleEventSystem;
        ApplicationConfig.on3DClose -= EnableSingleEventSystem;
        ClearAssetBundleLoaderEvents();

        IsVROpened.OnValueChanged -= TurnAllSystemGoState;
    }

    void ClearAssetBundleLoaderEvents()
    {
        // Unity's null check is false for a destroyed loader, so listener removal is skipped then.
        if (!AssetBundleLoader.Instance)
            return;
        AssetBundleLoader.Instance.OnLoadSceneDone?.RemoveListener(EnableSingleEventSystem);
        AssetBundleLoader.Instance.OnLoadDone?.RemoveListener(EnableSingleEventSystem);
    }

    public void TurnAllSystemGoState(bool state)
    {
        // Acts only with an XR device active: VR opening deactivates the default system's
        // GameObject, and closing reactivates it.
        if (XRSettings.isDeviceActive)
            defaultEventSystem.gameObject.SetActive(!state);
    }

    private void EnableSingleEventSystem()
    {
        // The work is deferred through CallInXFrames with 1, and an empty registry leaves
        // everything unchanged.
        Functions.Instance.CallInXFrames(() =>
        {
            Debug.Log("SingleEventSystemValidator - EnableSingleEventSystem");
            var allEventsSystems = GetAllEventsSystems();

            if (allEventsSystems.Count == 0)
                return;

            HandleDefaultEventSystem(allEventsSystems);

            SetSingleActiveEventSystem(allEventsSystems);
        }, 1);
    }

    private void HandleDefaultEventSystem(List<EventSystem> allEventsSystems)
    {
        if (defaultEventSystem == null && allEventsSystems.Count > 0)
        {
            defaultEventSystem = allEventsSystems[0];
        }
    }

    private void SetSingleActiveEventSystem(List<EventSystem> allEventsSystems)
    {
        foreach (var eventsSystem in allEventsSystems)
        {
            eventsSystem.enabled = false; // Disable all event systems first
        }

        defaultEventSystem.enabled = true; // Enable the default event system
        EventSystem.current = defaultEventSystem; // Set it as the current event system
    }

    private static List<EventSystem> GetAllEventsSystems()
    {
        // Reads EventSystem's private static m_EventSystems by reflection and returns a copy, or
        // an empty list when the field is missing or of another type.
        return new List<EventSystem>
        (
            (typeof(EventSystem).GetField("m_EventSystems", BindingFlags.Static | BindingFlags.NonPublic)
                ?.GetValue(null) as List<EventSystem>)
            ?? new List<EventSystem>()
        );
    }
}
