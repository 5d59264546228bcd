/*
 * Binds one procedure interaction step in the scene to its data record and drives what happens
 * when that step is activated or deactivated. Start wires OnActivate and OnDeactivate to activator
 * registration, pointer or cue-line display, mixed-reality highlighting and the muted-object
 * toggles. It also sets the step's timeline to manual updates and mutes activation tracks whose
 * objects end the clip hidden. Editor-facing methods fill the record's path, name and project key
 * before SyncToServer or DeleteFromServer send it through the generic network layer. Timeline
 * sampling helpers scrub the director to read activation states or the camera's first-frame pose,
 * and then restore what they changed.
 */
using System.Collections.Generic;
using EasyEditor;
using Microsoft.MixedReality.Toolkit.SpatialAwareness;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.Timeline;
using UnityEngine.Video;
using System;
using BestHTTP;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.NetworkManager;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using MyBox;
using UnityEngine.Serialization;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityEngine.Playables;

namespace SELVEVIK.Procedure
{
    /// <summary>
    /// script for managing and controlling a procedure interaction step, including animation, duration, and camera functionalities.
    /// </summary>
    [ExecuteAlways]
    public class InteractiveIOUI : MonoBehaviour
    {
        /// <summary>
        /// Registry of every instance currently enabled; because of ExecuteAlways this includes
        /// edit mode, with entries added in OnEnable and removed in OnDisable.
        /// </summary>
        public static List<InteractiveIOUI> AllInteractiveIOUI = new List<InteractiveIOUI>();

        /// <summary>
        /// Data record sent to the server; CreateID, UpdateIOUIInfo and UpdateIOUIProjectInfo write
        /// into it, and its InteractionValueType selects which typed event is shown and whether
        /// SetDuration applies.
        /// </summary>
        public SELVEVIK.Data.InteractiveIO InteractiveIORef;
        [Tooltip("The location for the camera at this interaction will be taken for the connected GameObject.")]
        public GameObject CameraLocation;
        [Tooltip("The location for the XR Menu Location at this interaction will be taken for the connected GameObject.")]
        public GameObject XRMenuLocation;
        [Tooltip("The animation for the interaction will be taken from the connected PlayableDirector. if this is empty, the interaction will not play any animation.")]
        public PlayableDirector ReleventPlayableDirector;
        /// <summary>
        /// Defaults to 0.3 and is overwritten by SetDuration only for value types that HasDuration
        /// accepts.
        /// </summary>
        [Tooltip("This shows the current position of the animation in the timeline by seconds.")]
        [ReadOnly]
        [HideInInspector]
        public float InteractionLength = .3f;
        [Tooltip("Sets the distance of the camera from the 'Camera Location' GameObject, works by meters.")]
        [EasyEditor.Visibility("IsUseZDistance")]
        public float ZDistance;
        [Tooltip("If on, camera will be offset at the z axis from 'Camera Location', this works by meters.")]
        [HideInInspector]
        public bool UseZDistance;
        /// <summary>
        /// Number of topmost ancestors that GetInteractiveIOPath leaves out of the path.
        /// </summary>
        [Tooltip("")]
        [ReadOnly]
        [HideInInspector]
        public int PathLevelStartIndex = 1;
        [Tooltip("")]
        [ReadOnly]
        [HideInInspector]
        public bool IsStatic;
        /// <summary>
        /// When true, PopulateActivationTracksAndObjects mutes nothing, and
        /// GetCamPositionFirstFrame samples the camera clip at its end instead of at time 0.
        /// </summary>
        [HideInInspector]
        public bool IsReverse = true;
        [Tooltip("If this is on, the procedure will wait until an object is interacted with (e.g click on an object). \nit is recommended to add objects to 'Activator Objects' field if 'requires interaction' is on.")]
        [HideInInspector]
        public bool RequiresInteraction;
        [Tooltip("The same as 'Requires Interaction' toggle, but this will override the web 'interact' option when editing the procedure nodes.")]
        [HideInInspector]
        public bool ForceRequiresInteraction;
        [Tooltip("If this is on, the 'next' button will be disabled. recommended only if there is a clickable object in the interaction.")]
        [HideInInspector]
        public bool DisableNextButton;
        [Tooltip("This forces the objects in 'Activator Objects' to show, even if they are supposed to be turned off. Used when the interaction plays in reverse, and the object that disappeared should be clickable from the start.")]
        [HideInInspector]
        public bool ForceActivatorOn = true;
        [Tooltip("If this is on, when the animation is complete, the interaction will proceed to the next one without the need to click on the 'next' button.")]
        public bool MarkNodeContinueOnComplete = true;

