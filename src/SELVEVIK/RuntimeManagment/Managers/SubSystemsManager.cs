/*
 * Tracks which Device in the scene is active and keeps the shared scriptable flags, highlights,
 * isolation, x-ray and camera in step with it. Listeners wired in OnAwake route UI clicks and
 * remote events into the SetActiveDevice overloads, which reset the previously active device,
 * activate the new one (or the main device when deactivating), refresh the support flags and
 * broadcast the device's list index. Start fills the Devices list from the scene and takes the
 * main device from UIData; while Devices.Value is null, switches by Device return early. Component
 * clicks clear every component highlight, then highlight and frame the clicked component's
 * surviving parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Generic;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using SELVEVIK.UI;
using UnityEngine;
using static SELVEVIK.Tools.Functions;
using static SELVEVIK.FunctionalPatterns.CollectionsOperations;
using Option = SELVEVIK.FunctionalPatterns.Option;
namespace SELVEVIK.RuntimeManagment.Managers
{
    public class SubSystemsManager : SingletonMonoBehavior<SubSystemsManager>, ISceneExistenceLifeCycle, ISingletonLifeCycle
    {
        [Header("Scriptable Variables")]
        public ScriptableVariable<List<Device>> Devices;

        /// <summary>
        /// Written by SetActiveDevice(Device); ToggleXRay reads it without a null check, so it must
        /// be set before x-ray is toggled.
        /// </summary>
        [SerializeField] ScriptableVariable<Device> activeDevice;
        [SerializeField] ScriptableVariable<bool> supportSubSystems;
        [SerializeField] ScriptableVariable<bool> supportOperations;
        [SerializeField] ScriptableVariable<bool> supportHotSpots;
        /// <summary>
        /// True when the active device is the main device.
        /// </summary>
        [SerializeField] ScriptableVariable<bool> isNoDeviceOpen;
        [SerializeField] ScriptableVariable<bool> isOperationsPanelOpen;
        [SerializeField] ScriptableVariable<bool> supportXRay;
        [SerializeField] ScriptableVariable<bool> isSubSystemsPanelOpen;
        [SerializeField] ScriptableVariable<bool> isHotspotsToggledOn;

        [Header("Listen Events")]
        [SerializeField] ScriptableEventListener<Device, bool> onSubSystemStateChanged;
        [SerializeField] ScriptableEventListener<Device.DeviceCompenent> onLocateSubsystemComponent;
        [SerializeField] ScriptableEventListener<Device.DeviceCompenent> onSubsystemComponentClicked;
        [SerializeField] ScriptableEventListener<Device.DeviceCompenent, bool> onHighlightSubsystemComponent;
        [SerializeField] ScriptableEventListener<Device, bool> onIsolateSubsystemClicked;
        [SerializeField] ScriptableEventListener<Device, bool> onHighlightSubsystemClicked;
        [SerializeField] ScriptableEventListener onResetScene;
        [SerializeField] ScriptableEventListener<int, bool> onDeviceActivatedRemoteEvent;
        [SerializeField] ScriptableEventListener<bool> exitSubsystemEvent;
        [SerializeField] ScriptableEventListener<bool> subsystemsXRayChangedEvent;

        [Header("Invoke Events")]
        [SerializeField] ScriptableEventInvoker<List<GameObject>, bool> onHighlightStateChange;
        [SerializeField] ScriptableEventInvoker<Device, bool> onHighlightSubsystemInvoker;
        [SerializeField] ScriptableEventInvoker<Frontline.ScriptableData.CameraMoveData> onMoveCameraToLocation;
        [SerializeField] ScriptableEventInvoker<int, bool> onDeviceActivatedEvent;
        [SerializeField] ScriptableEventInvoker<bool> onIsolateSubsystemChanged;

        [Header("UR Commands")]
        [SerializeField] XRaySubsystemCommandFactory xRaySubsystemCommandFactory;


        SELVEVIK.Managers.Panelmanager.Panel panel;

         /// <summary>
         /// Searched by reference in DeactivateDevice and emptied by ResetAll.
         /// </summary>
         public List<DeviceElement> ActivatedDevices;

        /// <summary>
        /// Taken from UIData in Start; used as the target when a device is deactivated and as the
        /// x-ray target for devices without a material manager.
        /// </summary>
        private Device mainDevice;

        [HideInInspector]
        public List<DeviceUI> mainUIs = new List<DeviceUI>();

        [Serializable]
        public class DeviceElement
        {
            public Device DeviceRef;
            public List<DeviceUI> instantiatedDeviceUI = new List<DeviceUI>();
        }

        /// <summary>
        /// Both SetActiveDevice subscriptions pick their overload by the listener's signature:
        /// (Device, bool) for UI state changes, (int, bool) for remote activation.
        /// </summary>
        protected override void OnAwake()
        {
            // .. listen to events ..
            onSubSystemStateChanged += SetActiveDevice;
            onLocateSubsystemComponent += LocateSubsystemComponent;
            onHighlightSubsystemComponent += HighlightSubsystemComponent;
            onIsolateSubsystemClicked += IsolateSubsystem;
            onHighlightSubsystemClicked += HighlightSubsystem;
            subsystemsXRayChangedEvent += ToggleXRay;
            onResetScene += OnResetScene;
            onDeviceActivatedRemoteEvent += SetActiveDevice;
            onSubsystemComponentClicked += OnSubsystemComponentClicked;
            exitSubsystemEvent += ExitSubsystem;
        }

        /// <summary>
        /// Unsubscribes the same handlers, then empties and drops the device list; this assumes
        /// Devices.Value is non-null here, since Clear on null throws.
        /// </summary>
        protected override void ClearOnDestroy()
        {
            onDeviceActivatedRemoteEvent -= SetActiveDevice;
            onSubSystemStateChanged -= SetActiveDevice;
            onSubsystemComponentClicked -= OnSubsystemComponentClicked;
            onLocateSubsystemComponent -= LocateSubsystemComponent;
            onHighlightSubsystemComponent -= HighlightSubsystemComponent;
            onIsolateSubsystemClicked -= IsolateSubsystem;
            onHighlightSubsystemClicked -= HighlightSubsystem;
            subsystemsXRayChangedEvent -= ToggleXRay;
            onResetScene -= OnResetScene;
            exitSubsystemEvent -= ExitSubsystem;

            Devices.Value.Clear();
            Devices.Value = null;
        }

        /// <summary>
        /// Builds the callback for remote activation; passing false for moveCamera means remote
        /// switches never move the camera.
        /// </summary>
        private Action<Device> Activate(bool isActive)
        {
            return device => { SetActiveDevice(device, isActive, false); };
        }

        private void SetActiveDevice(int deviceId, bool isActive)
        {
            // The id is an index into Devices; the lookup result is handed to Do with the
            // activation callback.
            Devices.Value.LookUp(deviceId).Do(Activate(isActive));
        }

        /// <summary>
        /// Only refreshes the flags, without resetting or activating anything. Example:
        /// CustomButtons of length 0 and an InteractionModule with 2 OperationButtons gives
        /// supportOperations true; a null CustomButtons makes the lifted comparison false rather
        /// than throwing.
        /// </summary>
        private void SetActiveDevice(Device device)
        {
            if (device == null)
                return;
            activeDevice.Value = device;
            supportOperations.Value = device.CustomButtons?.Length > 0 || device.InteractionModule != null && device.InteractionModule.OperationButtons?.Length > 0;
            supportHotSpots.Value = device.DeviceLocations?.Length > 0;
            supportXRay.Value = true;
            isNoDeviceOpen.Value = device == mainDevice;
            isOperationsPanelOpen.Value = false;
            isHotspotsToggledOn.Value = false;
        }

        /// <summary>
        /// Falls back to the main device when the active device has no material manager, so the
        /// x-ray command gets a device that has one.
        /// </summary>
        private void ToggleXRay(bool state)
        {
            xRaySubsystemCommandFactory.Execute(new XRaySubsystemCommandConfig()
            {
                activeDevice = activeDevice.Value.DeviceMaterialManager == null ? mainDevice : activeDevice.Value,
                isXRayOn = state
            });
        }

        private void SetActiveDevice(Device deviceChanged, bool active)
        {
            SetActiveDevice(deviceChanged, active, true);
        }

        /// <summary>
        /// Order matters: the previous device is reset and its exit callback fired before the new
        /// one is activated. When active is false the main device is activated, yet the broadcast
        /// carries deviceChanged's index; deactivating the device at index 3 sends (3, false), and
        /// a device not in the list sends -1.
        /// </summary>
        private void SetActiveDevice(Device deviceChanged, bool active, bool moveCamera)
        {
            if (Devices.Value == null)
                return;
            if (activeDevice.Value != null)
            {
                ResetDevice(activeDevice.Value);
                activeDevice.Value.OnDeviceExit?.Invoke();
            }

            Device deviceToActivate = active ? deviceChanged : mainDevice;
            ActivateDevice(deviceToActivate, moveCamera);
            SetActiveDevice(deviceToActivate);
            onDeviceActivatedEvent.Invoke(Devices.Value.IndexOf(deviceChanged), active);
        }

        /// <summary>
        /// Returns to the main device; the caller decides whether the camera moves.
        /// </summary>
        private void ExitSubsystem(bool moveCamera)
        {
            SetActiveDevice(mainDevice, true, moveCamera);
        }

        /// <summary>
        /// Maps each non-null element to its InteractableObject's holder GameObject, dropping
        /// elements lacking either, then sends that list to the highlighter and notifies listeners.
        /// </summary>
        private void HighlightSubsystem(Device device, bool state)
        {
            List<GameObject> devices = device.DeviceElements.Where(element => element != null)
                .Select((go) => go.GetComponent<InteractableObject>())
                .Where(io => io != null)
                .Select(io => io.HolderRef)
                .Where(ioh => ioh != null)
                .Select(x => x.GameObjectRef).ToList();
            onHighlightStateChange.Invoke(devices, state);
            device.IsHighlighted = state;
            onHighlightSubsystemInvoker.Invoke(device, state);
        }

        public void InvokeIsolateSubsystem(bool state)
        {
            onIsolateSubsystemChanged.Invoke(state);
        }

        /// <summary>
        /// Clears the isolated flag on every device before isolating the given one.
        /// </summary>
        private void IsolateSubsystem(Device device, bool state)
        {
            Devices.Value.ForEach(d => { d.IsIsolated = false; });
            device.IsolateDevice(state);
        }

        /// <summary>
        /// Yields the holder only when the object has an InteractableObject with a non-null holder,
        /// otherwise None.
        /// </summary>
        private Option<InteractableObjectHolder> GetHolderRef(GameObject gameObject)
        {
            InteractableObject io;
            return gameObject.TryGetComponent(out io) && io.HolderRef != null
                ? (Option<InteractableObjectHolder>)io.HolderRef
                : Option.None;
        }

        /// <summary>
        /// Every component on every device is unhighlighted first; if the clicked component has no
        /// surviving parts it stays cleared, otherwise it is highlighted and framed.
        /// </summary>
        private void OnSubsystemComponentClicked(Device.DeviceCompenent deviceComponent)
        {
            Devices.Value.ForEach(d => { d.DeviceCompenents.ForEach(component => { HighlightSubsystemComponent(component, false); }); });
            if (GetValidComponentParts(deviceComponent).Count == 0)
                return;
            HighlightSubsystemComponent(deviceComponent, true);
            LocateSubsystemComponent(deviceComponent);
        }

        private void HighlightSubsystemComponent(Device.DeviceCompenent deviceComponent, bool state)
        {
            List<GameObject> compenentParts = GetValidComponentParts(deviceComponent);
            if (compenentParts.Count == 0)
                return;
            // With this flag, highlighting also toggles the parts' active state, so clearing a
            // highlight hides them.
            if (deviceComponent.UseGamobjectActiveState)
                compenentParts.ForEach(x => { x.SetActive(state); });
            onHighlightStateChange.Invoke(compenentParts, state);
        }

        /// <summary>
        /// Drops destroyed or unassigned parts, so callers can treat an empty list as nothing to
        /// show.
        /// </summary>
        private List<GameObject> GetValidComponentParts(Device.DeviceCompenent deviceComponent)
        {
            return deviceComponent.CompenentParts.Where(x => x != null).Select(x => x.gameObject).ToList();
        }

        private void LocateSubsystemComponent(Device.DeviceCompenent deviceComponent)
        {
            List<GameObject> compenentParts = GetValidComponentParts(deviceComponent);
            if (compenentParts.Count == 0)
                return;
            // The camera targets the centre of the parts' combined bounds over one second, at a
            // distance derived from their size.
            Bounds objectToInspect = GetObjectsFullSize(compenentParts);
            onMoveCameraToLocation.Invoke(new Frontline.ScriptableData.CameraMoveData() {Position = objectToInspect.center, ZDistance = GetZDistance(objectToInspect), Duration = 1, Rotation = false});
        }

        /// <summary>
        /// Deactivates, un-isolates and unhighlights the device, undoes part isolation when a scene
        /// manager exists, and closes the operations panel.
        /// </summary>
        private void ResetDevice(Device device)
        {
            if (device == null)
                return;
            device.IsActive = false;
            device.IsolateDevice(false);
            ResetHighlights(device);
            if (RuntimeSceneManager.Instance != null)
                RuntimeSceneManager.Instance.SetPartIso(false, null, true);
            isOperationsPanelOpen.Value = false;
        }


        /// <summary>
        /// Clears the highlighted flag on every device, but the visual highlight is removed only
        /// for the given one.
        /// </summary>
        private void ResetHighlights(Device device)
        {
            HighlightSubsystem(device, false);
            Devices.Value.ForEach(d => { d.IsHighlighted = false; });
            onHighlightSubsystemInvoker.Invoke(device, false);
        }

        /// <summary>
        /// Any id outside 0..Count-1 gives null; with 4 devices, id 4 or -1 returns null.
        /// </summary>
        public Device GetDeviceById(int id)
        {
            //Return a device that has the requested Id

            Device activatedDevice = null;

            if (id >= 0 && id < Devices.Value.Count)
            {
                activatedDevice = Devices.Value[id];
            }


            return activatedDevice;
        }

        /// <summary>
        /// Returns -1 when the device is not in the list.
        /// </summary>
        public int GetDeviceId(Device device)
        {
            return Devices.Value.IndexOf(device);
        }

        public void DeactivateThroughDeviceUI(Device device)
        {
            DeactivateDevice(device, true);
        }

        /// <summary>
        /// Fires the exit callback only for a device present in ActivatedDevices.
        /// </summary>
        private void DeactivateDevice(Device deviceRef, bool RevertToDefault)
        {
            DeviceElement activeDeviceElement = GetActiveDeviceElement(deviceRef);
            if (activeDeviceElement == null)
                return;
            activeDeviceElement.DeviceRef.OnDeviceExit?.Invoke();
        }

        private DeviceElement GetActiveDeviceElement(Device device)
        {
            foreach (var activeDevice in ActivatedDevices)
            {
                if (activeDevice.DeviceRef == device)
                {
                    return activeDevice;
                }
            }

            return null;
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so devices disabled at Start are left
        /// out.
        /// </summary>
        private void SetDevicesList()
        {
            Devices.Value = FindObjectsOfType<Device>().ToList();
        }

        public void ActivateDevice(Device device)
        {
            ActivateDevice(device, true);
        }

        /// <summary>
        /// Marks the device active, resets parts, optionally moves the camera over 2 seconds, then
        /// applies its enter options (isolate, highlight, x-ray).
        /// </summary>
        public void ActivateDevice(Device activatedDevice, bool moveCamera)
        {
            if (activatedDevice == null)
                return;

            activatedDevice.IsActive = true;
            RuntimeSceneManager.Instance.ResetPartsForSubSystemSwitch();

            if (moveCamera)
                activatedDevice.MoveToMainLocation(2f);

            // The VR position is applied only when a VR manager exists.
            if (VRManager.Instance != null)
                VRManager.Instance.SetVRLocation(activatedDevice.MainLocation.VRPosition, false);
            if (activatedDevice.IsolateOnEnter)
                activatedDevice.IsolateDevice(true);
            if (activatedDevice.highlightOnEnter)
                HighlightSubsystem(activatedDevice, true);
            if (activatedDevice.CoverXrayOnEnter)
                xRaySubsystemCommandFactory.Execute(new XRaySubsystemCommandConfig()
                {
                    activeDevice = activatedDevice.DeviceMaterialManager == null ? mainDevice : activatedDevice,
                    isXRayOn = true
                });

            // OnDeviceEnter is deferred by one frame while the internal activation runs now;
            // undo/redo history is cleared on each switch.
            Functions.instance.CallInXFrames(() => { activatedDevice.OnDeviceEnter?.Invoke(); }, 1);
            activatedDevice.OnDeviceActivateInternal(true);
            UndoRedoManager.TryToClear();

            // On small mobile screens the subsystems panel closes once a device is chosen.
            if (ApplicationConfig.IsSmallMobile())
            {
                isSubSystemsPanelOpen.Value = false;
            }
        }

        public void ResetAll()
        {
            DeactivateAllDevices();
        }

        /// <summary>
        /// Must run before any device switch: it builds the list and sets the main device that
        /// deactivation falls back to.
        /// </summary>
        void Start()
        {
            SetDevicesList();
           
            if (UIData.HasInstance)
            {
                UIData.Instance.CopyCameraDummy(null);
                mainDevice = UIData.Instance.SceneData.MainDevice;
                // The main device takes the configured twin name and gets a MaterialManager, added
                // if absent, so x-ray fallbacks to it have one.
                mainDevice.DeviceName = ApplicationConfig.DigitalTwinName;
                mainDevice.DeviceMaterialManager = mainDevice.gameObject.GetOrAddComponent<MaterialManager>();
                SetActiveDevice(mainDevice);
                // A null or empty SubDevices list makes this false.
                supportSubSystems.Value = mainDevice.SubDevices?.Count > 0;
            }
        }

        /// <summary>
        /// Only refreshes the flags for the main device; the previously active device is not reset.
        /// </summary>
        private void OnResetScene()
        {
            SetActiveDevice(mainDevice);
        }

        /// <summary>
        /// Only empties the list; no device callbacks run.
        /// </summary>
        void DeactivateAllDevices()
        {
            ActivatedDevices.Clear();
        }

        public void ResetScene()
        {
            ResetAll();
            ClosePanel();
        }

        private void ClosePanel()
        {
            SceneRefs.instance.SubsystemsPanel.ClosePanel();
        }


        void StopAllDevicesOperations()
        {
            foreach (var interactionManager in mainUIs.SelectMany(deviceUI => deviceUI.DeviceInteractionsesManager))
            {
                interactionManager.StopAllOperations();
            }

        }

        /// <summary>
        /// Stops operations on every interaction manager of every registered main UI.
        /// </summary>
        public void StopAllOperations()
        {
            foreach (var deviceUI in mainUIs)
            {
                foreach (var interactionManager in deviceUI.DeviceInteractionsesManager)
                {
                    interactionManager.StopAllOperations();
                }
            }
        }


        /// <summary>
        /// Turns the slicer off on each registered main UI.
        /// </summary>
        public void ResetMainUISlicers()
        {
            mainUIs.ForEach(mainUI => { mainUI.SetSlicerActivationState(false); });
        }
    }
}
