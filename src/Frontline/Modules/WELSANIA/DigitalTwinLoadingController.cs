/*
 * Opens an existing digital twin. On the open event it switches to the loading page, publishes the
 * procedure, waits for that twin's parts-catalog lists and then additively loads
 * DigitalTwinViewerScene and makes it active. It then asks the file service to load the twin's
 * WELSANIA file, forwarding progress as ItemLoadEventData. Success signals completion, leaves the
 * loading page and stores the file version. Failure shows a popup and cancels. Cancellation,
 * failure and the unload-data signal all end in CloseScene, which unloads the viewer scene,
 * restores the previous scene, removes the per-load listeners and clears the per-load fields.
 */
using Cysharp.Threading.Tasks;
using Frontline.Data;
using Frontline.PagesSystem;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinLoadingController : MonoBehaviour
    {
        [Header("Variables")]
        [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
        [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;

        [Header("Events")] 
        [SerializeField] private ScriptableEventListener<Procedure> openFrontlineDigitalTwinEvent;
        [SerializeField] private ScriptableEventListener cancelDigitalTwinLoadEvent;
        [SerializeField] private ScriptableEventInvoker startLoadingDigitalTwinEvent;
        [SerializeField] private ScriptableEventInvoker<LoadingToastRequestData> onLoadingRequestEvent;
        [SerializeField] private ScriptableEventInvoker<ItemLoadEventData> digitalTwinLoadingProgressEvent;
        [SerializeField] private ScriptableEventInvoker doneLoadingDigitalTwinSceneEvent; 
        [SerializeField] private ScriptableEventInvoker closeLoadingScreenEvent;

        [Header("Services")]
        [SerializeField] private PopupsService popupsService;
        [SerializeField] private WELSANIAFileService welsaniaFileService;
        
        [SerializeField] private Page digitalTwinLoadingPage;

        /// <summary>
        /// One instance per load, mutated in place by BroadcastProgress, so every progress event
        /// carries this same object.
        /// </summary>
        private ItemLoadEventData loadingData;
        private Procedure currentLoadingDigitalTwin;
        private Promise<GameObject> currentLoadingPromise;
        /// <summary>
        /// The scene that was active before the viewer scene loaded; CloseScene switches back to
        /// it.
        /// </summary>
        private Scene activeScene;
        private void Awake()
        {
            openFrontlineDigitalTwinEvent.Connect(this, LoadDigitalTwin);
        }

        private async void LoadDigitalTwin(Procedure procedure)
        {
            PagesService.SwitchPage(digitalTwinLoadingPage);
            
            // Must run before the viewer scene loads, so activeScene holds the earlier scene and
            // not the viewer.
            CacheLoadingData(procedure);

            activeDigitalTwin.Value = procedure;
            activeDigitalTwinId.Value = procedure.ProcedureIdentifier;
            // The callback flips this flag, and WaitUntil checks it every frame, so loading
            // continues only after the lists callback has run.
            var waitingForCad = true;
            // Goes on once the parts catalog is fetched, or read from the local cache.
            PartsCatalogLists.GetAllLists(activeDigitalTwin.Value.ProcedureIdentifier, () => waitingForCad = false);
            await UniTask.WaitUntil(() => !waitingForCad);
            
            startLoadingDigitalTwinEvent.Invoke();

            await SceneManager.LoadSceneAsync("DigitalTwinViewerScene", LoadSceneMode.Additive);
            await UniTask.WaitForSeconds(.1f);
            
            // Uses the same scene name as the load above; if the names differ, this scene cannot
            // be made active.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("DigitalTwinViewerScene"));
            Load();
        }
        
        private void CacheLoadingData(Procedure procedure)
        {
            currentLoadingDigitalTwin = procedure;
            activeScene = SceneManager.GetActiveScene();
        }

        private void ShowUpdateRequiredPopup()
        {
            popupsService.ShowMessage("Hold on" , "This digital twin was created in a newer app version and may not work properly.\nPlease update the app to the latest version.");
        }
        
        private void Load()
        {
            // Rebuilt for every load with an empty status and zero progress.
            loadingData = new ItemLoadEventData
            {
                ItemName = currentLoadingDigitalTwin.ProcedureName,
                Status = "",
                Progress = 0,
            };
            
            currentLoadingPromise = welsaniaFileService.Load(new WELSANIARequest(currentLoadingDigitalTwin.ProcedureIdentifier, currentLoadingDigitalTwin.WELSANIA));
            // OnLoadingFailed is evaluated here, so the failure handler captures this load's
            // promise and can check whether that promise was cancelled.
            currentLoadingPromise.Then(OnLoadingSuccess).Progress(BroadcastProgress).Fail(OnLoadingFailed(currentLoadingPromise));
        
            // Cancel and unload-data subscriptions are added once per load; CloseScene removes
            // both.
            cancelDigitalTwinLoadEvent += OnCancelDigitalTwinLoading;
            Functions.OnUnloadData.AddListener(CloseScene);
        }
        
        private void BroadcastProgress(string message, float progress)
        {
            loadingData.Status = message;
            loadingData.Progress = progress;
            digitalTwinLoadingProgressEvent.Invoke(loadingData);
        }

        private void OnLoadingSuccess()
        {
            doneLoadingDigitalTwinSceneEvent.Invoke();
            PagesService.GoBack();
            // The version is read from the file service after a successful load and stored on the
            // procedure, where the saving controller's version check reads welsaniaVersion.
            activeDigitalTwin.Value.welsaniaVersion = welsaniaFileService.GetVersion(currentLoadingDigitalTwin.ProcedureIdentifier);
        }

        private System.Action<System.Exception> OnLoadingFailed(Promise promise)
        {
            return exception =>
            {
                // The update popup appears even for a cancelled promise. The corrupted-file popup
                // and error log appear only when the failure was not a cancellation, so a
                // cancelled load shows nothing.
                if (exception is UnsupportedWelsaniaException)
                {
                    ShowUpdateRequiredPopup();
                }
                else if (!promise.WasCancelled)
                {
                    ShowCorruptedFilePopup();
                    Debug.LogError(exception);
                }

                // Every failure path closes the scene and cancels the promise.
                OnCancelDigitalTwinLoading();
            };
        }

        private void ShowCorruptedFilePopup()
        {
            popupsService.ShowMessage("Hold on" , "This file is corrupted and cannot be loaded.\nPlease contact support.", true);
        }
        
        private void OnCancelDigitalTwinLoading()
        {
            // CloseScene returns at its first await, so Cancel runs while currentLoadingPromise
            // still refers to this load; the field is cleared only after the unload finishes.
            CloseScene();
            currentLoadingPromise?.Cancel();
        }

        private async void CloseScene()
        {
            // Each step has its own try, so a failed unload still lets the scene restore and the
            // cleanup below run.
            try
            {
                await SceneManager.UnloadSceneAsync("DigitalTwinViewerScene");
            }
            catch (System.Exception exception)
            {
                Debug.LogError(exception);
            }
            try
            {
                SceneManager.SetActiveScene(activeScene);
            }
            catch (System.Exception exception)
            {
                Debug.LogError(exception);
            }
            Functions.OnUnloadData.RemoveListener(CloseScene);
            closeLoadingScreenEvent.Invoke();
            cancelDigitalTwinLoadEvent -= OnCancelDigitalTwinLoading;
            // Clears the per-load state so the next load starts fresh.
            activeScene = default;
            currentLoadingPromise = null;
            currentLoadingDigitalTwin = null;
        }
    }
}