        [Tooltip("If checked, interaction will start right after the previous step instead of waiting for the camera animation to the new position to finish")]
        public bool DontWaitForCameraTween = false;

        public UnityEvent OnActivate;
        public UnityEvent OnDeactivate;
        public UnityEventBool ToggleStates;

        [FormerlySerializedAs("GameObjectsToReturnInTheEndOfTheStep")]
        [EasyEditor.Visibility("IsBoolEvent")]
        public InteractionBoolEvent OnBoolEvent;

        [EasyEditor.Visibility("IsBoolEvent")]
        [ReadOnly]
        public bool CurrentBoolState;

        [EasyEditor.Visibility("IsNumberEvent")]
        public InteractionNumberEvent OnNumberEvent;

        [EasyEditor.Visibility("IsTextureEvent")]
        public InteractionTextureEvent OnTextureEvent;


        /// <summary>
        /// Only ever set to an empty list in SavePositions, so LoadPositions has nothing to restore
        /// unless entries are added elsewhere.
        /// </summary>
        private List<GameObjectsStartingPosition> GameObjectsStartingPositions;
        [Tooltip("Default value to be sent in OnStringEvent in case the string is empty")]

        [EasyEditor.Visibility("IsStringEvent")]
        public string DefaultStringValue;
        /// <summary>
        /// Static, so every instance shares one lookup; InitializeScriptableVariables resolves it
        /// by name the first time any instance starts.
        /// </summary>
        private static ScriptableVariable<Node> activeProcedureNode;
        private static ScriptableVariable<int> activeInteractionIndex;

        [EasyEditor.Visibility("IsStringEvent")]
        public InteractionStringEvent OnStringEvent;
        /// <summary>
        /// Sends the string configured for the active interaction item, or DefaultStringValue when
        /// none is set, to OnStringEvent listeners.
        /// </summary>
        public void InvokeStringEvent()
        {
            string sentString = null;
            // Needs InitializeScriptableVariables to have found both variables; the bounds check
            // only guards against an index past the end of the list.
            if (activeProcedureNode.Value != null &&  activeProcedureNode.Value.NodeInteractionItems != null && activeInteractionIndex.Value < activeProcedureNode.Value.NodeInteractionItems.Count)
            {
                sentString = activeProcedureNode.Value.NodeInteractionItems[activeInteractionIndex.Value].StringInteractionParams.Text;
            }
            
            // An empty text is treated like a missing one, so an item whose Text is "" still sends
            // DefaultStringValue.
            if (string.IsNullOrEmpty(sentString))
            {
                sentString = DefaultStringValue;
            }
            
            OnStringEvent.Invoke(sentString);
        }

        /// <summary>
        /// Helper hierarchy built by GetCamPositionFirstFrame: world offset is the parent, clip
        /// offset is its child, and camera location is the innermost object.
        /// </summary>
        private GameObject firstFrameCameraLocation;
        private GameObject firstFrameCameraWorldOffset;
        private GameObject firstFrameCameraClipOffset;
        
        [HideInInspector]
        [ReadOnly]
        public float CurrentTime;

        [EasyEditor.Visibility("IsStringEvent")]
        [SerializeField]
        private ScriptableEventInvoker<string> interactionStringEvent;

        public List<GameObject> ActivatorObjects = new List<GameObject>();
        public List<GameObject> PointerObjects = new List<GameObject>();
       

        public List<GameObject> MixedRealityRelevantObjects = new List<GameObject>();
     
        public List<MixedRealityOverrideSetting> MixedRealityOverrideSettings = new List<MixedRealityOverrideSetting>();

        [HideInInspector]
        public bool DoDebug = false;

        /// <summary>
        /// Objects whose activation tracks were muted; DisableMutedObjects and ActivateMutedObjects
        /// switch them directly instead of letting the timeline do it.
        /// </summary>
        private List<GameObject> mutedObjects = new List<GameObject>();
        /// <summary>
        /// Kept so OnDestroy can unmute these tracks, since muting changes the TimelineAsset's
        /// track and not just this instance.
        /// </summary>
        private List<ActivationTrack> mutedTracks = new List<ActivationTrack>();
        [HideInInspector]
        public bool alreadyDisabled = false;

