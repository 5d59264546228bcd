/*
 * Holds the inspector setup for one machine part or subsystem: its elements, child devices, camera
 * locations, custom buttons and components, plus runtime flags for its active, isolated and
 * highlighted state. Awake looks up shared scriptable data, the procedure-open flag and a
 * camera-move event. The move methods use these to choose between sending the camera request
 * through that event and calling the runtime scene manager directly. The internal activate and
 * deactivate methods work as a pair: activation marks elements as closed groups and, when the
 * matching flags are set, isolates and highlights them, and deactivation reverses each of those
 * steps. OnDestroy removes the listeners from the events the device owns.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using EasyEditor;
using SELVEVIK.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment
{
    // adds functionality to assign a component via inspector, access those object on the runtime.
    public class Device : MonoBehaviour
    {
        [Tooltip("The name that will be presented on the menu for this component.")]
        public string DeviceName;
        [Tooltip("The objects in this list will be isolated in the 'isolate' option for this sub-system.")]
        public List<GameObject> DeviceElements;

        [Tooltip("If this is on, the objects in 'Device Elements' will be treated as a whole object, and their children will count as one object.\n" +
                 "For example: objects will be extracted with their parent.")]
        public bool DisableChildren;

        /// <summary>
        /// Child devices; the subsystems list walks these recursively to build its tree, so a
        /// device reached twice, by a loop or under two parents, is logged there and skipped.
        /// </summary>
        public List<Device> SubDevices = new List<Device>{};
        /// <summary>
        /// Indexed directly by MoveToLocation's locationId and iterated in OnDestroy; it starts
        /// empty rather than null.
        /// </summary>
        public Location[] DeviceLocations = new Location[] { };
        public InteractionModule.CustomButton[] CustomButtons = new InteractionModule.CustomButton[] { };
        /// <summary>
        /// Each entry becomes a component row listed after this device's child-device rows in the
        /// subsystems list.
        /// </summary>
        public DeviceCompenent[] DeviceCompenents;

        [Tooltip("This will add an 'Operation' button in the menu for this component. To make this work, add the script 'InteractionModule' to this gameObject, then drag the script in this field.")]
        public InteractionModule InteractionModule;

        /// <summary>
        /// Read by the subsystems list viewer to set its on/off toggle without firing it; nothing
        /// in this class writes it.
        /// </summary>
        [HideInInspector] public bool IsActive;
        /// <summary>
        /// IsolateDevice sets this before its commands run, while HighlightSubsystem sets
        /// IsHighlighted only after the selection call; the list viewer mirrors both into its
        /// toggles.
        /// </summary>
        [HideInInspector] public bool IsIsolated;
        [HideInInspector] public bool IsHighlighted;

        public UnityEvent OnDeviceEnter;
        public UnityEvent OnDeviceExit;

        [Tooltip("You can set a custom name for the operations button that will show in the main menu.")]
        public string CustomOperationsName;
        [Tooltip("Turn this on to Xray while entering the component, Xray objects will be taken from the main Device's 'Device Material Manager'.")]
        public bool CoverXrayOnEnter;
        [Header("Modifications")][HideInInspector][Tooltip("Turn this on to add Extract button for this component.")]
        public bool HasExtract = true;
        [Tooltip("Turn this on to add explode animations for the models.")]
        public bool HasExplodeAnimation;
        [Tooltip("Turn this on to isolate the objects in 'Device Elements' when entering this device.")]
        public bool IsolateOnEnter;
        [Tooltip("Turn this on to highlight the objects in 'Device Elements' when entering this device.")]
        public bool highlightOnEnter;
        [Tooltip("Turn this on to add Isolate button for this component.")]
        public bool ShowMachineIsolateButton = true;
        [Tooltip("If this is turned on, the object will be already in explode mode at default.")]
        [VisibilityAttribute("HasExplodeAnimation", true)]
        public bool ExplodeState;

        [VisibilityAttribute("HasExplodeAnimation", true)]
        public UnityEventBool ExplodeEvent;

        [Tooltip("The location for the Camera to move to when entering this component. If this is the main component, this will be the default camera position for the application.")]
        public Location MainLocation;

        [Header("External Scripts")]
        [Tooltip("This is for the Xray feature. To make this work, add the script 'MaterialManager' to this gameObject, then drag the script in this field.")]
        public MaterialManager DeviceMaterialManager;

        /// <summary>
        /// When its value is true, the move methods send the camera request through the procedure
        /// event instead of calling the scene manager.
        /// </summary>
        private Frontline.ScriptableData.Variables.ScriptableVariable<bool> isProcedureOpen;
        private Frontline.ScriptableData.Events.ScriptableEventInvoker<ProcedureCameraService.MoveCameraParams> moveCameraToInteractionParamsEvent;

        /// <summary>
        /// Lookups happen in Awake so the fields are set before any Start method in the loaded
        /// scene runs and before the move methods can be called from there.
        /// </summary>
        public void Awake()
        {
            // If no material manager has been assigned, look for it on self 
            var materialManager = gameObject.GetOrAddComponent<MaterialManager>();

            if (materialManager)
            {
                DeviceMaterialManager = materialManager;
            }
            // This lookup logs nothing if it fails, whereas the event lookup below logs an error
            // when the event is absent.
            Frontline.ScriptableData.GlobalScriptableData.TryToGetScriptableVariable("Is Procedure Open Variable", out isProcedureOpen);
            FunctionalPatterns.Option.Match(
                Frontline.ScriptableData.GlobalScriptableData.GetScriptableEventInvoker<ProcedureCameraService.MoveCameraParams>("Move Camera To Interaction Params Event"),
                (invoker) => { moveCameraToInteractionParamsEvent = invoker; },
                () => { Debug.LogError("Move Camera To Interaction Params Event not found in 'Global Scriptable Data'"); }
            );
        }

        private void Start()
        {
            if (CustomButtons != null)
            {
                foreach (var button in CustomButtons)
                {
                    button.AddRefreshPartsCatalogListEvent();

                    // A toggle that starts on shows NameForOn; one that starts off keeps whatever
                    // Name it already has.
                    if (button.IsToggle)
                    {
                        button.Name = button.DefaultOn ? button.NameForOn : button.Name;
                    }
                }
            }

            // The GameObject's name replaces any DeviceName typed in the inspector once Start
            // runs.
            DeviceName = gameObject.name;
        }

        /// <summary>
        /// Same rule as Start: turning on switches the label to NameForOn, turning off leaves the
        /// current label unchanged.
        /// </summary>
        public void OnToggleChanged(InteractionModule.CustomButton button)
        {
            button.Name = button.IsOn ? button.NameForOn : button.Name;
        }

        /// <summary>
        /// With a procedure open, the location's CameraSpeedTime is sent unchanged and the time
        /// argument is ignored.
        /// </summary>
        public void MoveToMainLocation(float time = 2.0f)
        {
            if (isProcedureOpen.Value)
            {
                moveCameraToInteractionParamsEvent.Invoke(new ProcedureCameraService.MoveCameraParams(){ cameraLocation= MainLocation.Position, ZDistance= MainLocation.ZDistance, 
                    MoveTime=MainLocation.CameraSpeedTime});
            }
            else
            {
                // The location's speed wins unless it is zero or less. For example,
                // CameraSpeedTime 0.5 moves in 0.5, while CameraSpeedTime 0 falls back to time,
                // which is 2 by default.
                var time1 =
                    MainLocation.CameraSpeedTime <= 0 ? time : MainLocation.CameraSpeedTime;

                SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager.Instance.MoveCamTopoition(MainLocation.Position, MainLocation.ZDistance, time1);
            }

            if (VRManager.Instance != null)
            {
                VRManager.Instance.SetVRLocation(MainLocation.VRPosition, Vector3.one);
            }
        }

        /// <summary>
        /// Unlike MoveToMainLocation, this always goes through the scene manager with the given
        /// time, ignoring both the procedure flag and the location's CameraSpeedTime.
        /// </summary>
        public void MoveMainCameraToMainLocation(float time = 2.0f)
        {
            SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager.Instance.MoveCamTopoition(MainLocation.Position, MainLocation.ZDistance, time);

            if (VRManager.Instance != null)
            {
                VRManager.Instance.SetVRLocation(MainLocation.VRPosition, Vector3.one);
            }
        }

        /// <summary>
        /// locationId indexes DeviceLocations directly, so any value outside 0 to Length-1 throws
        /// IndexOutOfRangeException; the location's own speed is used with no fallback.
        /// </summary>
        public void MoveToLocation(int locationId)
        {
            if (isProcedureOpen.Value)
            {
                moveCameraToInteractionParamsEvent.Invoke(new ProcedureCameraService.MoveCameraParams(){ cameraLocation= DeviceLocations[locationId].Position, ZDistance= DeviceLocations[locationId].ZDistance, 
                                                                                    MoveTime= DeviceLocations[locationId].CameraSpeedTime});
            }
            else
            {
                SELVEVIK.RuntimeManagment.Managers.RuntimeSceneManager.Instance.MoveCamTopoition(DeviceLocations[locationId].Position, DeviceLocations[locationId].ZDistance, DeviceLocations[locationId].CameraSpeedTime);
            }

            if (VRManager.Instance != null)
            {
                VRManager.Instance.SetVRLocation(DeviceLocations[locationId].VRPosition, false);
            }
        }

        /// <summary>
        /// Adds the part holders behind DeviceElements to the parts-list selection, or removes them
        /// from it, depending on state.
        /// </summary>
        private void HighlightSubsystem(bool state)
        {
            // Elements without an InteractableObject are skipped before HolderRef is read.
            var elementsToHighlightInformation = DeviceElements
                .Where((element) => element != null)
                .Select((go) => go.GetComponent<SELVEVIK.Tools.InteractableObject>())
                .Where((interactable) => interactable != null)
                .Select((interactable) => interactable.HolderRef)
                .Where( (ioh) =>  ioh != null)
                .ToList();
            
            if(state)
            {
                 ShowInPartsListManager.Instance.AddPartsToSelection(elementsToHighlightInformation);
            }
            else
            {
                 ShowInPartsListManager.Instance.RemovePartsFromSelection(elementsToHighlightInformation);
            }
            // The flag is set only after the selection call, so it stays unchanged if that call
            // throws.
            this.IsHighlighted = state;
        }
        
        /// <summary>
        /// Sets the flag first, then either hides everything outside this device's holders or shows
        /// all. Finally it notifies the subsystems manager of the new state.
        /// </summary>
        public void IsolateDevice(bool state)
        {
            IsIsolated = state;
                
            // As with highlighting, elements without an InteractableObject are skipped here.
            var elementsToHighlightInformation = DeviceElements
                .Where((go) => go != null)
                .Select((go) => go.GetComponent<SELVEVIK.Tools.InteractableObject>())
                .Where((interactable) => interactable != null)
                .Select((interactable) => interactable.HolderRef)
                .ToList();
            
             if (state == true)
             {
                 var unselectableCommand = new SELVEVIK.RuntimeManagment.Managers.HideUnselectedCommand(elementsToHighlightInformation);
                 unselectableCommand.DoWithoutSync();
             }
             else
             {
                 var isolateCommand = new SELVEVIK.RuntimeManagment.Managers.ShowAllCommand();
                 isolateCommand.DoWithoutSync();
             }
            
            SELVEVIK.RuntimeManagment.Managers.SubSystemsManager.Instance.InvokeIsolateSubsystem(state);
        }

        /// <summary>
        /// Activate Device without interface logic.
        /// </summary>
        /// <param name="onlySetClosedGroup">mode in which only the DisableChildren logic gets executed</param>
        /// <returns></returns>
        public void OnDeviceActivateInternal(bool onlySetClosedGroup = false)
        {
            // Each element is expected to be set and to carry an InteractableObject, because the
            // GetComponent result is used here without a check.
            if (DisableChildren && DeviceElements.Count > 0)
            {
                foreach (var element in DeviceElements)
                {
                    element.GetComponent<SELVEVIK.Tools.InteractableObject>().SetClosedGroup(true);
                }
            }
            
            // Returning here skips isolate and highlight, so a caller can apply only the
            // closed-group marking.
            if (onlySetClosedGroup)
                return;

            if (IsolateOnEnter)
            {
                IsolateDevice(true);
            }
            
            if (highlightOnEnter)
            {
                HighlightSubsystem(true);
            }
        }


        /// <summary>
        /// de activate a device without its interface logic.
        /// </summary>
        /// <returns></returns>
        public void OnDeviceDeActivateInternal()
        {
            // Clears the closed-group flag under the same per-element expectation. There is no
            // skip mode here: when the OnEnter flags are set, isolate and highlight are turned off
            // even if activation skipped them.
            if (DisableChildren && DisableChildren && DeviceElements.Count > 0)
            {
                foreach (var element in DeviceElements)
                {
                    element.GetComponent<SELVEVIK.Tools.InteractableObject>().SetClosedGroup(false);
                }
            }

            // Turn Off isolate and highlight when exiting
            if (IsolateOnEnter)
            {
                IsolateDevice(false);
            }

            if (highlightOnEnter)
            {
                HighlightSubsystem(false);
            }
        }

        public Dictionary<InteractionModule.CustomButton, TeldazoButton> customButtonToggles = new Dictionary<InteractionModule.CustomButton, TeldazoButton>();

        /// <summary>
        /// OnToggleOff listeners run while IsOn is still true, because the flag is cleared only
        /// afterwards; the button's label is not changed here.
        /// </summary>
        public void TurnOffCustomButton(InteractionModule.CustomButton customButton)
        {
            customButton.ToggleEvents.OnToggleOff?.Invoke();
            customButton.IsOn = false;
        }

        /// <summary>
        /// Removes listeners from the explode, enter and exit events, and from the move events of
        /// the main location and every entry in DeviceLocations.
        /// </summary>
        private void OnDestroy()
        {
            ExplodeEvent?.RemoveAllListeners();

            MainLocation?.OnMoveToLocation?.RemoveAllListeners();
            MainLocation?.OnMoveFromLocation?.RemoveAllListeners();

            OnDeviceEnter?.RemoveAllListeners();
            OnDeviceExit?.RemoveAllListeners();

            foreach (var location in DeviceLocations)
            {
                location.OnMoveToLocation.RemoveAllListeners();
                location.OnMoveFromLocation.RemoveAllListeners();
            }
        }

        /// <summary>
        /// The subsystems list draws each component as a row whose highlight and locate buttons
        /// appear only when at least one part is set.
        /// </summary>
        [System.Serializable]
        public class DeviceCompenent
        {
            public string CompenentName;
            public GameObject[] CompenentParts;
            public bool UseGamobjectActiveState = true;
        }

        /// <summary>
        /// Camera target: Position is the pivot, ZDistance is how far the camera sits back from it
        /// along Z, CameraSpeedTime is the move duration, and VRPosition is the separate target
        /// passed to the VR manager.
        /// </summary>
        [System.Serializable]
        public class Location
        {
            public string Name;
            
            [TextArea(3, 10)]
            public string Description;
            
            [Tooltip("Drag a Game Object with transform to set the camera position for this component, if you want to set the pivot elsewhere, set the position at the pivot point and change the Z Distance value.")]
            public GameObject Position;
            
            [Tooltip("Custom position for VR.")]
            public GameObject VRPosition;

            [Tooltip("This value sets how many meters will the camera move back from it's pivot, on the Z axis.")]
            public float ZDistance = 1f;        
            
            /// <summary>
            /// Min only limits values entered in the inspector; MoveToMainLocation separately falls
            /// back to its time argument when this value is zero or less.
            /// </summary>
            [Tooltip("This value sets the time it takes for the camera to get to the given location. (Higher values will be slower)")]
            [Min(0.1f)]
            public float CameraSpeedTime = 0.2f;
            
            /// <summary>
            /// Made with the location, as the inspector gives them, so a location loaded from a twin
            /// file (whose save type keeps no events) raises them too.
            /// </summary>
            public UnityEvent OnMoveToLocation = new UnityEvent();
            public UnityEvent OnMoveFromLocation = new UnityEvent();
            
            /// <summary>
            /// Excluded from both Unity serialization and Newtonsoft JSON, so the value exists only
            /// at runtime and is never saved or loaded.
            /// </summary>
            [Newtonsoft.Json.JsonIgnoreAttribute]
            [System.NonSerialized] public Vector3 offsetFromMainModel;
        }
    }
}
