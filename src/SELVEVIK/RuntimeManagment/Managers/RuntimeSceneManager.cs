/*
 * Central scene controller for a digital-twin viewer. A single instance, set in Awake, ties
 * scriptable variables and events to camera moves, part visibility, isolation, shader swapping and
 * full scene resets. Awake wires incoming events to private handlers and OnDestroy unwires them,
 * while Start captures the main camera's starting pose that ResetCameraToStartingLocation later
 * restores. Every visibility call ends in UpdateHolderVisibility, which keeps the
 * currentHiddenInteractables set in step with each holder's IsVisible flag. ResetScene steps
 * through many other managers in sequence and then broadcasts a ResetSceneSync message, whose
 * receiver reruns ResetScene with a guard flag so the reset is not sent back again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Generic;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Tools;
using SELVEVIK.XR;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace SELVEVIK.RuntimeManagment.Managers
{
    public class RuntimeSceneManager : MonoBehaviour
    {
        #region variables and constructors

        /// <summary>
        /// Singleton reference assigned by the first instance's Awake; a later instance logs an
        /// error and leaves it pointing at the first.
        /// </summary>
        public static RuntimeSceneManager Instance;

        /// <summary>
        /// Shared scriptable state that ResetScene clears when panels close, and that SetEnvState
        /// and InitUIData read to decide whether the environment is shown.
        /// </summary>
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isPartsCatalogOpen;
        [SerializeField] private ScriptableVariable<bool> isSubSystemsOpen;
        [SerializeField] private ScriptableVariable<bool> isAROpen;
        [SerializeField] private ScriptableVariable<bool> isSlicerOn;
        [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
        [SerializeField] private ScriptableVariable<bool> isProceduresPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isOperationsPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isHotspotsToggledOn;
        [SerializeField] private ScriptableVariable<bool> isBookmarksPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isPartsMoved;
        [SerializeField] private ScriptableVariable<bool> supportShowDigitalTwinEnvironment;
        [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
        [SerializeField] private ScriptableVariable<List<camera>> sceneCameraList;
        [SerializeField] private ScriptableVariable<Transform> mainModelTransform;
        [SerializeField] private ScriptableVariable<Transform> digitalTwinRootTransform;
        [SerializeField] private ScriptableVariable<Device> activeDevice;
        [SerializeField] private ScriptableVariable<AnimationBuilderMetadata> animationBuilderEditorMetadata;

        /// <summary>
        /// Awake hooks these listeners to handlers with +=, and OnDestroy removes them, except
        /// loadAnimationBuilderStateEvent, which is tied to this component through Connect.
        /// </summary>
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener<CameraMoveData> onMoveCameraToLocation;
        [SerializeField] private ScriptableEventListener<GameObject> requestIgnoreUIElementEvent;
        [SerializeField] private ScriptableEventListener<ResetSceneConfig> requestResetSceneEvent;
        [SerializeField] private ScriptableEventListener<AnimationBuilderMetadata> loadAnimationBuilderStateEvent;

        /// <summary>
        /// sendVirtualRoomData carries ResetSceneSync messages to the shared room;
        /// exitSubsystemEvent is raised from ResetScene with the ResetCamera flag.
        /// </summary>
        [SerializeField] private ScriptableEventInvoker<GeneralVirtualRoomMessage> sendVirtualRoomData;
        [SerializeField] private ScriptableEventInvoker<bool> exitSubsystemEvent;

        public int InitActiveLayer = 10;
        public int PartIsoLayer = 10;
        /// <summary>
        /// The layer an isolated device's elements move to.
        /// </summary>
        public int IsoLayer = (int)LayersManager.Layer.IsoLayer;
        public int DefaultLayer;
        public bool CreateListOnStart;

        //my vars
        /// <summary>
        /// The VR rig a device's location moves when it has a VR position; null outside VR.
        /// </summary>
        public GameObject VrPlayer;
        public camera ActiveCamera;
        public camera MainCamera;
        /// <summary>
        /// Starting camera pose written by SetMainCameraStartingPosition and restored by
        /// ResetCameraToStartingLocation; the z distance is the local z of the camera transform's
        /// first child.
        /// </summary>
        private Vector3 cameraStartingPosition;
        private Vector3 cameraStartingRotation;
        private float cameraStartingZDistance;
        public bool IsPartIso;
        /// <summary>
        /// Picture-in-picture entries indexed by ActivatePIPItem, which points PipCamera and PipUi
        /// at the chosen entry's camera and UI.
        /// </summary>
        public List<PIPItem> PipItems;

        public camera PipCamera;

        public GameObject PipUi;
        public bool PipState;

        public static bool IsContextMenuOn = false;

        public LayerMask ActiveCameraLayerMask;

        public CrossSectionHelper mainSlicer;

        /// <summary>
        /// Written together by SetActiveRightClickGameObject, so the object and the mouse position
        /// of the same right click stay paired.
        /// </summary>
        public static GameObject ActiveRightClickObject;
        public static Vector3 RightClickMousePos = Vector3.zero;
        public static float RightClickThreshold = 20;

        /// <summary>
        /// Top-level holders; visibility changes and GUID searches walk down from these through
        /// InteractableObjectChildren, and null entries are skipped by the visibility setters.
        /// </summary>
        public List<InteractableObjectHolder> allSceneInteractableObjects = new List<InteractableObjectHolder>();

        /// <summary>
        /// Interactables whose holder was last set hidden; UpdateHolderVisibility adds and removes
        /// entries, and the set keeps repeated hides from creating duplicates.
        /// </summary>
        private HashSet<InteractableObject> currentHiddenInteractables { get; } = new HashSet<InteractableObject>();
        /// <summary>
        /// Raised once per batch by the visibility setters when notify is true, not once per
        /// object.
        /// </summary>
        public event System.Action onVisibilityChanged;
        public ScriptableEventInvoker OnResetSceneInvoker;
        /// <summary>
        /// Raised by ResetScene only when its config sets InvokeOnReset, whereas
        /// OnResetSceneInvoker fires on every reset.
        /// </summary>
        public event System.Action OnResetScene;

        private Dictionary<GameObject, int> origLayers = new Dictionary<GameObject, int>();
        private int isoPartNewLayer;
        /// <summary>
        /// Set and cleared by ResetSceneSync around its ResetScene call, so it is true only while a
        /// received reset is being applied.
        /// </summary>
        private bool isApplyingReceivedReset;

        /// <summary>
        /// Each renderer's material array from before its first rebuild, kept so RevertSceneShaders
        /// can put it back.
        /// </summary>
        private Dictionary<Renderer, Material[]> origMats = new Dictionary<Renderer, Material[]>();
        /// <summary>
        /// One rebuilt copy per source material, so renderers that share a material also share its
        /// replacement and repeated reloads create no new copies.
        /// </summary>
        private Dictionary<Material, Material> replacementMats = new Dictionary<Material, Material>();
        /// <summary>
        /// Materials already handled by the MRTK shader pass; the keys stop the same material from
        /// being processed twice.
        /// </summary>
        private Dictionary<Material, Shader> replacementShaders = new Dictionary<Material, Shader>();

        public ExtractTool currentIsolatedPart;

        /// <summary>
        /// Skybox from before the first swap; saved only once so later calls don't overwrite it
        /// with a replacement.
        /// </summary>
        private Material origSkyBoxMat;

        /// <summary>
        /// Flags selecting which ReloadSceneShaders passes run: material rebuild, skybox
        /// replacement, and in-place MRTK shader swap.
        /// </summary>
        public bool DoChangeRends = false;
        public bool DoChangeSkyBox = false;
        public bool ChangeToMRTKShader = false;

        /// <summary>
        /// Stores the object together with the mouse position at the moment of the call.
        /// </summary>
        public static void SetActiveRightClickGameObject(GameObject g)
        {
            ActiveRightClickObject = g;
            RightClickMousePos = Input.mousePosition;
        }

        #endregion


        #region Data Control

        /// <summary>
        /// Registers the singleton, stops PlayableDirectors set to play on awake, adds the
        /// undo/redo controller and hooks the handlers. A duplicate instance returns before any of
        /// this, so it neither subscribes nor adds a controller. AR state is cleared without
        /// notifying listeners.
        /// </summary>
        private void Awake()
        {
            if (Instance != null)
            {
                Debug.LogError("Duplicated Singleton");
                return;
            }

            Instance = this;
            DisplayPlayOnAwakePlayableDirectors();
            gameObject.AddComponent<DigitalTwinUndoRedoController>();

            onMoveCameraToLocation += MoveCameraToPosition;
            requestIgnoreUIElementEvent += AddUIElementToIgnore;
            requestResetSceneEvent += ResetScene;

            loadAnimationBuilderStateEvent.Connect(this, SetObjectVisibilityByList);

            if (isAROpen != null)
            {
                isAROpen.SetWithoutNotify(false);
            }
        }

        /// <summary>
        /// Handler for requestIgnoreUIElementEvent; forwards the GameObject to the static
        /// camera.AddUIElementToIgnore.
        /// </summary>
        private void AddUIElementToIgnore(GameObject gameObject)
        {
            camera.AddUIElementToIgnore(gameObject);
        }

        /// <summary>
        /// Removes the handlers added in Awake and clears AR state again without notifying.
        /// </summary>
        private void OnDestroy()
        {
            onMoveCameraToLocation -= MoveCameraToPosition;
            requestIgnoreUIElementEvent -= AddUIElementToIgnore;
            requestResetSceneEvent -= ResetScene;

            if (isAROpen != null)
            {
                isAROpen.SetWithoutNotify(false);
            }
        }

        /// <summary>
        /// Hides every PIP camera and UI and then selects the entry at id; nothing is shown until
        /// SetPIPState(true). An id outside PipItems throws from the list indexer.
        /// </summary>
        public void ActivatePIPItem(int id)
        {
            ResetAllPIPCompenents();
            PipCamera = PipItems[id].PipCamera;
            PipUi = PipItems[id].PipUi;
        }

        /// <summary>
        /// Deactivates the UI and camera of each entry but leaves PipState unchanged.
        /// </summary>
        public void ResetAllPIPCompenents()
        {
            foreach (PIPItem item in PipItems)
            {
                item.PipUi.gameObject.SetActive(false);
                item.PipCamera.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows or hides only the currently selected PIP pair, so ActivatePIPItem must have chosen
        /// one first.
        /// </summary>
        public void SetPIPState(bool state)
        {
            PipState = state;
            PipCamera.gameObject.SetActive(state);
            PipUi.gameObject.SetActive(state);
        }

        public void SetCamMoveToggle(bool state)
        {
            MainCamera.canmove = state;
        }

        /// <summary>
        /// Handler for onMoveCameraToLocation; unpacks CameraMoveData into the vector overload,
        /// with Rotation passed to the rotation parameter.
        /// </summary>
        private void MoveCameraToPosition(CameraMoveData data)
        {
            MoveCamTopoition(data.Position, data.ZDistance, data.Duration, data.Rotation);
        }

        /// <summary>
        /// Forwards to MoveToLocation with Vector3.zero as the second argument; the move takes time
        /// seconds, default 2.
        /// </summary>
        public void MoveCamTopoition(Vector3 pos, float zDistance, float time = 2, bool rotation = true)
        {
            MainCamera.MoveToLocation(pos, Vector3.zero, zDistance, time, rotation);
        }

        public void MoveCamTopoition(GameObject pos, float zDistance, float time = 2)
        {
            MainCamera.MoveToLocation(pos, zDistance, time);
        }

        /// <summary>
        /// Applies the value to each non-null top-level holder and, through the recursive default,
        /// to its subtree; notification is off per item and raised once at the end.
        /// </summary>
        public void SetObjectVisibilityAll(bool isVisible, bool notify = true)
        {
            foreach (InteractableObjectHolder item in allSceneInteractableObjects.Where(holder => holder != null))
            {
                SetObjectVisibility(item.interactable, isVisible, false);
            }

            if (notify)
            {
                onVisibilityChanged?.Invoke();
            }
        }

        /// <summary>
        /// Same batching as SetObjectVisibilityAll for an explicit list; null items are skipped
        /// inside SetObjectVisibility.
        /// </summary>
        public void SetObjectsVisiblity(List<InteractableObject> gameObjects, bool isVisible, bool notify = true)
        {
            foreach (InteractableObject item in gameObjects)
            {
                SetObjectVisibility(item, isVisible, false);
            }

            if (notify)
            {
                onVisibilityChanged?.Invoke();
            }
        }

        /// <summary>
        /// With runRecursively, SetObjectVisibilitySingle is applied through RunOnChildren (passing
        /// true); otherwise it is applied to this object alone.
        /// </summary>
        public void SetObjectVisibility(InteractableObject interactableObject, bool isVisible, bool notify = true, bool runRecursively = true)
        {
            if (interactableObject == null) return;

            if (runRecursively)
            {
                interactableObject.RunOnChildren(go =>
                {
                    SetObjectVisibilitySingle(go, isVisible);
                }, true);
            }
            else
            {
                SetObjectVisibilitySingle(interactableObject, isVisible);
            }

            if (notify)
            {
                onVisibilityChanged?.Invoke();
            }
        }
        
        /// <summary>
        /// Applies an animation builder state. When both lists are empty it returns without
        /// changing anything or notifying. Otherwise it walks every top-level holder with the
        /// hidden and isolated sets and raises onVisibilityChanged once.
        /// </summary>
        private void SetObjectVisibilityByList(AnimationBuilderMetadata data)
        {
            if (data.HiddenParts.Count == 0 && data.IsolatedParts.Count == 0) return;
            
            HashSet<InteractableObjectHolder> hiddenParts = GetInteractableObjectHolders(data.HiddenParts).ToHashSet();
            HashSet<InteractableObjectHolder> isolatedParts = GetInteractableObjectHolders(data.IsolatedParts).ToHashSet();

            foreach (InteractableObjectHolder holder in allSceneInteractableObjects)
            {
                SetPartsVisibility(holder, hiddenParts, isolatedParts);
            }

            onVisibilityChanged?.Invoke();
        }
        
        /// <summary>
        /// Resolves each id through InteractableObject.Get and takes its holder; the sequence is
        /// lazy and the caller turns it into sets.
        /// </summary>
        private IEnumerable<InteractableObjectHolder> GetInteractableObjectHolders(IEnumerable<string> ids)
        {
            return ids.Select(InteractableObject.Get).Select(io => io.HolderRef);
        }
        
        /// <summary>
        /// Visibility is inherited. A holder in neither set takes the value passed from its parent
        /// (true at the top), a hidden holder forces false for itself and its descendants, and an
        /// isolated holder forces true again; hidden wins if a holder is in both sets. Example:
        /// with A hidden and its child B isolated, A ends hidden, B visible, and B's children
        /// visible.
        /// </summary>
        private void SetPartsVisibility(InteractableObjectHolder holder, HashSet<InteractableObjectHolder> hiddenParts, HashSet<InteractableObjectHolder> isolatedParts, bool isVisible = true)
        {
            if (null == holder) return;
            
            if (hiddenParts.Contains(holder))
            {
                isVisible = false;
                ShowInPartsListManager.instance.currentlyHiddenHolders.Add(holder);
            }
            else if (isolatedParts.Contains(holder))
            {
                isVisible = true;
                ShowInPartsListManager.instance.currentlyIsolatedParts.Add(holder);
            }
            
            UpdateHolderVisibility(holder.interactable, isVisible);
            
            foreach (InteractableObjectHolder child in holder.InteractableObjectChildren)
            {
                SetPartsVisibility(child, hiddenParts, isolatedParts, isVisible);
            }
        }
        
        /// <summary>
        /// The collider is toggled even when the object has no holder; holder state and the hidden
        /// set change only when HolderRef exists.
        /// </summary>
        private void SetObjectVisibilitySingle(InteractableObject interactable, bool visible)
        {
            if (interactable == null) return;

            if (interactable.TryGetComponent(out Collider collider))
            {
                collider.enabled = visible;
            }

            if (interactable.HolderRef == null) return;

            UpdateHolderVisibility(interactable, visible);
        }

        /// <summary>
        /// Keeps the holder's IsVisible flag and currentHiddenInteractables in step; the caller
        /// supplies an interactable whose HolderRef is set.
        /// </summary>
        private void UpdateHolderVisibility(InteractableObject interactable, bool visible)
        {
            interactable.HolderRef.IsVisible = visible;
            if (visible)
            {
                currentHiddenInteractables.Remove(interactable);
            }
            else
            {
                currentHiddenInteractables.Add(interactable);
            }
        }

        /// <summary>
        /// While the device is isolated the active camera's clicks and obstacle checks use its iso
        /// layer mask; otherwise its normal one.
        /// </summary>
        public void SetIsoState(bool state)
        {
            ActiveCamera.SetMode(state ? "Iso" : "Normal");
        }

        /// <summary>
        /// With no isoPart given, entering isolation uses ExtractManager's active drag part and
        /// leaving uses the last isolated part. Entering wraps that part's holder in a one-element
        /// list for HideUnselectedCommand; leaving runs ShowAllCommand. Both commands run through
        /// DoWithoutSync.
        /// </summary>
        public void SetPartIso(bool state, ExtractTool isoPart = null, bool extractPartEffected = true)
        {
            if (isoPart == null)
            {
                isoPart = state ? ExtractManager.Instance.ActiveDragPart : currentIsolatedPart;
            }

            currentIsolatedPart = isoPart;

            if (state) {
                List<InteractableObjectHolder> list = new List<InteractableObjectHolder>();
                
                list.Add(isoPart.InteractableObjectRef.HolderRef);

                var hideUnselectedCommand = new HideUnselectedCommand(list);
                hideUnselectedCommand.DoWithoutSync();

            } else {
                var command = new ShowAllCommand();
                command.DoWithoutSync();
            }
        }

         
        /// <summary>
        /// Runs after Awake, once the scene is set up; the mask and pose read here are what later
        /// resets go back to.
        /// </summary>
        private void Start()
        {
            ActiveCameraLayerMask = MainCamera.MainCamera.cullingMask;
            SetMainCameraStartingPosition();
           
            if (UIData.Instance != null)
            {
                InitUIData();
            }
        }

        /// <summary>
        /// Publishes the main model and scene root transforms through the scriptable variables, and
        /// destroys the scene environment when the immersive room is open and the
        /// environment-support check fails.
        /// </summary>
        private void InitUIData()
        {
            UIData.Instance.CopyCameraDummy();
            mainModelTransform.Value = UIData.Instance.MainModel.transform;

            if (SceneRoot.Instance != null)
            {
                digitalTwinRootTransform.Value = SceneRoot.Instance.transform;
            }

            if (isImmersiveRoomOpen.Value && !supportShowDigitalTwinEnvironment)
            {
                Destroy(UIData.Instance.SceneData.Environment);
            }
        }

        /// <summary>
        /// Can be called again to make the camera's current pose the new reset target.
        /// </summary>
        public void SetMainCameraStartingPosition()
        {
            cameraStartingPosition = MainCamera.transform.position;
            cameraStartingRotation = MainCamera.transform.eulerAngles;
            cameraStartingZDistance = MainCamera.transform.GetChild(0).localPosition.z;
        }

        /// <summary>
        /// Reloads the active scene by name, discarding runtime state instead of resetting it piece
        /// by piece.
        /// </summary>
        public void ReloadScene()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Parameterless form: the other config fields keep their ResetSceneConfig defaults, and
        /// OnResetScene is not raised.
        /// </summary>
        public void ResetScene() => ResetScene(new ResetSceneConfig {InvokeOnReset = false});

        /// <summary>
        /// Steps run in sequence: camera, x-ray and isolation, panels and lists, zero states and
        /// flags, device location, active parts list, highlights and subsystems, then the reset
        /// events, undo history and broadcast.
        /// </summary>
        public void ResetScene(ResetSceneConfig config)
        {
            if (config.ResetCamera)
            {
                ResetCameraToStartingLocation();
            }

            ResetXRayFeature();

            // Leaving isolation runs ShowAllCommand, so every part becomes visible again.
            SetPartIso(false, null, true);

            if (ShowInPartsListManager.instance != null && config.CloseAllPanels)
            {
                ShowInPartsListManager.instance.CloseUI();
            }

            if (config.CloseAllPanels && global::PanelManager.Instance)
            {
                global::PanelManager.Instance.ResetAllPanels();
            }

            if (SceneObjectsListManager.Instance != null)
            {
                SceneObjectsListManager.Instance.ResetList();
                SceneObjectsListManager.Instance.SetSparePartsToggleWithoutNotifying(false);
            }

            ZeroStateManager.ResetAllStates();

            if (config.CloseAllPanels)
            {
                isBookmarksPanelOpen.Value = false;
                isPartsCatalogOpen.Value = false;

                isSubSystemsOpen.Value = false;
                // Raised only when panels close, carrying whether the camera is being reset.
                exitSubsystemEvent.Invoke(config.ResetCamera);

                // AR closes only when no procedure is open and the config allows an AR reset.
                if (isProcedureOpen.Value == false && isAROpen.Value && config.ResetAR)
                {
                    isAROpen.Value = false;
                }

                isSlicerOn.Value = false;

                if (isHotspotsToggledOn != null)
                {
                    isHotspotsToggledOn.Value = false;
                }
                isProceduresPanelOpen.Value = false;
                isOperationsPanelOpen.Value = false;
            }

            // Cleared on every reset, whatever the config says.
            isPartsMoved.Value = false;

            if (config.ResetCamera)
            {
                UIData.Instance.SceneData.MainDevice?.MoveToMainLocation();
            }
           

            if (UIData.HasInstance && SceneObjectsListManager.Instance &&
                SceneObjectsListManager.Instance.SceneObjectsLoader)
            {
                // The list flag is ForceCadList XOR (animation builder not running AND current
                // list not CAD). Example: outside the builder with a non-CAD list, the bracket is
                // true, so without ForceCadList true is passed and with it false; while the
                // builder runs the bracket is false, so ForceCadList passes through unchanged.
                PartsCatalogLists.SetActiveList(config.ForceCadList ^
                                                (!CustomInteractionEditor
                                                    .IsAnimationBuilderRunning &&
                                                 !PartsCatalogLists.IsCADList), UIData.Instance.MainModel,
                    SceneObjectsListManager.Instance.SceneObjectsLoader);
            }

            HighlightManager.Instance.UnHighlightAll();

            if (SubSystemsManager.HasInstance)
            {
                SubSystemsManager.Instance.ResetScene();
            }

            if (config.InvokeOnReset)
            {
                OnResetScene?.Invoke();
            }

            // Fires on every reset, unlike OnResetScene.
            OnResetSceneInvoker.Invoke();
            if (config.ResetUndoRedo)
            {
                UndoRedoManager.TryToClear();
            }

            // Local resets are broadcast to the shared room. Resets triggered by a received
            // ResetSceneSync are not sent again. Remote receivers never reset the camera, because
            // OnDataReceived forces ResetCamera to false.
            if (!isApplyingReceivedReset)
            {
                sendVirtualRoomData.Invoke(new ResetSceneSync(invokeOnReset: config.InvokeOnReset));
            }
        }

        /// <summary>
        /// Only does the parts part of ResetScene.
        /// E.g. gets rid of the highlights, doesn't reset the camera.
        /// </summary>
        public void ResetPartsForSubSystemSwitch()
        {
            ResetXRayFeature();
            SetPartIso(false, null, true);
            if (ShowInPartsListManager.instance != null)
            {
                ShowInPartsListManager.instance.CloseUI();
            }

            // Stops running operations instead of calling the subsystem manager's ResetScene.
            if (SubSystemsManager.HasInstance) SubSystemsManager.Instance.StopAllOperations();

            // Resets each ZeroStateManager found in the scene one by one, where ResetScene calls
            // the static ResetAllStates.
            foreach (ZeroStateManager manager in FindObjectsOfType<ZeroStateManager>())
            {
                manager.ResetState();
            }

            HighlightManager.Instance.UnHighlightAll();
        }

        /// <summary>
        /// Static, so it needs no scene manager instance: clears x-ray in the parts list, then
        /// turns it off on every MaterialManager found in the scene.
        /// </summary>
        public static void ResetXRayFeature()
        {
            ShowInPartsListManager.Instance.UnxrayAllParts();
            MaterialManager[] allMaterials = FindObjectsOfType<MaterialManager>();

            for (int i = 0; i < allMaterials.Length; i++)
            {
                allMaterials[i].SetXrayTo(false);
            }
        }

        /// <summary>
        /// Stops any camera move in progress first so it can't overwrite the restored pose; the
        /// child gets back its starting z distance with zero x, y and zero local rotation.
        /// </summary>
        public void ResetCameraToStartingLocation()
        {
            if (MainCamera == null)
                return;
            MainCamera.StopMoveToLocation();
            MainCamera.transform.position = cameraStartingPosition;
            MainCamera.transform.eulerAngles = cameraStartingRotation;
            Transform camTransform = MainCamera.transform.GetChild(0);
            camTransform.localPosition = new Vector3(0, 0, cameraStartingZDistance);
            camTransform.localEulerAngles = new Vector3(0, 0, 0);
        }

        public void QuitApp()
        {
            Application.Quit();
        }

        /// <summary>
        /// Toggles x-ray on the main device's material manager.
        /// </summary>
        public void ToggleCoversXray()
        {
            UIDataUIManager.Instance.GetMainDevice().DeviceMaterialManager.ToggleXray();
        }

        /// <summary>
        /// Flips the environment's active state, though SetEnvState can still keep it hidden.
        /// </summary>
        public void ToggleEnvironment()
        {
            GameObject env = UIDataUIManager.Instance.UIData.SceneData.Environment;
            if (env != null)
            {
                SetEnvState(!env.activeSelf);
            }
        }

        /// <summary>
        /// The environment becomes active only if state is true, AR is closed and environment
        /// support is on, so asking to show it during AR leaves it hidden.
        /// </summary>
        public void SetEnvState(bool state)
        {
            UIData.GetEnvironment().Do(env =>
            {
                env.SetActive(state && !isAROpen.Value && supportShowDigitalTwinEnvironment.Value);
            });
        }

        /// <summary>
        /// Up to three passes, each gated by its flag: rebuild every renderer's materials, swap
        /// shared materials to the MRTK shader in place, and replace the skybox material.
        /// </summary>
        public void ReloadSceneShaders()
        {
            if (DoChangeRends)
            {
                GameObject[] objs = gameObject.scene.GetRootGameObjects();
                foreach (GameObject o in objs)
                {
                    o.RunOnChildren(go =>
                    {
                        if (go.TryGetComponent(out Renderer r))
                        {
                            ReloadShaders(r);
                        }
                    }, true);
                }
            }

            if (ChangeToMRTKShader)
            {
                GameObject[] objs = gameObject.scene.GetRootGameObjects();
                foreach (GameObject o in objs)
                {
                    o.RunOnChildren(go =>
                    {
                        if (!go.TryGetComponent(out Renderer r))
                        {
                            return;
                        }

                        // Each material is handled once. One with no shader gets the MRTK shader,
                        // which is recorded; one whose shader name Shader.Find resolves is
                        // switched too; otherwise it is logged and left alone. These edits change
                        // the shared materials directly rather than copies.
                        foreach (Material mat in r.sharedMaterials)
                        {
                            if (mat && !replacementShaders.ContainsKey(mat))
                            {
                                replacementShaders.Add(mat, mat.shader);

                                if (!mat.shader)
                                {
                                    mat.shader = RuntimeXrManager.Instance.MRTKSHaderRef;
                                    replacementShaders[mat] = mat.shader;
                                }
                                else if (Shader.Find(mat.shader.name))
                                {
                                    mat.shader = RuntimeXrManager.Instance.MRTKSHaderRef;
                                }
                                else
                                {
                                    Debug.Log("Didnt find this shader " + mat.shader.name);
                                }
                            }
                        }
                    }, true);
                }
            }

            if (DoChangeSkyBox)
            {
                // Saved only before the first swap, so RevertSceneShaders gets the true original.
                if (origSkyBoxMat == null)
                {
                    origSkyBoxMat = RenderSettings.skybox;
                }

                RenderSettings.skybox = GetReplacementMat(RenderSettings.skybox);
            }
        }

        /// <summary>
        /// Restores each renderer's array saved by ReloadShaders, plus the saved skybox; renderers
        /// never rebuilt stay as they are. The caches are kept, so a later reload reuses the same
        /// replacement materials.
        /// </summary>
        public void RevertSceneShaders()
        {
            GameObject[] objs = gameObject.scene.GetRootGameObjects();
            foreach (GameObject o in objs)
            {
                o.RunOnChildren(go =>
                {
                    Renderer r = go.GetComponent<Renderer>();
                    if (r && origMats.ContainsKey(r))
                        r.sharedMaterials = origMats[r];
                }, true);
            }

            if (origSkyBoxMat)
            {
                RenderSettings.skybox = origSkyBoxMat;
            }
        }

        /// <summary>
        /// Saves the original array only the first time, so repeated reloads still revert to the
        /// true originals, then fills each slot with its cached or newly built replacement.
        /// </summary>
        private void ReloadShaders(Renderer renderer)
        {
            if (!origMats.ContainsKey(renderer))
                origMats[renderer] = renderer.sharedMaterials;

            Material[] newMats = new Material[renderer.sharedMaterials.Length];

            for (int i = 0; i < newMats.Length; i++)
            {
                newMats[i] = GetReplacementMat(renderer.sharedMaterials[i]);
            }

            renderer.sharedMaterials = newMats;
        }

        /// <summary>
        /// Builds a copy on the shader found by the source shader's name, copies properties and
        /// caches it per source material. A null material, or a shader name Shader.Find cannot
        /// resolve, returns the input unchanged.
        /// </summary>
        private Material GetReplacementMat(Material mat)
        {
            if (mat)
            {
                // Read before the shader is assigned and written back after, because assigning a
                // shader resets a material's render queue to the shader's default.
                int renderQueue = mat.renderQueue;

                Shader newShader = Shader.Find(mat.shader.name);
                if (newShader)
                {
                    Material newMat;

                    if (replacementMats.ContainsKey(mat))
                    {
                        newMat = replacementMats[mat];
                    }
                    else
                    {
                        newMat = new Material(newShader);
                        newMat.CopyPropertiesFromMaterial(mat);
                        newMat.shader = newShader;

                        newMat.renderQueue = renderQueue;

                        replacementMats[mat] = newMat;
                    }

                    return newMat;
                }
            }

            return mat;
        }

        /// <summary>
        /// Stops every PlayableDirector set to play on awake and clears its flag; other directors
        /// are untouched.
        /// </summary>
        private void DisplayPlayOnAwakePlayableDirectors()
        {
            PlayableDirector[] playableDirectors = FindObjectsOfType<PlayableDirector>();

            foreach (PlayableDirector director in playableDirectors)
            {
                if (director.playOnAwake)
                {
                    director.playOnAwake = false;
                    director.Stop();
                }
            }
        }

        /// <summary>
        /// Depth-first search of each top-level holder's tree by GameobjectGUID, returning the
        /// first match or null when none matches.
        /// </summary>
        public InteractableObjectHolder FindSceneObjectItemHolder(string Id)
        {
            foreach (InteractableObjectHolder it in Instance.allSceneInteractableObjects)
            {
                InteractableObjectHolder child = FindSceneObjectItemHolder(it, Id);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        private InteractableObjectHolder FindSceneObjectItemHolder(InteractableObjectHolder holder, string Id)
        {
            if (holder.ThisInteractableObject.GameobjectGUID.Equals(Id))
            {
                return holder;
            }

            foreach (InteractableObjectHolder it in holder.InteractableObjectChildren)
            {
                InteractableObjectHolder child = FindSceneObjectItemHolder(it, Id);
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Puts each hidden interactable back on its StartLayer and empties the set; the holders'
        /// IsVisible flags are not changed here.
        /// </summary>
        public void ResetObjectsVisibility()
        {
            foreach (InteractableObject it in currentHiddenInteractables)
            {
                it.gameObject.layer = it.StartLayer;
            }

            currentHiddenInteractables.Clear();
        }

        #endregion

        /// <summary>
        /// Network message for scene resets: only invokeOnReset is sent, and the NonSerialized
        /// config is filled in on arrival.
        /// </summary>
        public class ResetSceneSync : GeneralVirtualRoomMessage
        {
            public bool invokeOnReset;

            [NonSerialized] ResetSceneConfig resetSceneConfig = new ResetSceneConfig();

            public ResetSceneSync(bool invokeOnReset = false)
            {
                this.invokeOnReset = invokeOnReset;
            }

            public override void OnDataReceived()
            {
                resetSceneConfig.InvokeOnReset = invokeOnReset;
                resetSceneConfig.ResetCamera = false;
                RuntimeSceneManager.Instance.isApplyingReceivedReset = true;
                // The guard is held only for this call; finally clears it even if ResetScene
                // throws, so later local resets still broadcast.
                try
                {
                    RuntimeSceneManager.Instance.ResetScene(resetSceneConfig);
                }
                finally
                {
                    RuntimeSceneManager.Instance.isApplyingReceivedReset = false;
                }
            }
        }
    }
}
