/*
 * Renders short webm preview clips of interactions by turning the scene into an isolated, x-rayed
 * view, then uploads the written files and records the returned file ids. StartCapture caches
 * every renderer's materials and layer in originalData and swaps them to XRayMaterial. It also
 * switches off post-process volumes, the camera's PostProcessLayer, fog and the environment, and
 * sets a solid background. Restore undoes all of this from the same cached fields, so the two
 * calls must be paired around each capture batch. Between them, each preview shows and highlights
 * the interaction's objects, lets WebmCreator render its frames, then x-rays them again. Batch
 * uploads run one at a time and delete each local file afterwards.
 */
using SELVEVIK;
using SELVEVIK.Interactions;
using SELVEVIK.Managers;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Procedure;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Timeline;
using static ClipboardExtension;
using Object = UnityEngine.Object;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;

public class InteractionsPreviewsCreator : MonoBehaviour
    {
        public InteractiveIOUI[] selectedInteractions;

        /// <summary>
        /// Looked up by name in StartCapture; its Value supplies the camera holder used for the
        /// capture.
        /// </summary>
        ScriptableVariable<camera> mainCameraManager;

        public Material XRayMaterial;

        /// <summary>
        /// Dark grey with zero alpha, applied as the solid clear colour while capturing.
        /// </summary>
        public Color previewBackgroundColor = new Color(0.08f, 0.08f, 0.08f, 0);
        public Color highlightColor = Color.yellow;
        private PostProcessVolume[] postProcessVolumes;
        private List<bool> originalPostProcessVolumesStates;
        /// <summary>
        /// Keyed by each renderer's GameObject and filled by XRayAll. ShowObjectsToIsolate and
        /// XRayObjectsToIsolate only swap materials on objects present here. It is cleared only at
        /// the start of XRayAll, so entries from the last capture remain until the next
        /// StartCapture.
        /// </summary>
        private Dictionary<GameObject, CacheObjectData> originalData = new Dictionary<GameObject, CacheObjectData>();
        /// <summary>
        /// Maps an interaction's InteractiveStepID to its uploaded file id; a failed upload adds no
        /// entry, and a repeated step id overwrites the earlier one.
        /// </summary>
        private Dictionary<string, string> links = new Dictionary<string, string>();

        private camera mainCameraHolder;
        private Camera mainCamera;
        private CameraClearFlags originalCameraClearFlag;
        private Color originalBackgroundColor;
        private Color originalHighlightColor;
        private HighlightOptions.HIGHLIGHT_IMPLEMENTATION originalHighlightImplementation;
        private bool originalCameraPostProcessLayerEnableStare;
        private bool originalFogState;

        public void OnStart()
        {
        }

        /// <summary>
        /// Runs as a coroutine on this MonoBehaviour, so the component must be active. The callback
        /// fires once the upload attempt ends, whether it succeeded or not.
        /// </summary>
        public void CreateCustomInteractionPreview(string name, CustomInteractionData data, InteractionBase interaction, Action callback)
        {
            StartCoroutine(createAndUploadCustomInteractionEnumerator(name, data, interaction, callback));
        }

        IEnumerator CreateAndUploadAllPreviewsEnumerator()
        {
            yield return new WaitForSeconds(0.1f);
            // Unity's overloaded null check drops destroyed entries from the global list before it
            // is copied for this run.
            InteractiveIOUI.AllInteractiveIOUI =
                InteractiveIOUI.AllInteractiveIOUI.Where(item => item != null).ToList();
            var interactiveIOUIs = InteractiveIOUI.AllInteractiveIOUI.ToArray();
            // A nested IEnumerator runs to completion before the coroutine continues, so uploads
            // start only after every preview has been rendered.
            yield return CreateAllWebmPreviews(interactiveIOUIs);
            yield return null;
            yield return UploadAllPreviews(interactiveIOUIs.ToList());
        }

        IEnumerator CreateAndUploadSpecificPreviewsEnumerator(InteractiveIOUI[] interactiveIOUIs)
        {
            yield return new WaitForSeconds(0.1f);
            yield return CreateAllWebmPreviews(interactiveIOUIs);
            yield return null;
            yield return UploadAllPreviews(interactiveIOUIs.ToList());
        }

        IEnumerator createAndUploadCustomInteractionEnumerator(string name, CustomInteractionData data, InteractionBase interaction, Action callback)
        {
            yield return new WaitForSeconds(0.1f);
            yield return CreateCustomInteractionWebmPreview(name, interaction);

            // Sanitised the same way WebmCreator sanitises the name it passes to OnHaveAllFrames,
            // so the path below points at that name.
            name = name.ReplaceIlegalCharacters();
            var path = Application.persistentDataPath;
            // The file is written by whatever handles WebmCreator.OnHaveAllFrames; this polls once
            // per frame until it appears.
            yield return new WaitUntil(()=> File.Exists(path + "/" + name + ".webm"));
            // A null result means the upload failed. The local file is deleted and the callback
            // invoked in both cases.
            GenericNetwork<object>.UploadFileBig(path + "/" + name + ".webm", (result) =>
            {
                if (result == null)
                {
                    Debug.LogError("Failed to upload interaction");
                }
                else
                {
                    data.InteractionPreviewLink = result.FileId;
                }
                File.Delete(Path.Combine(path, name + ".webm"));
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Skips interactions with nothing to isolate, using the same test as preview creation.
        /// Each upload's callback sets isFinished, and the WaitUntil holds the loop until then, so
        /// only one upload is in flight at a time.
        /// </summary>
        IEnumerator UploadAllPreviews(List<InteractiveIOUI> interactiveIOUIs)
        {
            foreach (var interactiveIOUI in interactiveIOUIs)
            {
                if (!IsInteractionValidForPreview(interactiveIOUI))
                    continue;

                bool isFinished = false;
                try
                {
                    var name = interactiveIOUI.gameObject.name.ReplaceIlegalCharacters() + ".webm";
                    var path = Application.persistentDataPath;
                    GenericNetwork<object>.UploadFileBig(path + "/" + name,
                        (data) =>
                        {
                            if (data != null) {
                                links[interactiveIOUI.InteractiveIORef.InteractiveStepID] = data.FileId;
                            }
                            File.Delete(Path.Combine(path, name));
                            isFinished = true;
                        });
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    // An exception thrown before the callback is registered would otherwise leave
                    // the loop waiting forever, so the flag is set here too.
                    isFinished = true;
                }
                yield return new WaitUntil(() => isFinished);
            }
        }

        /// <summary>
        /// Wraps a single custom preview in its own StartCapture/Restore pair.
        /// </summary>
        IEnumerator CreateCustomInteractionWebmPreview(string name, InteractionBase interaction)
        {
            StartCapture();
            yield return CreateWebmPreview(name, interaction);
            Restore();
        }
        /// <summary>
        /// One StartCapture/Restore pair covers the whole batch. After each preview, ResetLocation
        /// runs on every ZeroStateManager before the next interaction is rendered.
        /// </summary>
        IEnumerator CreateAllWebmPreviews(InteractiveIOUI[] interactiveIOUIs)
        {
            StartCapture();
            // Found once, before the loop, so managers created during the batch are not reset.
            var zeroStates = FindObjectsOfType<ZeroStateManager>();
            foreach (var interactiveIOUI in interactiveIOUIs)
            {
                yield return CreateWebmPreview(interactiveIOUI);
                foreach (var zeroState in zeroStates)
                {
                    zeroState.ResetLocation();
                }
            }
            Restore();
        }

        /// <summary>
        /// Shows and highlights the objects, waits a frame, then WebmCreator renders all frames
        /// synchronously. Afterwards the objects are unhighlighted and put back into x-ray for the
        /// next interaction.
        /// </summary>
        IEnumerator CreateWebmPreview(InteractiveIOUI interactiveIOUI)
        {
            var objectsToIsolate = GetAllObjectsToIsolate(interactiveIOUI);
            if (!IsInteractionValidForPreview(interactiveIOUI)) {
                yield return null;
            }
            ShowObjectsToIsolate(objectsToIsolate);
            yield return null;
            // Receives the Unity Camera itself, which WebmCreator zooms and scrubs directly.
            WebmCreator.CreateInteractionPreview(interactiveIOUI, mainCamera);
            XRayObjectsToIsolate(objectsToIsolate);
            yield return null;
        }
        
        /// <summary>
        /// Rebuilds the whole isolation set on every call; an interaction counts as valid when at
        /// least one object is collected.
        /// </summary>
        bool IsInteractionValidForPreview(InteractiveIOUI interactiveIOUI)
        {
            return (GetAllObjectsToIsolate(interactiveIOUI).Count > 0);
        }

        /// <summary>
        /// For custom interactions the objects come from the interaction itself, and the camera
        /// holder is passed so WebmCreator can use its state and move helpers.
        /// </summary>
        IEnumerator CreateWebmPreview(string name, InteractionBase interaction)
        {
            var objectsToIsolate = interaction.GetObjects();
            ShowObjectsToIsolate(objectsToIsolate);
            yield return null;
            WebmCreator.CreateInteractionPreview(name, interaction, mainCameraHolder);
            XRayObjectsToIsolate(objectsToIsolate);
            yield return null;
        }

        /// <summary>
        /// Recurses through children. Children of a cached object are recursed with highlight off,
        /// so only the listed object gets the outline. Children of an uncached object are recursed
        /// with the default highlight on, whatever the current flag.
        /// </summary>
        void ShowObjectsToIsolate(HashSet<GameObject> objectsToIsolate, bool highlight = true)
        {
            foreach (var item in objectsToIsolate.Where(obj => obj != null))
            {
                var children = new HashSet<GameObject>();
                foreach (Transform c in item.transform)
                {
                    if (c != null)
                        children.Add(c.gameObject);
                }
                if (!originalData.ContainsKey(item)) {
                    ShowObjectsToIsolate(children);
                    continue;
                }
                ShowObjectsToIsolate(children, false);
                // Assigns a fresh copy of the pre-x-ray material array, so the cached array itself
                // is never handed to the renderer.
                originalData[item].Renderer.materials = new List<Material>(originalData[item].Materials).ToArray();
                if (highlight) {
                    HighlightManager.Instance.HighlightForInteractionPreview(item, highlightColor);
                }
                // Moved to layer 0 while shown; XRayObjectsToIsolate writes the cached layer back.
                item.layer = 0;
            }
        }

        /// <summary>
        /// UnHighlightAll removes every highlight, not only those on these objects. Children are
        /// handled first, then each cached object gets every material slot set back to XRayMaterial
        /// and its cached layer restored.
        /// </summary>
        void XRayObjectsToIsolate(HashSet<GameObject> objectsToIsolate)
        {
            HighlightManager.Instance.UnHighlightAll();
            foreach (var item in objectsToIsolate)
            {
                if (item == null)
                    continue;
                var children = new HashSet<GameObject>();
                foreach (Transform c in item.transform)
                {
                    if (c != null)
                        children.Add(c.gameObject);
                }
                XRayObjectsToIsolate(children);
                if (!originalData.ContainsKey(item))
                    continue;
                originalData[item].Renderer.sharedMaterial = XRayMaterial;
                originalData[item].Renderer.sharedMaterials = Enumerable.Repeat(XRayMaterial, originalData[item].Renderer.sharedMaterials.Length).ToArray();
                item.layer = originalData[item].Layer;
            }
        }

        /// <summary>
        /// Order matters. Renderers, including inactive ones, are x-rayed first and post-process
        /// volumes saved and disabled next. Only then is the camera resolved: the holder's
        /// MainCamera when a holder exists, otherwise a Camera on the scene's CameraDummy, added if
        /// missing. The chosen camera must carry a PostProcessLayer.
        /// </summary>
        private void StartCapture()
        {
            GlobalScriptableData.TryToGetScriptableVariable("Main Camera Manager", out mainCameraManager);

            XRayAll(FindObjectsOfType<Renderer>(true));

            originalPostProcessVolumesStates = TurnAllPostProcessVolumesOff();

            mainCameraHolder = mainCameraManager.Value;
            mainCamera = (mainCameraHolder != null) ? mainCameraHolder.MainCamera : SingletonMonoBehavior<UIData>.Instance.SceneData.CameraDummy.GetOrAddComponent<Camera>();

            var pplayer = mainCamera.GetComponent<PostProcessLayer>();
            originalCameraPostProcessLayerEnableStare = pplayer.enabled;
            pplayer.enabled = false;

            ChangeBackgroundColor();
            HideEnvironment();
            InitHighlightManager();
        }

        /// <summary>
        /// Relies on the fields set by StartCapture. Volumes are restored before postProcessVolumes
        /// and the saved states are nulled, and mainCamera is used for the background and
        /// PostProcessLayer before it is cleared.
        /// </summary>
        private void Restore()
        {
            RestoreHighlightManager();
            RestoreEnvironment();
            RestoreBackgroundColor();
            RestoreAllPostProcessVolumes(originalPostProcessVolumesStates);
            // Only materials are restored here. XRayAll never changes layers, and shown objects
            // get their cached layer back in XRayObjectsToIsolate.
            UnXRayAll();
            postProcessVolumes = null;
            mainCamera.GetComponent<PostProcessLayer>().enabled = originalCameraPostProcessLayerEnableStare;
            originalPostProcessVolumesStates = null;
            mainCamera = null;
        }

        /// <summary>
        /// Starts from an empty cache, then saves each renderer's first shared material, a copy of
        /// its shared material array and its layer. Every slot is replaced with XRayMaterial, so a
        /// renderer with three materials ends up with three XRayMaterial entries.
        /// </summary>
        private void XRayAll(IEnumerable<Renderer> renderers)
        {
            originalData.Clear();
            foreach (var item in renderers)
            {
                var originalMaterial = item.sharedMaterial;
                Material[] originalMaterials = new Material[item.sharedMaterials.Length];
                Material[] newMaterials = new Material[item.sharedMaterials.Length];
                for (int i = 0; i < item.sharedMaterials.Length; i++)
                {
                    originalMaterials[i] = item.sharedMaterials[i];
                    newMaterials[i] = XRayMaterial;
                }
                originalData[item.gameObject] = new CacheObjectData(item, originalMaterial, originalMaterials, item.gameObject.layer);
                item.sharedMaterials = newMaterials;
                item.sharedMaterial = XRayMaterial;
            }
        }

        private void UnXRayAll()
        {
            foreach (var item in originalData.Keys)
            {
                originalData[item].Renderer.sharedMaterials = originalData[item].Materials;
                originalData[item].Renderer.sharedMaterial = originalData[item].Material;
            }
        }

        /// <summary>
        /// Includes inactive volumes. The returned states share their index order with
        /// postProcessVolumes, which is kept in a field for the restore.
        /// </summary>
        private List<bool> TurnAllPostProcessVolumesOff()
        {
            postProcessVolumes = FindObjectsOfType<PostProcessVolume>(true);
            var originalStates = new List<bool>();
            foreach (var item in postProcessVolumes)
            {
                originalStates.Add(item.enabled);
                item.enabled = false;
            }
            return originalStates;
        }

        /// <summary>
        /// Index i pairs each volume with its saved state, which holds because both lists come from
        /// the same TurnAllPostProcessVolumesOff call.
        /// </summary>
        private void RestoreAllPostProcessVolumes(List<bool> originalStates)
        {
            for (int i = 0; i < postProcessVolumes.Length; i++)
            {
                postProcessVolumes[i].enabled = originalStates[i];
            }
        }

        /// <summary>
        /// Saves fog, clear flags and background colour before overriding them;
        /// RestoreBackgroundColor writes them back on the same camera.
        /// </summary>
        private void ChangeBackgroundColor()
        {
            originalFogState = RenderSettings.fog;
            RenderSettings.fog = false;
            originalCameraClearFlag = mainCamera.clearFlags;
            mainCamera.clearFlags = CameraClearFlags.SolidColor;
            originalBackgroundColor = mainCamera.backgroundColor;
            mainCamera.backgroundColor = previewBackgroundColor;
        }

        private void RestoreBackgroundColor()
        {
            mainCamera.clearFlags = originalCameraClearFlag;
            mainCamera.backgroundColor = originalBackgroundColor;
            RenderSettings.fog = originalFogState;
        }

        /// <summary>
        /// Deactivates the whole environment root; RestoreEnvironment activates it again regardless
        /// of its earlier state.
        /// </summary>
        private void HideEnvironment()
        {
            SingletonMonoBehavior<UIData>.Instance.SceneData.Environment.SetActive(false);
        }

        private void RestoreEnvironment()
        {
            SingletonMonoBehavior<UIData>.Instance.SceneData.Environment.SetActive(true);
        }

        /// <summary>
        /// Saves the current default implementation so preview highlights use HIGHLIGHT_PLUS only
        /// while capturing.
        /// </summary>
        private void InitHighlightManager()
        {
            originalHighlightImplementation = HighlightManager.Instance.defaultImplementation;
            HighlightManager.Instance.defaultImplementation = HighlightOptions.HIGHLIGHT_IMPLEMENTATION.HIGHLIGHT_PLUS;
        }

        private void RestoreHighlightManager()
        {
            HighlightManager.Instance.defaultImplementation = originalHighlightImplementation;
        }

        /// <summary>
        /// HashSet removes duplicates across the sources. AddControllers must run last because it
        /// scans what the other steps collected.
        /// </summary>
        private HashSet<GameObject> GetAllObjectsToIsolate(InteractiveIOUI interactiveIOUI)
        {
            var toIsolate = new HashSet<GameObject>();
            AddActivators(interactiveIOUI, toIsolate);
            AddMixedRealityRelevantObjects(interactiveIOUI, toIsolate);
            AddMovingParts(interactiveIOUI, toIsolate);
            AddControllers(toIsolate);
            return toIsolate;
        }

        private void AddActivators(InteractiveIOUI interactiveIOUI, HashSet<GameObject> toIsolate)
        {
            if (interactiveIOUI.ActivatorObjects == null)
                return;
            foreach (var item in interactiveIOUI.ActivatorObjects.Where(activator => activator != null))
            {
                toIsolate.Add(item);
            }
        }

        private void AddMixedRealityRelevantObjects(InteractiveIOUI interactiveIOUI, HashSet<GameObject> toIsolate)
        {
            // Entries are not null-filtered here. The consumers ShowObjectsToIsolate,
            // XRayObjectsToIsolate and AddControllers skip nulls themselves.
            if (interactiveIOUI.MixedRealityRelevantObjects != null) {
                foreach (var item in interactiveIOUI.MixedRealityRelevantObjects)
                {
                    toIsolate.Add(item);
                }
            }
        }

        /// <summary>
        /// Walks the output tracks of the director's TimelineAsset and skips marker tracks. An
        /// Animator binding adds its GameObject only when a Renderer sits on the same transform, a
        /// GameObject binding is added directly, and other binding types are ignored. A missing
        /// director logs a warning, and a non-timeline asset returns silently.
        /// </summary>
        private void AddMovingParts(InteractiveIOUI interactiveIOUI, HashSet<GameObject> toIsolate)
        {
            var director = interactiveIOUI.ReleventPlayableDirector;
            if (!director)
            {
                Debug.LogWarning("No PlayableDirector for interaction " + interactiveIOUI.gameObject.name + ". no moving parts found for this interaction");
                return;
            }
            if (!(director.playableAsset is TimelineAsset asset))
                return;
            foreach (var timelineTrack in asset.GetOutputTracks())
            {
                if (timelineTrack == null || timelineTrack is MarkerTrack)
                    continue;
                var boundObject = director.GetGenericBinding(timelineTrack);
                if (boundObject is Animator animator)
                {
                    AddAnimatorMoveParts(animator, animator.gameObject, toIsolate);
                    if (animator.transform.TryGetComponent<Renderer>(out _))
                        toIsolate.Add(animator.gameObject);
                }
                else if (boundObject != null && boundObject is GameObject obj)
                    toIsolate.Add(obj);
            }
        }

        private void AddAnimatorMoveParts(Animator animator, GameObject target, HashSet<GameObject> toIsolate)
        {
        }

        /// <summary>
        /// Controlled objects are gathered in a separate set because adding to toIsolate while
        /// enumerating it would throw. Only one level is followed: added controlled objects are not
        /// scanned for their own controllers.
        /// </summary>
        private void AddControllers(HashSet<GameObject> toIsolate)
        {
            var controlledObjects = new HashSet<GameObject>();
            foreach (var item in toIsolate.Where(obj => obj != null))
            {
                if (!item.transform.TryGetComponent<ObjectsController>(out var controller))
                    continue;
                controlledObjects.UnionWith(controller.controlledObjects);
            }
            toIsolate.UnionWith(controlledObjects);
        }

        /// <summary>
        /// Snapshot of one renderer's pre-x-ray state, used to restore it and to mark its
        /// GameObject as swappable.
        /// </summary>
        private class CacheObjectData
        {
            public Renderer Renderer;
            public Material Material;
            public Material[] Materials;
            public int Layer;
            public CacheObjectData(Renderer renderer, Material material, Material[] materials, int layer)
            {
                Renderer = renderer;
                Material = material;
                Materials = materials;
                Layer = layer;
            }
        }
    }
