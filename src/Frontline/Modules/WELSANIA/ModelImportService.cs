using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using JetBrains.Annotations;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Frontline.Modules.WELSANIA
{
    [CreateAssetMenu(fileName = "WELSANIA Creation Service", menuName = "Scriptable Data/Services/WELSANIA Creation Service")]
    public class ModelImportService : Frontline.ScriptableData.ModelImportService
    {
        [Header("Scene")]
        [SerializeField, NotNull] private Scene frontlineScene;

        [Header("Scriptable Variables")]
        [SerializeField, NotNull] private ScriptableVariable<bool> wasDigitalTwinModified;

        [Header("Scriptable Events")]
        [SerializeField, NotNull] private ScriptableEventInvoker<string> frontlineDigitalTwinCreatedEvent;
        [SerializeField, NotNull] private ScriptableEventInvoker doneLoadingDigitalTwinSceneEvent;

        [Header("Services")]
        [SerializeField, NotNull] private UIDataIntegrationService UIDataIntegrationService;
        [SerializeField, NotNull] private FLModelProcessingService FLModelProcessingService;
        [SerializeField, NotNull] private MeshInstancingService meshInstancingService;

        /// <summary>
        /// Starts the import without awaiting it and hands back a promise at once; the promise
        /// settles when every model has either loaded or failed.
        /// </summary>
        public override Promise<IEnumerable<GameObject>> ImportModels(DigitalTwinCreationData data)
        {
            var deferred = new Deferred<IEnumerable<GameObject>>();
            ImportModels(data, deferred).Forget();
            return deferred.Promise;
        }

        /// <summary>
        /// Any exception thrown before the per-model loop runs, such as an empty model list,
        /// becomes a rejection instead of being lost in the fire-and-forget task.
        /// </summary>
        private async UniTaskVoid ImportModels(DigitalTwinCreationData data, Deferred<IEnumerable<GameObject>> deferred)
        {
            try
            {
                await ImportModel(data, deferred);
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }

        public override async UniTask ImportModel(DigitalTwinCreationData data, Deferred<IEnumerable<GameObject>> deferred)
        {
            // ModelsToImport is enumerated here and again in the loop, so a lazy sequence is
            // evaluated twice.
            var modelsCount = data.ModelsToImport.Count();
            
            if (modelsCount == 0)
            {
                throw new Exception("No models to import");
            }

            var importedModels = 0;
            var importedModelsList = new List<GameObject>();
            
            foreach (var modelToImport in data.ModelsToImport)
            {
                // Snapshot of the loaded count, so the wait below can tell when this model has
                // finished loading.
                var currentImportedModel = importedModels;
                var failed = false;
                
                // Files ending in ".welsania" (any letter case) open as packaged digital twins; every
                // other extension goes to the generic model loader.
                Promise<GameObject> loadModelRequest = 
                    Path.GetExtension(modelToImport.ModelPath).ToLower() == ".welsania"
                    ? DigitalTwinImporter.LoadLocalDigitalTwin(modelToImport.ModelPath, false)
                    : FLModelProcessingService.LoadModel(modelToImport.ModelPath);

                loadModelRequest
                    .Then(OnModelLoaded)
                    .Progress((string message, float p) => deferred.BroadcastProgress(message, (importedModels + p) / modelsCount))
                    .Fail(e =>
                    {
                        Debug.LogError("Failed to load model:");
                        Debug.LogError(modelToImport.ModelPath);
                        Debug.LogError(e);
                        // A failed model lowers the target count so the finished check can still
                        // be reached; the failed flag lets the wait below move on to the next model.
                        modelsCount--;
                        failed = true;

                        if (importedModels == modelsCount)
                        {
                            OnLoadModelsFinished(data, deferred, importedModelsList);
                        }
                    });
                
                // Models load one at a time: the next request starts only after this one's success
                // handler has raised importedModels or its failure handler has run.
                await UniTask.WaitWhile(() => currentImportedModel == importedModels && !failed);
            }

            void OnModelLoaded(GameObject model)
            {
                // The model joins the twin's main model, the parent the import's undo and redo
                // take it from and give it back to.
                UIDataIntegrationService.GetMainModel().Do(mainModel => model.transform.SetParent(mainModel.transform, true));
                importedModelsList.Add(model);
                importedModels++;

                // Finishing fires once, when the loaded count equals the count still expected
                // after failures.
                if (importedModels == modelsCount)
                {
                    OnLoadModelsFinished(data, deferred, importedModelsList);
                }
            }
        }

        private void OnLoadModelsFinished(DigitalTwinCreationData data, Deferred<IEnumerable<GameObject>> deferred, List<GameObject> importedModels) 
        {
            UIDataIntegrationService.GetMainModel().Do(meshInstancingService.FindAndReplaceInstances);
            UIDataIntegrationService.SetUpMainModel();
            UIDataIntegrationService.SetWaitingForModelState(false);
            // The twin path is set to persistentDataPath/<identifier>.welsania at the app data root,
            // not in the DigitalTwins folder.
            data.DigitalTwinPath = Path.Combine(Application.persistentDataPath, $"{data.DigitalTwinIdentifier}.welsania");
            doneLoadingDigitalTwinSceneEvent.Invoke();
            // The twin is flagged as changed and the done event is raised before the empty-result
            // check, so a rejected import still fires them.
            wasDigitalTwinModified.Value = true;
            
            if (importedModels.Count == 0)
            {
                deferred.Reject(new Exception("No models were imported"));
                return;
            }
            
            deferred.Resolve(importedModels);
        }
    }
}