        public void OnEnable()
        {
            AllInteractiveIOUI.Add(this);
        }

        public void OnDisable()
        {
            AllInteractiveIOUI.Remove(this);
        }

        /// <summary>
        /// Builds a "/"-terminated path from the ancestor names, outermost first, skipping the top
        /// PathLevelStartIndex ancestors. Example: object Step under Root/Interactions/Category
        /// with index 1 gives parents [Category, Interactions, Root]; i starts at 3-1-1=1, so the
        /// result is "Interactions/Category/". If the index is at least the number of ancestors,
        /// the result is empty.
        /// </summary>
        public string GetInteractiveIOPath()
        {
            List<Transform> parents = new List<Transform>();

            Transform t = transform.parent;
            while (t != null)
            {
                parents.Add(t);
                t = t.parent;
            }

            string interactiveIOPath = "";
            // Parents were gathered from nearest to root, so counting down puts the outer names
            // first.
            for (int i = parents.Count - 1 - PathLevelStartIndex; i >= 0; i--)
            {
                interactiveIOPath = interactiveIOPath + parents[i].name + "/";
            }

            return interactiveIOPath;
        }


        /// <summary>
        /// Shows or hides the guidance for PointerObjects: cue lines when VR is active, otherwise
        /// the screen pointers from PointerToObjectManager.
        /// </summary>
        public void SetPointerState(bool state)
        {
            // Turning guidance on is skipped when the active mod has SHOW_CUE disabled, but
            // turning it off always goes through so leftover pointers are cleared.
            if (state && !ProcedureModsManager.ActiveMod.Features.SHOW_CUE)
            {
                return;
            }
            if (RuntimeXrManager.Instance.IsVrActive)
            {
                if (state)
                {
                    CueLineManager.Instance?.ShowLines(PointerObjects.ToArray());
                }
                else
                {
                    CueLineManager.Instance?.HideLines();
                }
                // In VR the screen-pointer manager is not called at all.
                return;
            }

            PointerToObjectManager.Instance.SetPointersState(PointerObjects, state);
        }
        
        /// <summary>
        /// Auto generates a clean id, indicating that this entry has new features.
        /// </summary>
        public void CreateID()
        {
            // A fresh GUID each call, so calling this again on an existing record gives it a new
            // identity on the server.
            InteractiveIORef.InteractiveStepID = System.Guid.NewGuid().ToString();
            InteractiveIORef.ProjectRef = ApplicationConfig.ProjectKey; // project reference

            InteractiveIORef.ActionName = gameObject.name;
            InteractiveIORef.HasID = true;
        }
        /// <summary>
        /// Updates essential information for procedure interaction.
        /// </summary>

        public void UpdateIOUIInfo()
        {
            // Call before SyncToServer, which refuses to send a record with an empty ActionName or
            // InteractiveIOPath.
            InteractiveIORef.ProjectRef = ApplicationConfig.ProjectKey; // project reference

            InteractiveIORef.InteractiveIOPath = GetInteractiveIOPath();
            InteractiveIORef.ActionName = gameObject.name;
        }

        /// <summary>
        /// Sync the current object to the database.
        /// </summary>

        public void SyncToServer(Action onSuccess = null, Action onFail = null)
        {
            // Both checks log and return without calling either callback, so callers waiting on
            // onSuccess or onFail get neither here.
            if (string.IsNullOrEmpty(InteractiveIORef.ActionName))
            {
                Debug.LogError("Missing Action Name");
                return;
            }
            if (string.IsNullOrEmpty(InteractiveIORef.InteractiveIOPath))
            {
                Debug.LogError("Missing Path. Need to be in the Hierarchy under Interactions/SomeGeneralCategory/{Interaction} (in case it's set to 'Path Level Start Index' 1)");
                return;
            }

            // PUTs the whole record to the update path; the success callback gets the deserialized
            // interaction, the failure callback the response.
            GenericNetwork<SELVEVIK.Data.InteractiveIO>.Put((interaction) =>
            {
                Debug.Log($"{interaction} Synced");
                onSuccess?.Invoke();
            }, (res) => {
                Debug.Log("failed to upload interaction.\n" + res.Message);
                onFail?.Invoke();
            }, InteractionNetworkManager.UpdatePath(), InteractiveIORef);
        }

