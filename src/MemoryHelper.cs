/*
 * Manages graphics quality and memory for the running app. A CheckMemory call once a second
 * compares managed heap size against system memory and steps the quality level down one tier per
 * tick. It uses tier indices that CalculateQualitySettingsIndices picks from device RAM. The
 * low-memory path waits for RuntimeSceneManager and then shrinks textures on every material under
 * the registered scene roots. When the exit event fires, a delayed coroutine clears static
 * registries of scene objects, managers and UI, then raises OnKillES3 and unloads unused assets.
 * The named quality setters also store their tier in PlayerPrefs for
 * InitQualitySettingsFromPlayerPrefs.
 */
using SELVEVIK;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Generic;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.XR;
using SELVEVIK.Procedure;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;

public class MemoryHelper : SingletonMonoBehavior<MemoryHelper>, IApplicationExistenceLifeCycle
{
    private const float originalMemResRatio = 0.75f;
    private const float lowMemResRatio = 0.4f;
    private const int defaultTexRatio = 2;
    private const int lowMemTexRatio = 3;
    private const int defaultTexSize = 512;
    private const int lowMemTexSize = 256;
    private const float memoryLowLimit = 350f;
    private const float memoryUpperLimit = 700f;
    private const int memCheckCooldown = 10;
    private const float minResolutionPercent = 0.35f;

    private int baseMem = 4096;


    private bool wasLowMemCalled = false;
    private bool wasLowMemMessageShown = false;
    private float currResolutionPercent = 1f;

    private Coroutine monitorMemCo;

    
    
    [SerializeField] private ScriptableEventInvoker OnKillES3;

    [SerializeField] private ScriptableEventListener exitDigitalTwinEvent;


    #region Action Callback

    private event Action onLowMemCb;

    private event Action onLowMemEndCb;

    #endregion
    
    private Vector2Int? origResolution;
    private int? origTexLimit;

    /// <summary>
    /// Holds the quality level this class set last, which is compared against the three tier
    /// indices; SetMainSceneQualitySettings starts it at very high.
    /// </summary>
    int currentQualitySettingsIndex;
    int lowQualitySettingsIndex;
    int mediumQualitySettingsIndex;
    int highQualitySettingsIndex;

    const int QUALITY_SETTINGS_VERY_LOW = 0;
    const int QUALITY_SETTINGS_LOW = 1;
    const int QUALITY_SETTINGS_MEDIUM = 2;
    const int QUALITY_SETTINGS_HIGH = 3;
    const int QUALITY_SETTINGS_VERY_HIGH = 4;

    /// <summary>
    /// systemMemorySize is in megabytes, so a 4096 MB device counts as slow and an 8192 MB one as
    /// medium; the slow test is checked first.
    /// </summary>
    private static bool IsSlowDevice => SystemInfo.systemMemorySize <= 4 * 1024;
    private static bool IsMediumDevice => SystemInfo.systemMemorySize <= 8 * 1024;
    
    private void Start()
    {
        exitDigitalTwinEvent.Connect(this, Destroy3DSceneData);
        // The tier indices must be set before the repeating CheckMemory starts, since until then
        // all three are 0.
        CalculateQualitySettingsIndices();
        SetMainSceneQualitySettings();
        // The first check runs at once, then every second.
        InvokeRepeating(nameof(CheckMemory), 0, 1);
    }

    [ContextMenu("OnLow Memory")]
    public void OnLowMemory()
    {
        Debug.LogError("*******LOW MEM********");

        Debug.Log(iosMemCheck.Report_memory());
        Debug.Log(iosMemCheck.GetAvailableMemory());
        // The texture shrink to lowMemTexSize (256) runs on a coroutine, so it happens only once
        // RuntimeSceneManager exists.
        SetResMem(true);
        wasLowMemCalled = true;
    }

    public void DebugMem()
    {
        Debug.Log(
            $"Mono Used Size memory {UnityEngine.Profiling.Profiler.GetMonoUsedSizeLong() / 1024f} MB");
        Debug.Log(
            $"Heap Used Size memory {UnityEngine.Profiling.Profiler.GetMonoHeapSizeLong() / 1024f} MB");
    }


