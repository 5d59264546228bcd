/*
 * Starts digital twin creation in response to two scriptable events. A creation request marks the
 * editor and parts-catalog editing as open and asks, through the change-scene event, for scene 4
 * to be loaded additively. After that load it instantiates the editor prefab under the UI canvas
 * and registers a one-shot unload-data handler that unloads the editor scene and restores the
 * earlier scene. Creation data starts a model import and, without waiting for it, publishes the
 * new procedure, its identifier and its 3D settings. When the import finishes, the parts catalog
 * is refreshed and, one second later, the default-view and thumbnail events fire.
 */
using System;
using SELVEVIK.Data;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Tools;
using RuntimeSceneManager = SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinCreationController: MonoBehaviour
    {
        #region Serialized Fields
        [Header("Prefabs")]
        [SerializeField] private GameObject digitalTwinEditorPrefab;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Transform> mainDigitalTwinUICanvas;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinItemUploadPageVisible;
        [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
        [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
        [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
        [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker<ChangeSceneData> changeSceneEvent;
        [SerializeField] private ScriptableEventInvoker doneLoadingDigitalTwinSceneEvent;
        [SerializeField] private ScriptableEventListener<DigitalTwinCreationData> createDigitalTwinEvent;
        [SerializeField] private ScriptableEventListener<string> frontlineDigitalTwinCreatedEvent;
        [SerializeField] private ScriptableEventListener requestDigitalTwinCreationEvent;
        [SerializeField] private ScriptableEventInvoker<string, float> modelImportProgressEvent;
        [SerializeField] private ScriptableEventInvoker refreshPartsCatalogDataEvent;
        [SerializeField] private ScriptableEventInvoker digitalTwinChangeThumbnailEvent;
        [SerializeField] private ScriptableEventInvoker digitalTwinDefaultViewEvent;
        
        [Header("Services")]
        [SerializeField] private ModelImportService modelImportService;
        [SerializeField] private CreateKnowledgeBaseItemsService createKnowledgeBaseItemsService;
        [SerializeField] private Frontline.ScriptableData.UIDataIntegrationService UIDataIntegrationService;
        #endregion
        
        #region Mono Behaviour Methods
        private void Awake()
        {
            createDigitalTwinEvent.Connect(this, OnCreateDigitalTwin);
            requestDigitalTwinCreationEvent.Connect(this, OnRequestDigitalTwinCreation);
        }
        #endregion

        #region Custom Methods

        private void OnRequestDigitalTwinCreation()
        {
            isDigitalTwinEditorOpen.Value = true;
            isEditingPartsCatalog.Value = true;
            // Captured before the scene change so the unload handler can switch back to the scene
            // that was active when the request came in.
            var activeScene = SceneManager.GetActiveScene();
            changeSceneEvent.Invoke(new ChangeSceneData
            {
                Async = true,
                IsAdditive = true,
                SceneId = 4,
                SceneLoadedCallback = () =>
                {
                    // Forget starts the async method without awaiting it, so the unload handler
                    // below is registered at once, while the editor prefab appears only later.
                    OnSceneLoaded().Forget();
                    
                    // Read inside the loaded callback, so this is whatever scene is active once
                    // loading completes, and that scene is the one later unloaded.
                    var editorScene = SceneManager.GetActiveScene();
                    // Declared as null first so the lambda can refer to itself and remove its own
                    // listener, which makes it fire only once.
                    UnityAction onUnloadData = null;
                    onUnloadData = async () =>
                    {
                        await SceneManager.UnloadSceneAsync(editorScene, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
                        // Runs only after the unload has finished, so control returns to the scene
                        // captured at request time.
                        SceneManager.SetActiveScene(activeScene);
                        Functions.OnUnloadData.RemoveListener(onUnloadData);
                    };
                    Functions.OnUnloadData.AddListener(onUnloadData);
                }
            });
        }

        private async UniTask OnSceneLoaded()
        {
            isDigitalTwinItemUploadPageVisible.Value = true;
            
            doneLoadingDigitalTwinSceneEvent.Invoke();

            // Polls every frame until some other component sets the canvas variable; if it is
            // never set, the prefab is never instantiated.
            await UniTask.WaitWhile(() => mainDigitalTwinUICanvas.Value == null);
            Instantiate(digitalTwinEditorPrefab, mainDigitalTwinUICanvas.Value);
            
        }
        
        private void OnCreateDigitalTwin(DigitalTwinCreationData data)
        {
            // Import runs asynchronously; Progress forwards each (message, fraction) pair to the
            // progress event, and Then runs only after the import succeeds.
            modelImportService.ImportModels(data).Then(_ =>
            {
                // Defers the catalog refresh and selection until RuntimeSceneManager.Instance is
                // non-null; the 10f argument is passed through to this helper.
                Functions.instance.ExecuteByCondition(() => RuntimeSceneManager.Instance != null, () =>
                {
                    refreshPartsCatalogDataEvent.Invoke();
                    ShowInPartsListManager.instance.LocateSelection();
                    
                    Functions.instance.CallInXSecs(1f, OnImportDone);
                }, 10f);
            }).Progress(modelImportProgressEvent.Invoke);

            // Runs right after the import has started, so these variables are already set when the
            // Then callback above runs.
            activeDigitalTwin.Value = createKnowledgeBaseItemsService.CreateDigitalTwin(data);
            activeDigitalTwinId.Value = activeDigitalTwin.Value.ProcedureIdentifier;
            activeDigitalTwinThreeDSettings.Value = activeDigitalTwin.Value.ThreeDSettings;
        }

        /// <summary>
        /// Fires the default-view event before the thumbnail event.
        /// </summary>
        private void OnImportDone()
        {
            digitalTwinDefaultViewEvent.Invoke();
            digitalTwinChangeThumbnailEvent.Invoke();
        }
        #endregion
    }
}