        /// <summary>
        /// Delete the current object from the database.
        /// </summary>
        public void DeleteFromServer()
        {
            // Sends a GET to the delete path for this step's ID and logs whatever comes back.
            GenericNetwork<string>.Get(Debug.Log, InteractionNetworkManager.DeletePath(InteractiveIORef.InteractiveStepID));
        }

        /// <summary>
        /// Transfer the Objects that should trigger pointer into the corresponding format.
        /// </summary>
        private void HandleActivatorObjects()
        {
            // A single null entry stops the method before the listener is added and before
            // RequiresInteraction is set.
            foreach (GameObject go in ActivatorObjects)
            {
                if (go == null)
                {
                    return;
                }
            }

            // this method is invoked from OnValidate, so I can't use the 'ToggleIO'.
            ToggleStates.AddListener(SetActivatorObjects);

            // Any non-null activator list makes the step wait for an interaction.
            RequiresInteraction = true;
        }
        /// <summary>
        /// Rebuilds PointerObjects and MixedRealityRelevantObjects from ActivatorObjects without
        /// duplicates. Copying stops at the first null entry, so the entries after it are left out.
        /// </summary>
        public void CopyActivatorObjects()
        {
            PointerObjects.Clear();
            MixedRealityRelevantObjects.Clear();
            foreach (GameObject go in ActivatorObjects)
            {
                if (go == null)
                {
                    return;
                }

                if (!PointerObjects.Contains(go))
                {
                    PointerObjects.Add(go);
                }

                if (!MixedRealityRelevantObjects.Contains(go))
                {
                    MixedRealityRelevantObjects.Add(go);
                }
            }
        }

        /// <summary>
        /// Runs when the object is edited in the inspector, so RequiresInteraction is turned on as
        /// soon as non-null activators are assigned.
        /// </summary>
        private void OnValidate()
        {
            if (ActivatorObjects != null && ActivatorObjects.Count > 0)
            {
                HandleActivatorObjects();
            }
        }
        

        /// <summary>
        /// The order in which listeners are added here is the order they run. On activate:
        /// activator registration with ForceActivatorOn, then pointers and highlights, then
        /// DisableMutedObjects. On deactivate: activators cleared, then guidance hidden, then
        /// ActivateMutedObjects.
        /// </summary>
        private void Start()
        {
            InitializeScriptableVariables();

            SetDuration();
            OnActivate.AddListener(() => { ToggleStates.Invoke(ForceActivatorOn); });
            OnDeactivate.AddListener(() => { ToggleStates.Invoke(false); });

            if (ActivatorObjects.Count > 0)
            {
                HandleActivatorObjects();
            }

            // Pointers fall back to all activators only when no pointers were set in the
            // inspector.
            if (ActivatorObjects.Count > 0 && PointerObjects.Count == 0)
            {
                foreach (GameObject go in ActivatorObjects)
                {
                    PointerObjects.Add(go);
                }
            }

            OnActivate.AddListener(() =>
            {
                SetPointerState(true);
                SetMrObjectsState(true);
            });
            OnDeactivate.AddListener(() =>
            {
                SetPointerState(false);
                SetMrObjectsState(false);
            });

            // Mixed reality highlighting falls back to just the first activator.
            if (MixedRealityRelevantObjects != null && MixedRealityRelevantObjects.Count == 0 && ActivatorObjects != null && ActivatorObjects.Count > 0)
            {
                MixedRealityRelevantObjects.Add(ActivatorObjects[0]);
            }

            OnActivate.AddListener(DisableMutedObjects);
            OnDeactivate.AddListener(ActivateMutedObjects);

            if (ReleventPlayableDirector == null)
            {
                return;
            }

            // Manual mode means the timeline moves only when the code sets its time and calls
            // Evaluate, as SnapToEnd, SnapToZero and EvaluateAt do.
            ReleventPlayableDirector.timeUpdateMode = DirectorUpdateMode.Manual;

            // Runs after the listeners are added, so an object muted here is already covered by
            // the activate and deactivate toggles.
            PopulateActivationTracksAndObjects();
        }