    private void ResizeTexsToFitMem(bool entering)
    {
        var remainingMem = iosMemCheck.GetAvailableMemory();

        Debug.Log($"remaining mem: {remainingMem}");

        if (entering)
        {
            // Textures are resized only on entry, at the low-memory size if OnLowMemory has
            // already run.
            SetResMem(wasLowMemCalled);
        }
    }

    private void SetResMem(bool lowMem)
    {
        StartCoroutine(ResizeTexturesDelayed(lowMem ? lowMemTexSize : defaultTexSize));
    }

    public void RegisterLowMemCbs(Action onLowMem, Action onLowMemEnd)
    {
        // Each call appends handlers, so passing the same delegate twice adds it twice.
        onLowMemCb += onLowMem;
        onLowMemEndCb += onLowMemEnd;
    }

    private void CheckMemory()
    {
        // The managed heap is measured in MB, the same unit as systemMemorySize, for the 0.8
        // comparison.
        var monoMemoryConsumption = GC.GetTotalMemory(false) / (1024.0f * 1024.0f); // dividing by 1048576
        
        // The threshold is 80% of RAM, for example 3276.8 MB on a 4096 MB device; each tick above
        // it lowers quality by at most one step and returns.
        if (monoMemoryConsumption >= 0.8f * SystemInfo.systemMemorySize) {
            if (currentQualitySettingsIndex > highQualitySettingsIndex) {
                SetHighQualitySettings();
                return;
            } 
            
            if (currentQualitySettingsIndex > mediumQualitySettingsIndex) {
                SetMediumQualitySettings();
                return;
            }
            
            // On a medium device (tiers 1/2/3) starting at 4, the ticks go to 3, 2 and 1, then the
            // branch below drops to 0 and later ticks change nothing.
            if (currentQualitySettingsIndex > lowQualitySettingsIndex) {
                SetLowQualitySettings();
                return;
            }
            
            if (currentQualitySettingsIndex != QUALITY_SETTINGS_VERY_LOW) {
                currentQualitySettingsIndex = QUALITY_SETTINGS_VERY_LOW;
                // Very low is set directly, not through a named setter, so PlayerPrefs keeps the
                // last named tier.
                QualitySettings.SetQualityLevel(QUALITY_SETTINGS_VERY_LOW, true);
            }
        }
    }
    
    private IEnumerator ResizeTexturesDelayed(int sz)
    {
        // The coroutine polls once per frame until the scene manager exists, then resizes in that
        // same frame.
        while (RuntimeSceneManager.Instance == null)
        {
            yield return null;
        }

        ResizeTextures(sz);
    }
    
    

