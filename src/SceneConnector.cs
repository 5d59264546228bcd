/*
 * Keeps one persistent scene switcher that loads scenes by build index, either from a scriptable
 * change-scene event carrying ChangeSceneData or from direct ChangeScene calls, and runs callbacks
 * tied to loads and unloads. Callbacks for a scene that is not active wait in delayedSceneActions
 * and run when that index becomes current through the sceneLoaded or sceneUnloaded handlers;
 * unload callbacks are stored per index and run once when that scene unloads. activeSceneIdx
 * records the requested scene so it can be made active after an additive load. Update also resizes
 * fullscreen mode to the first display's native resolution.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneConnector : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static SceneConnector Instance;

    [SerializeField] private ScriptableEventListener<ChangeSceneData> changeSceneEvent;

    /// <summary>
    /// Build index that should be active; written by the ChangeScene paths and
    /// SetReqActiveSceneIdx, compared in OnSceneLoaded.
    /// </summary>
    private int activeSceneIdx;
    /// <summary>
    /// Lists are cleared after they run, so each queued action runs at most once.
    /// </summary>
    private Dictionary<int, List<UnityAction>> delayedSceneActions = new Dictionary<int, List<UnityAction>>();

    /// <summary>
    /// Holds at most one unload callback per index; later ones for the same index are ignored until
    /// the stored one runs and is removed.
    /// </summary>
    private Dictionary<int, UnityAction> onSceneUnloadCbs = new Dictionary<int, UnityAction>();


    public bool cancel;

    /// <summary>
    /// Lets Update resize at most once per fullscreen period; leaving fullscreen re-arms it.
    /// </summary>
    bool fullScreenResNeedAdjust = true;

    /// <summary>
    /// The list is created even for a null action so the index gets an entry; null itself is never
    /// stored.
    /// </summary>
    private void AddDelayedAction(int targetScene, UnityAction action)
    {
        if (!delayedSceneActions.ContainsKey(targetScene))
        {
            delayedSceneActions[targetScene] = new List<UnityAction>();
        }

        if (action != null)
        {
            delayedSceneActions[targetScene].Add(action);
        }
    }

    public void SetReqActiveSceneIdx(int idx) { activeSceneIdx = idx; }

    /// <summary>
    /// The action runs at once if the target is the current active index; otherwise it waits for
    /// that scene.
    /// </summary>
    public void CallOrStoreSceneAction(int targetScene, UnityAction action)
    {
        if (GetCurScene() == targetScene)
        {
            action?.Invoke();
        }
        else
        {
            AddDelayedAction(targetScene, action);
        }
    }

    /// <summary>
    /// Each action runs in its own try/catch so one failure is logged and the rest still run.
    /// </summary>
    public void invokeSceneDelayedActions(int scene)
    {
        if (delayedSceneActions.ContainsKey(scene))
        {
            foreach (var action in delayedSceneActions[scene])
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

            delayedSceneActions[scene].Clear();
        }
    }

    public int GetCurScene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    [ContextMenu("Cancel")]
    public void Cancel()
    {
        cancel = true;
    }

    /// <summary>
    /// A request for the current scene is ignored unless Reload is set.
    /// </summary>
    private void ChangeScene(ChangeSceneData data)
    {
        if (data.SceneId == GetCurScene() && !data.Reload)
        {
            return;
        }

        activeSceneIdx = data.SceneId;
        if (data.UnloadCallback != null)
        {
            if (!onSceneUnloadCbs.ContainsKey(data.SceneId))
            {
                onSceneUnloadCbs[data.SceneId] = () => {
                    data.UnloadCallback();
                };
            }
        }

        if (data.Async)
        {
            StartCoroutine(ChangeSceneAsync(data));
        }
        else
        {
            ChangeSceneRegular(data);
        }
    }

    private void ChangeSceneRegular(ChangeSceneData data)
    {
        SceneManager.LoadScene(data.SceneId, data.IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        // LoadScene completes on the next frame, so this callback is queued and runs once the new
        // scene is loaded.
        AddDelayedAction(data.SceneId, data.SceneLoadedCallback == null ? null : new UnityAction(data.SceneLoadedCallback));
    }

    /// <summary>
    /// Reports progress every frame until the load finishes, then calls SceneLoadedCallback once.
    /// </summary>
    IEnumerator ChangeSceneAsync(ChangeSceneData data)
    {
        // Before loading build index 2, an already loaded copy of that index is unloaded once.
        if (data.SceneId == 2 && SceneManager.GetSceneByBuildIndex(data.SceneId).isLoaded)
        {
            SceneManager.UnloadSceneAsync(data.SceneId);
        }

        AsyncOperation load = SceneManager.LoadSceneAsync(data.SceneId, data.IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        while (!load.isDone)
        {
            data.ProgressCallback?.Invoke(load.progress);
            yield return null;
        }

        data.SceneLoadedCallback?.Invoke();
    }

    /// <summary>
    /// Same rules as the event path, but onProgress and onLoadDone are used only when async is
    /// true.
    /// </summary>
    public void ChangeScene(
        int idx, 
        bool additive = false, 
        UnityAction unloadCb = null, 
        bool async = false,
        UnityAction<float> onProgress = null,
        UnityAction onLoadDone = null,
        bool reload = false)
    {
        if (idx != GetCurScene() || reload)
        {
            activeSceneIdx = idx;
            if (unloadCb != null)
            {
                if (!onSceneUnloadCbs.ContainsKey(idx))
                {
                    onSceneUnloadCbs.Add(idx, unloadCb);
                }
            }

            if (async)
            {
                StartCoroutine(ChangeSceneAsync(idx, additive, onProgress, onLoadDone));
            }
            else
            {
                SceneManager.LoadScene(idx, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }
        }
    }

    private IEnumerator ChangeSceneAsync(int idx, bool additive, UnityAction<float> onProgress, UnityAction onLoadDone)
    {
        AsyncOperation load = SceneManager.LoadSceneAsync(idx, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        while (!load.isDone)
        {
            onProgress?.Invoke(load.progress);
            yield return null;
        }

        onLoadDone?.Invoke();
    }

    /// <summary>
    /// Detaching from the parent makes the object a root, which DontDestroyOnLoad requires.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Application.runInBackground = true;
            Instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
            activeSceneIdx = SceneManager.GetActiveScene().buildIndex;
            changeSceneEvent += ChangeScene;
            transform.SetParent(null);
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Example: fullscreen at 1280x720 on a 1920x1080 display switches to 1920x1080 once, and no
    /// further resize happens until fullscreen is left and re-entered.
    /// </summary>
    private void Update()
    {
        if (Screen.fullScreen)
        {
            if (fullScreenResNeedAdjust)
            {
                if (Screen.currentResolution.width != Display.displays[0].systemWidth || Screen.currentResolution.height != Display.displays[0].systemHeight)
                {
                    Screen.SetResolution(Display.displays[0].systemWidth, Display.displays[0].systemHeight, true);
                    fullScreenResNeedAdjust = false;
                }
            }
        }
        else
        {
            fullScreenResNeedAdjust = true;
        }
    }

    /// <summary>
    /// Delayed actions for the loaded scene run first, even if it will not be active. If the active
    /// scene then differs from the request, the requested scene is activated when loaded, otherwise
    /// a message is logged.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        OnActiveSceneChanged(scene);
        if (SceneManager.GetActiveScene().buildIndex != activeSceneIdx)
        {
            if (scene.buildIndex == activeSceneIdx)
            {
                SceneManager.SetActiveScene(scene);
            }
            else
            {
                var targetScene = SceneManager.GetSceneByBuildIndex(activeSceneIdx);
                if (targetScene.buildIndex != -1)
                {
                    SceneManager.SetActiveScene(targetScene);
                }
                else
                {
                    Debug.Log($"Couldn't find scene with idx {activeSceneIdx}");
                }
            }
        }
    }

    /// <summary>
    /// Delayed actions for the scene still active run first, then the unloaded index's stored
    /// callback runs once and is removed.
    /// </summary>
    private void OnSceneUnloaded(Scene unloadedScene)
    {
        OnActiveSceneChanged(SceneManager.GetActiveScene());
        if (onSceneUnloadCbs.ContainsKey(unloadedScene.buildIndex))
        {
            onSceneUnloadCbs[unloadedScene.buildIndex]();
            onSceneUnloadCbs.Remove(unloadedScene.buildIndex);
        }
    }

    void OnActiveSceneChanged(Scene activeScene)
    {
        invokeSceneDelayedActions(activeScene.buildIndex);
    }

    /// <summary>
    /// Only the instance unsubscribes, since destroyed duplicates never subscribed.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            changeSceneEvent -= ChangeScene;
        }
    }
}