        /// <summary>
        /// If a variable is not found, its field stays null and the lookup is tried again on the
        /// next Start.
        /// </summary>
        private static void InitializeScriptableVariables()
        {
            if (activeProcedureNode == null)
            {
                GlobalScriptableData.TryToGetScriptableVariable("Active Procedure Node", out activeProcedureNode);
            }

            if (activeInteractionIndex == null)
            {
                GlobalScriptableData.TryToGetScriptableVariable("Active Interaction Index", out activeInteractionIndex);
            }
        }


        /// <summary>
        /// Jumps the timeline to its last frame and applies it right away, keeping CurrentTime in
        /// step with the director.
        /// </summary>
        public void SnapToEnd()
        {
            if (ReleventPlayableDirector) {
                CurrentTime = (float)ReleventPlayableDirector.duration;
                ReleventPlayableDirector.time = ReleventPlayableDirector.duration;
                ReleventPlayableDirector.Evaluate();
            }
        }

        public void SnapToZero()
        {
            if (ReleventPlayableDirector)
            {
                CurrentTime = 0;
                ReleventPlayableDirector.time = 0;
                ReleventPlayableDirector.Evaluate();
            }
        }

        /// <summary>
        /// Cue lines are shown or hidden whatever the XR mode. The highlight loop is skipped only
        /// when turning on without mixed reality, so turning off always unhighlights.
        /// </summary>
        public void SetMrObjectsState(bool state)
        {
            if (state)
            {
                CueLineManager.Instance?.ShowLines(PointerObjects.ToArray());
            }
            else
            {
                CueLineManager.Instance?.HideLines();
            }
            // Uses the non-short-circuit "&", so IsMRActive is read even when state is false; the
            // result matches "&&".
            if (!RuntimeXrManager.Instance.IsMRActive & state)
            {
                return;
            }
            foreach (var pointableObject in MixedRealityRelevantObjects)
            {
                if (state)
                {
                    HighlightManager.Instance.HighlightObject(pointableObject);
                }
                else
                {
                    HighlightManager.Instance.UnHighlightObject(pointableObject);
                }
            }
        }

        /// <summary>
        /// Registered as a ToggleStates listener: true registers each activator with
        /// InteractionObject, false clears all activators there, not only this step's.
        /// </summary>
        private void SetActivatorObjects(bool state)
        {
            if (state)
            {
                ActivatorObjects.ForEach(AddActivator);
            }
            else
            {
                InteractionObject.ClearActivators();
            }
        }

        private void AddActivator(GameObject activatorObject)
        {
            InteractionObject.AddActivatorToObject(activatorObject, ForceActivatorOn);
        }
        private void SavePositions()
        {
            GameObjectsStartingPositions = new List<GameObjectsStartingPosition>();
        }

        private void LoadPositions()
        {
            // Puts back each saved world position, Euler rotation and local scale.
            GameObjectsStartingPositions?.ForEach((go) =>
            {
                go.gameObject.transform.position = go.StartingPosition;
                go.gameObject.transform.eulerAngles = go.Startingrotation;
                go.gameObject.transform.localScale = go.StartingScale;
            });
        }
        /// <summary>
        /// Set the UI presentation to the relevant project name
        /// </summary>
        public void UpdateIOUIProjectInfo()
        {
            InteractiveIORef.ProjectRef = ApplicationConfig.ProjectKey; // project reference
        }
        
        /// <summary>
        /// gets duration from ReleventPlayableDirector, sets 1 as its lowest value
        /// </summary>
        public void SetDuration() 
        {
            if (!ReleventPlayableDirector)
            {
                ReleventPlayableDirector = GetComponent<PlayableDirector>();
            }
            if (!ReleventPlayableDirector)
            {
                return;
            }

            if (HasDuration(InteractiveIORef.InteractionValueType))
            {
                InteractionLength = Mathf.Max(1, (float)ReleventPlayableDirector.duration);
            }
        }

        public bool HasDuration(InteractionValueTypeEnum type)
        {
            return type == InteractionValueTypeEnum.Animation ||
              type == InteractionValueTypeEnum.Video ||
              type == InteractionValueTypeEnum.Texture ||
              type == InteractionValueTypeEnum.Number;
        }

        /// <summary>
        /// Rebuilds the first-frame helper objects on every call, then returns them, or
        /// CameraLocation when no camera track produced one.
        /// </summary>
        public GameObject GetCameraLocation()
        {
            GetCamPositionFirstFrame(); // this way, the getter will always have the latest info.
            return firstFrameCameraLocation != null ? firstFrameCameraLocation : CameraLocation;
        }