    public void ResizeTextures(int sz)
    {
        // These texture slots are checked on each material; values that are not Texture2D are
        // skipped by the as-cast.
        string[] mats = {"_MainTex", "_MetallicGlossMap", "_BumpMap", "_OcclusionMap"};
        List<Material> matsAlreadyProcessed = new List<Material>();

        foreach (SceneRoot sceneRoot in ApplicationConfig.AllSceneRoots)
        {
            var meshRenderers = sceneRoot.gameObject.GetComponentsInChildren<MeshRenderer>();
            foreach (var meshRenderer in meshRenderers)
            {
                var sharedMaterials = meshRenderer.sharedMaterials;
                foreach (var mat in sharedMaterials)
                {
                    // A material shared by several renderers or roots is processed only once.
                    if (mat != null && !matsAlreadyProcessed.Contains(mat))
                    {
                        matsAlreadyProcessed.Add(mat);
                        foreach (var propName in mats)
                        {
                            var tex = mat.GetTexture(propName) as Texture2D;

                            if (tex != null)
                            {
                                // A size of 0 clears the main texture slot instead of resizing.
                                if (sz == 0)
                                {
                                    mat.mainTexture = null;
                                }
                                else
                                {
                                    // Textures only shrink: with sz 512, a 1024-wide texture
                                    // becomes 512x512, while a 256-wide one is left as it is. The
                                    // result is always square.
                                    if (sz < tex.width)
                                    {
                                        var newTex = tex.ResizeTexture(sz, sz); //Eat CPU!!
                                        newTex.Compress(false);
                                        mat.SetTexture(propName, newTex);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    
    public void SetMainSceneQualitySettings()
    {
        QualitySettings.SetQualityLevel(QUALITY_SETTINGS_VERY_HIGH, true);
        currentQualitySettingsIndex = QUALITY_SETTINGS_VERY_HIGH;
    }

    public void InitQualitySettingsFromPlayerPrefs()
    {
        // With no saved value, or any string other than the three names, high quality is used.
        if (!PlayerPrefs.HasKey("LastQualitySettings")) {
            SetHighQualitySettings();
            return;
        }
        
        string quality = PlayerPrefs.GetString("LastQualitySettings");
        
        switch (quality) {
            case "HIGH":
                SetHighQualitySettings();
                break;
            case "MEDIUM":
                SetMediumQualitySettings();
                break;
            case "LOW":
                SetLowQualitySettings();
                break;
            default:
                SetHighQualitySettings();
                break;
        }
    }

    public void SetHighQualitySettings()
    {
        Debug.Log("SetHighQualitySettings()");
        
        // The method returns early when already at this tier, so neither PlayerPrefs nor
        // QualitySettings is rewritten; the medium and low setters work the same way.
        if (currentQualitySettingsIndex == highQualitySettingsIndex) { return; }
            
        currentQualitySettingsIndex = highQualitySettingsIndex;

        PlayerPrefs.SetString("LastQualitySettings", "HIGH");
        QualitySettings.SetQualityLevel(highQualitySettingsIndex, true);
    }

    public void SetMediumQualitySettings()
    {
        Debug.Log("SetMediumQualitySettings()");
        
        if (currentQualitySettingsIndex == mediumQualitySettingsIndex) { return; }
            
        currentQualitySettingsIndex = mediumQualitySettingsIndex;

        PlayerPrefs.SetString("LastQualitySettings", "MEDIUM");
        QualitySettings.SetQualityLevel(mediumQualitySettingsIndex, true);
    }

    public void SetLowQualitySettings()
    {
        Debug.Log("SetLowQualitySettings()");
        
        if (currentQualitySettingsIndex == lowQualitySettingsIndex) { return; }
            
        currentQualitySettingsIndex = lowQualitySettingsIndex;

        PlayerPrefs.SetString("LastQualitySettings", "LOW");
        QualitySettings.SetQualityLevel(lowQualitySettingsIndex, true);
    }

    private void Destroy3DSceneData()
    {
        StartCoroutine(Destroy3DSceneDataEnumerator());
    }

    private IEnumerator Destroy3DSceneDataEnumerator()
    {
        // Nothing is cleared until half a second after the exit event.
        yield return new WaitForSeconds(0.5f);

        // Each clear step catches and logs its own exceptions, so one failing step does not stop
        // the rest of the sequence; the two inline try blocks do the same for the calls made here.
        ClearAllInteractableObjects();
        ClearAllInteractiveIOUIs();
        ClearApplicationConfigLists();

        try
        {
            MaterialManager.ClearCurrentXrays();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        ClearXrManagers();
        ClearPartsCatalogLists();
        DestroyAllZeroStateManagers();
        ClearPartsListAndSubsystems();

        try
        {
            XRHighlight.ClearAllData();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        // This runs last, after all the scene objects have been queued for destruction.
        KillES3();
    }

    private static void ClearXrManagers()
    {
        if (RuntimeXrManager.AllXrManagers == null)
            return;

        // The loop walks backwards so that entries leaving the list during the loop do not shift
        // the ones still to visit.
        for (var i = RuntimeXrManager.AllXrManagers.Count - 1; i >= 0; i--)
        {
            // Managers flagged IsinMainApp are kept, and the Unity bool check also skips destroyed
            // entries.
            if (RuntimeXrManager.AllXrManagers[i] && !RuntimeXrManager.AllXrManagers[i].IsinMainApp)
            {
                Destroy(RuntimeXrManager.AllXrManagers[i]);
            }
        }
    }

    private static void ClearApplicationConfigLists()
    {
        for (var i = ApplicationConfig.AllObjectTrackingManagers.Count - 1; i >= 0; i--)
        {
            if (ApplicationConfig.AllObjectTrackingManagers[i] != null)
            {
                Destroy(ApplicationConfig.AllObjectTrackingManagers[i].gameObject);
            }
        }

        // The lists are emptied after the loops, since Destroy alone leaves the references in
        // place.
        ApplicationConfig.AllObjectTrackingManagers.Clear();

        for (var i = ApplicationConfig.AllSceneRoots.Count - 1; i >= 0; i--)
        {
            if (ApplicationConfig.AllSceneRoots[i] != null)
            {
                Destroy(ApplicationConfig.AllSceneRoots[i].gameObject);
            }
        }

        ApplicationConfig.AllSceneRoots.Clear();
    }

    private static void ClearResources()
    {
        try
        {
            Resources.UnloadUnusedAssets();
            // Assets no longer referenced are unloaded, then a full managed collection is forced.
            GC.Collect();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void ClearPartsListAndSubsystems()
    {
        try
        {
            Destroy(ShowInPartsListManager.instance);
            Destroy(SceneObjectsListManager.Instance);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void DestroyAllZeroStateManagers()
    {
        try
        {
            if (ZeroStateManager.allSceneZeroStateManager?.Count > 0)
            {
                foreach (var zsm in ZeroStateManager.allSceneZeroStateManager)
                {
                    if (zsm == null)
                        continue;

                    foreach (var mat in zsm.AllRenderrMats)
                    {
                        if (mat != null)
                        {
                            // Materials are unloaded before the manager holding references to them
                            // is destroyed.
                            Resources.UnloadAsset(mat);
                        }
                    }

                    foreach (var skinnedMeshRendererDt in zsm.skinnedMeshRenderersDT)
                    {
                        if (skinnedMeshRendererDt == null)
                            continue;

                        Resources.UnloadAsset(skinnedMeshRendererDt.sharedMaterial);
                        Destroy(skinnedMeshRendererDt);
                    }

                    Destroy(zsm);
                }

                // A fresh list replaces the old one only when it had entries; a null or empty list
                // is left untouched.
                ZeroStateManager.allSceneZeroStateManager = new List<ZeroStateManager>();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void ClearPartsCatalogLists()
    {
        try
        {
            if (PartsCatalogLists.DataCollection?.Count > 0)
            {
                PartsCatalogLists.DataCollection?.Clear();
                // As with the zero-state list, only a non-empty collection is cleared and
                // replaced.
                PartsCatalogLists.DataCollection = new Dictionary<string, PartsCatalogItemData>();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void ClearAllInteractiveIOUIs()
    {
        try
        {
            if (InteractiveIOUI.AllInteractiveIOUI?.Count > 0)
            {
                for (var i = InteractiveIOUI.AllInteractiveIOUI.Count - 1; i >= 0; i--)
                {
                    // DestroyImmediate removes each UI object at once rather than at the end of
                    // the frame.
                    DestroyImmediate(InteractiveIOUI.AllInteractiveIOUI[i]);
                }

                InteractiveIOUI.AllInteractiveIOUI?.Clear();
                InteractiveIOUI.AllInteractiveIOUI = new List<InteractiveIOUI>();
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void ClearAllInteractableObjects()
    {
        try
        {
            if (InteractableObject.currentHoveredObject != null)
            {
                Destroy(InteractableObject.currentHoveredObject);
                // The static reference is set to null so the destroyed object is not reached
                // through it later.
                InteractableObject.currentHoveredObject = null;
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }


    public void KillES3()
    {
        OnKillES3.Invoke();
        ClearResources();
    }

    private void CalculateQualitySettingsIndices()
    {
        // The tiers map onto quality levels 0 to 4: slow devices use 0/1/2, medium ones 1/2/3 and
        // others 1/2/4.
        if (IsSlowDevice) {
            lowQualitySettingsIndex = 0;
            mediumQualitySettingsIndex = 1;
            highQualitySettingsIndex = 2;
            return;
        }
        
        if (IsMediumDevice) {
            lowQualitySettingsIndex = 1;
            mediumQualitySettingsIndex = 2;
            highQualitySettingsIndex = 3;
            return;
        }
        
        // If device is not slow or medium, it is assumed to be relatively powerful.
        lowQualitySettingsIndex = 1;
        mediumQualitySettingsIndex = 2;
        highQualitySettingsIndex = 4;
    }
}