        /// <summary>
        /// Hides every muted object; runs on deactivate.
        /// </summary>
        public void ActivateMutedObjects()
        {
            foreach (GameObject go in mutedObjects)
            {
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Shows every muted object; runs on activate.
        /// </summary>
        public void DisableMutedObjects()
        {
            alreadyDisabled = true;
            foreach (GameObject go in mutedObjects)
            {
                go.SetActive(true);
            }
        }

        /// <summary>
        /// Mutes each activation track whose bound GameObject NeedToMuteTrack reports as switching
        /// off at the very end. The object is then shown and hidden through the activate and
        /// deactivate events, and the track's post-playback state is left as-is.
        /// </summary>
        private void PopulateActivationTracksAndObjects()
        {
            mutedObjects = new List<GameObject>();

            // The list is reset before this check, so reverse or director-less steps end up with
            // no muted objects.
            if (ReleventPlayableDirector == null || IsReverse)
            {
                return;
            }

            TimelineAsset timelineAsset = ReleventPlayableDirector.playableAsset as TimelineAsset;

            if (timelineAsset == null)
            {
                return;
            }

            foreach (var track in timelineAsset.GetOutputTracks())
            {
                if (track == null)
                {
                    continue;
                }
                ActivationTrack activationTrack = track as ActivationTrack;
                if (activationTrack != null)
                {
                    UnityEngine.Object binding = ReleventPlayableDirector.GetGenericBinding(track);
                    if (binding == null)
                    {
                        continue;
                    }

                    GameObject obj = binding as GameObject;
                    if (obj == null)
                    {
                        continue;
                    }
                    if (NeedToMuteTrack(activationTrack, obj))
                    {
                        activationTrack.muted = true;
                        mutedTracks.Add(activationTrack);
                        activationTrack.postPlaybackState = ActivationTrack.PostPlaybackState.LeaveAsIs;
                        mutedObjects.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Unmutes the track first so it takes part in sampling, then restores the object's
        /// original active state. Example: for a 5 s timeline, active at 4.9 s but inactive at 5.0
        /// s means mute.
        /// </summary>
        private bool NeedToMuteTrack(ActivationTrack track, GameObject obj)
        {
            bool wasActive = obj.activeSelf;

            track.muted = false;

            //the activator state at the end of the animation
            var atEnd = EvaluateActivatorAt(ReleventPlayableDirector.duration, obj);

            //the activator state right before the end of the animation
            var jusbBeforeEnd = EvaluateActivatorAt(ReleventPlayableDirector.duration - 0.1, obj);

            //if the object is inactive at the end, but active right before the end,
            //it is safe to assume the object was inactive at the start and
            //we should mute the activation so it stays inactive.
            bool result = atEnd == false && jusbBeforeEnd == true;

            // Undoes the activation changes caused by sampling, so the check leaves the object as
            // it was.
            obj.SetActive(wasActive);
            return result;
        }

        /// <summary>
        /// Clamps negative times to 0, which keeps the 0.1 s look-back in NeedToMuteTrack valid for
        /// timelines shorter than that.
        /// </summary>
        private void EvaluateAt(double time)
        {
            if (ReleventPlayableDirector == null)
            {
                Debug.LogError("There is no PlayableDirector", this);
                return;
            }

            if (time < 0)
            {
                time = 0;
            }

            ReleventPlayableDirector.time = time;
            ReleventPlayableDirector.Evaluate();
        }

        /// <summary>
        /// Returns the object's active state at the given time with only its own activation track
        /// playing. Returns null without a director or when the asset is not a TimelineAsset.
        /// </summary>
        private bool? EvaluateActivatorAt(double time, GameObject obj)
        {
            if (ReleventPlayableDirector == null)
            {
                Debug.LogError("There is no PlayableDirector", this);
                return null;
            }

            if (time < 0)
            {
                time = 0;
            }

            // The director's time and the object's active state are saved here and put back before
            // returning.
            bool? result = null;
            bool wasActive = obj.activeSelf;

            // Local list, separate from the field of the same name; it holds only the tracks muted
            // for this one sample.
            List<TrackAsset> mutedTracks = new List<TrackAsset>();
            double originalTime = ReleventPlayableDirector.time;

            TimelineAsset tl = ReleventPlayableDirector.playableAsset as TimelineAsset;
            if (tl != null)
            {
                foreach (var osc in tl.GetOutputTracks())
                {
                    bool isSameGo = false;
                    var genericBinding = ReleventPlayableDirector.GetGenericBinding(osc);
                    // A Component binding is matched through its GameObject, and a GameObject
                    // binding is matched directly.
                    if ((genericBinding is Component comp && comp.gameObject == obj) || (genericBinding is GameObject bindingGo && bindingGo == obj))
                    {
                        isSameGo = true;
                    }

                    // mute all tracks as we are only interested in the first activation track added.
                    if (!(osc is ActivationTrack && isSameGo) && !osc.muted)
                    {
                        mutedTracks.Add(osc);
                        osc.muted = true;
                    }
                }

                EvaluateAt(time);
                result = obj.activeSelf;
                // Sets the director back to its earlier time before the tracks are unmuted.
                EvaluateAt(originalTime);

                foreach (var track in mutedTracks)
                {
                    track.muted = false;
                }
            }

            obj.SetActive(wasActive);
            return result;
        }

        /// <summary>
        /// gets the camera position and rotation for the first frame of the animation, before any movement. 
        /// you can either sent it to the navigation camera visitor, to the backcamera. 
        /// or set it to the "CameraLocation" gameobject, after creating a separate gameobject, and the camera will switch to the first frame when iuising is done.
        /// this last function is more natural.
        /// </summary>
        public void GetCamPositionFirstFrame()
        {
            if (!ReleventPlayableDirector)
            {
                return;
            }

            TimelineAsset tl = ReleventPlayableDirector.playableAsset as TimelineAsset;
            if (tl == null)
            {
                return;
            }

            foreach (var osc in tl.GetOutputTracks())
            {
                // Only tracks bound to an Animator whose GameObject also has a Camera are used.
                if (ReleventPlayableDirector.GetGenericBinding(osc) is Animator an && an.gameObject.GetComponent<Camera>())
                {
                    AnimationTrack at = osc as AnimationTrack;
                    if (at == null)
                    {
                        continue;
                    }

                    // Only the track's infinite clip, its recorded animation, is sampled; timeline
                    // clips on the track are ignored.
                    AnimationClip ac = at.infiniteClip;
                    if (ac == null)
                    {
                        continue;
                    }


                    // World position and rotation and local scale are saved so the camera can be
                    // put back once the pose is read.
                    Vector3 restLocalPosition = an.gameObject.transform.position;
                    Quaternion restLocalRotation = an.gameObject.transform.rotation;

                    Vector3 restLocalScale = an.gameObject.transform.localScale;

                    float testTime = 0;

                    if (IsReverse)
                    {
                        testTime = ac.length;
                    }

                    ac.SampleAnimation(an.gameObject, testTime);

                    Destroy(firstFrameCameraLocation);
                    Destroy(firstFrameCameraWorldOffset);
                    Destroy(firstFrameCameraClipOffset);

                    // Copies the camera parent's world pose, so this assumes the animated camera
                    // has a parent transform.
                    firstFrameCameraWorldOffset = new GameObject("First Frame World Offset");
                    firstFrameCameraWorldOffset.transform.parent = transform;
                    firstFrameCameraWorldOffset.transform.position = an.gameObject.transform.parent.position;
                    firstFrameCameraWorldOffset.transform.rotation = an.gameObject.transform.parent.rotation;

                    firstFrameCameraClipOffset = new GameObject("First Frame Cam Clip Offset");
                    firstFrameCameraClipOffset.transform.parent = firstFrameCameraWorldOffset.transform;
                    // Applies the track's infinite clip offset, which the timeline adds on top of
                    // the clip's own values.
                    firstFrameCameraClipOffset.transform.localPosition = at.infiniteClipOffsetPosition;
                    firstFrameCameraClipOffset.transform.localRotation = at.infiniteClipOffsetRotation;

                    firstFrameCameraLocation = new GameObject("First Frame Cam Location");
                    firstFrameCameraLocation.transform.parent = firstFrameCameraClipOffset.transform;
                    // The sampled local pose goes under the two offsets, so this object's world
                    // pose is the camera pose at the sampled frame.
                    firstFrameCameraLocation.transform.localPosition = an.gameObject.transform.localPosition;
                    firstFrameCameraLocation.transform.localRotation = an.gameObject.transform.localRotation;

                    // Puts the camera back, so sampling has no visible effect on the scene camera.
                    an.gameObject.transform.position = restLocalPosition;
                    an.gameObject.transform.rotation = restLocalRotation;
                    an.gameObject.transform.localScale = restLocalScale;

                }
            }
        }

        /// <summary>
        /// Unmutes the tracks muted in PopulateActivationTracksAndObjects so the TimelineAsset does
        /// not keep them muted.
        /// </summary>
        private void OnDestroy()
        {
            foreach (ActivationTrack track in mutedTracks)
            {
                track.muted = false;
            }
        }

        /// <summary>
        /// These predicates are named in the EasyEditor.Visibility attributes above, and show each
        /// typed event field only for the matching InteractionValueType.
        /// </summary>
        public bool IsBoolEvent()
        {
            return CheckType(InteractionValueTypeEnum.Bool);
        }

        public bool IsNumberEvent()
        {
            return CheckType(InteractionValueTypeEnum.Number);
        }

        public bool IsTextureEvent()
        {
            return CheckType(InteractionValueTypeEnum.Texture);
        }

        public bool IsStringEvent()
        {
            return CheckType(InteractionValueTypeEnum.String);
        }

        /// <summary>
        /// Returns true when IsStatic is false.
        /// </summary>
        public bool IsStaticInteraction()
        {
            return !IsStatic;
        }

        public bool CheckType(InteractionValueTypeEnum type)
        {
            if (InteractiveIORef.InteractionValueType != type)
            {
                return false;
            }
            return true;
        }

        public bool IsUseZDistance()
        {
            return UseZDistance;
        }

        /// <summary>
        /// Collects the GameObjects the timeline moves directly plus every activator; the HashSet
        /// removes duplicates.
        /// </summary>
        public HashSet<GameObject> GetAllMovingPartsAndActivators()
        {
            HashSet<GameObject> toIsolate = new HashSet<GameObject>();
            AddMovingParts(toIsolate);
            foreach (GameObject activatorObject in ActivatorObjects)
            {
                toIsolate.Add(activatorObject);
            }
            return toIsolate;
        }

        /// <summary>
        /// Adds GameObject bindings only, such as activation tracks. It skips marker tracks,
        /// unbound tracks and Animator bindings, and other component bindings fail the GameObject
        /// test.
        /// </summary>
        private void AddMovingParts(HashSet<GameObject> toIsolate)
        {
            var director = ReleventPlayableDirector;
            if (director == null)
                return;

            var timeline = director.playableAsset as TimelineAsset;
            if (timeline == null)
                return;

            foreach (var track in timeline.GetOutputTracks())
            {
                if (track == null)
                    continue;

                if (track is MarkerTrack)
                    continue;

                var binding = director.GetGenericBinding(track);
                if (binding is Animator || binding == null)
                    continue;

                if (binding is GameObject go)
                    toIsolate.Add(go);
            }
        }

        /// <summary>
        /// Saved transform for one object; LoadPositions uses Startingrotation as Euler angles.
        /// </summary>
        private class GameObjectsStartingPosition
        {
            public GameObject gameObject;
            public Vector3 StartingPosition;
            public Vector3 Startingrotation;
            public Vector3 StartingScale;
        }

    }

    /// <summary>
    /// Concrete subclasses of the generic UnityEvent types, so Unity can serialize them and show
    /// them in the inspector.
    /// </summary>
    [Serializable]
    public class InteractionBoolEvent : UnityEvent<bool> { }

    [Serializable]
    public class InteractionNumberEvent : UnityEvent<float> { }

    [Serializable]
    public class InteractionTextureEvent : UnityEvent<Texture2D> { }

    [Serializable]
    public class InteractionStringEvent : UnityEvent<string> { }

    /// <summary>
    /// Per-entry settings for mixed reality display, serialized so they can be edited in the
    /// inspector list MixedRealityOverrideSettings.
    /// </summary>
    [Serializable]
    public class MixedRealityOverrideSetting
    {
        [HideInInspector]
        public bool FlashPart = false;
        public bool DoOverride = true;
        public Color OverrideColor = Color.black;
    }
}
