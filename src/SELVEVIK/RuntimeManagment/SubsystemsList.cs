/*
 * Builds and drives a collapsible tree list of a scene's devices: every child device of the main
 * device, at every depth, becomes a row, followed by rows for its components. At Start,
 * SubsystemsList walks the device tree once. It gives each row an identifier built from the row's
 * position and its parent's identifier, and wires each row's callbacks to scriptable events.
 * SubSystemListItemViewer draws a row either as a device, with on/off, isolate and highlight
 * toggles, or as a component, with highlight and locate buttons. Each row action raises its
 * scriptable event and then refreshes the list, so toggles are redrawn from the devices' current
 * flags; a change of the active device triggers the same refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.RuntimeManagment.Managers;
using TMPro;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment
{
    /// <summary>
    /// Device rows carry DeviceRef and have IsSubSystem true; component rows carry
    /// DeviceComponentRef and have it false. Only the reference matching the row kind is set.
    /// </summary>
    public class SubSystemItemData : ICollapsable
    {
        public bool CanCollapsed { get; set; }
        public string Identifier { get; set; }
        public bool IsCollapsed { get; set; }
        public int Indent { get; set; }
        
        public bool UseIndentation { get; set; }
        public bool IsSubSystem = true;

        public SELVEVIK.RuntimeManagment.Device DeviceRef;
        public Device.DeviceCompenent DeviceComponentRef;
        public string Name;
    }

    /// <summary>
    /// Filled per row in ConnectViewerEvents: device rows get OnSubsystemToggleChanged, OnIsolate
    /// and OnHighlight, while component rows get OnLocate, OnHighlight and OnComponentClicked.
    /// </summary>
    public class SubsystemItemEvents
    {
        public Action<bool> OnHighlight;
        public Action<bool> OnIsolate;
        public Action OnLocate;
        public Action<SELVEVIK.RuntimeManagment.Device, bool> OnSubsystemToggleChanged;
        public Action OnComponentClicked;
    }

    public class SubSystemListItemViewer : Viewer<SubSystemItemData, SubsystemItemEvents>
    {
        [SerializeField] private TeldazoText nameText;
        [SerializeField] private TeldazoButton highlightToggle;
        [SerializeField] private TeldazoButton isolateToggle;
        [SerializeField] private TeldazoButton locateButton;
        [SerializeField] private TeldazoButton turnOnSystemButton;
        /// <summary>
        /// Viewers are reused for different rows, so each Draw replaces this field, and the click
        /// handlers always act on the row drawn last.
        /// </summary>
        SubSystemItemData data_;

        public override void Draw(SubSystemItemData data)
        {
            data_ = data;
            nameText.text = data.Name;

            if (data_.IsSubSystem)
            {
                // used as toggle
                turnOnSystemButton.isToggle = true;
                turnOnSystemButton.onStyle.HasBackgroundColor = true;
                turnOnSystemButton.onStyle.BackgroundColor = ColorPalette.Type.Main;
                // Set without notification, so drawing a row does not raise OnSubsystemToggle and
                // change the device.
                turnOnSystemButton.SetIsOnWithoutNotify(data.DeviceRef.IsActive);
                
                // Device rows have no locate action; isolate and highlight appear only when at
                // least one DeviceElements entry is non-null.
                if (locateButton)
                    locateButton.gameObject.SetActive(false);
                
                // component buttons depends on available data
                if (isolateToggle)
                    isolateToggle.gameObject.SetActive(HasDeviceElements());
                if (highlightToggle)
                    highlightToggle.gameObject.SetActive(HasDeviceElements());

                // for controlling the state if subbsystem is selecteds
                ToggleHighlightButton(data.DeviceRef);
                ToggleIsolateButton(data.DeviceRef);
            }
            else
            {
                // used as a button
                turnOnSystemButton.isToggle = false;
                // Component rows use the same button for a plain click. Highlight and locate
                // appear only when at least one part is non-null, and isolate never appears.
                turnOnSystemButton.onStyle.HasBackgroundColor = false;
                turnOnSystemButton.onStyle.BackgroundColor = ColorPalette.Type.ClassicButton;
                
                // component buttons depends on available data
                if (highlightToggle)
                    highlightToggle.gameObject.SetActive(HasComponentParts());
                if (locateButton)
                    locateButton.gameObject.SetActive(HasComponentParts());
                if (isolateToggle)
                    isolateToggle.gameObject.SetActive(false);
            }

            // Called after both branches so that the style changes made above take effect.
            turnOnSystemButton.ApplyStyle();
        }

        private bool HasDeviceElements()
        {        
            // Returns false both for an empty list and for a list holding only null entries.
            return data_.DeviceRef.DeviceElements.Any((deviceElement) => deviceElement != null);
        }
        
        private bool HasComponentParts()
        {        
            return data_.DeviceComponentRef.CompenentParts.Any((componentPart) => componentPart != null);
        }

        /// <summary>
        /// Subscribes once per viewer; the delegates read events when they fire, not when they are
        /// subscribed, so they call whatever callbacks were assigned for the current row.
        /// </summary>
        protected override void InitEvents()
        {
            if(turnOnSystemButton)
                turnOnSystemButton.onValueChanged += OnSubsystemToggle;

            if (highlightToggle)
                highlightToggle.onValueChanged += OnSubsystemHighlight();

            if (isolateToggle)
                isolateToggle.onValueChanged += OnIsolateSubsystem();

            if (locateButton)
                locateButton.clicked += () => events.OnLocate();
        }

        /// <summary>
        /// A device row passes on its device and the new value; a component row treats any change
        /// as a click and drops the value.
        /// </summary>
        private void OnSubsystemToggle(bool value)
        {
            if (data_.IsSubSystem)
            {
                events.OnSubsystemToggleChanged(data_.DeviceRef, value);
            }
            else
            {
                events.OnComponentClicked();
            }
        }

        private Action<bool> OnSubsystemHighlight()
        {
            return (value) => events.OnHighlight(value);
        }

        private Action<bool> OnIsolateSubsystem()
        {
            return (value) => events.OnIsolate(value);
        }

        private void ToggleHighlightButton(SELVEVIK.RuntimeManagment.Device device)
        {
            if (highlightToggle != null)
            {
                highlightToggle.SetIsOnWithoutNotify(device.IsHighlighted);
            }
        }

        private void ToggleIsolateButton(SELVEVIK.RuntimeManagment.Device device)
        {
            if(isolateToggle != null)
            {
                isolateToggle.SetIsOnWithoutNotify(device.IsIsolated);
            }
        }
    }

    /// <summary>
    /// Row identifiers stay unique across the tree: top-level devices get their index, and each
    /// nested row gets its parent's identifier, an underscore and its position among that parent's
    /// children.
    /// </summary>
    public class SubsystemsList : RecycleHierarchyList<SubSystemItemData, SubsystemItemEvents>
    {
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<Device.DeviceCompenent, bool> onHighlightSubsystemComponent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<Device.DeviceCompenent> onLocateSubsystemComponent;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<Device.DeviceCompenent> onSubsystemComponentClicked;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<SELVEVIK.RuntimeManagment.Device, bool> onSubsystemToggleChanged;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<SELVEVIK.RuntimeManagment.Device, bool> onIsolateSubsystem;
        [SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<SELVEVIK.RuntimeManagment.Device, bool> onHighlightSubsystemClicked;

        [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<SELVEVIK.RuntimeManagment.Device> activeDevice;


        private SELVEVIK.RuntimeManagment.Device mainDevice;

        /// <summary>
        /// Reads the main device after base.Start and builds the list once; the active-device
        /// subscription is added afterwards and removed in OnDestroy.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            mainDevice = UIData.Instance.SceneData.MainDevice;

            SetSubsystemsList();
            this.activeDevice.OnValueChanged += OnSubsystemToggleChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.activeDevice.OnValueChanged -= OnSubsystemToggleChanged;
            
        }

        /// <summary>
        /// The changed device is not used; any change redraws every row.
        /// </summary>
        private void OnSubsystemToggleChanged(SELVEVIK.RuntimeManagment.Device device)
        {
            RefreshList();
        }

        protected override void DrawViewer(Viewer<SubSystemItemData, SubsystemItemEvents> holder, SubSystemItemData data)
        {
            holder.Draw(data);
        }

        /// <summary>
        /// OnHighlight is set for both row kinds but raises different events: device highlight for
        /// device rows, component highlight for component rows. Only device rows get open and
        /// collapse handlers.
        /// </summary>
        protected override void ConnectViewerEvents(SubSystemItemData data, SubsystemItemEvents viewerEvents, RecyclableItemHolderEvents holderEvents)
        {
            if (data.IsSubSystem)
            {
                viewerEvents.OnSubsystemToggleChanged = (device, active) =>
                {
                    // The refresh runs once the event returns, so the toggle is redrawn from the
                    // device's IsActive as the handlers left it.
                    onSubsystemToggleChanged?.Invoke(device, active);
                    RefreshList();
                };

                holderEvents.OnOpen = (val) =>
                {
                    Open(data);
                };
                
                holderEvents.OnCollapse = (val) =>
                {
                    Collapse(data);
                };

                InitSubsystemEvents(data, viewerEvents);
            }
            else
            {
                InitComponentsEvents(data, viewerEvents);
            }
        }

        private void InitComponentsEvents(SubSystemItemData data, SubsystemItemEvents viewerEvents)
        {
            viewerEvents.OnLocate = () => onLocateSubsystemComponent?.Invoke(data.DeviceComponentRef);
            viewerEvents.OnHighlight = (val) => onHighlightSubsystemComponent?.Invoke(data.DeviceComponentRef, val);
            viewerEvents.OnComponentClicked = () => InvokeComponentClicked(data);
        }

        private void InitSubsystemEvents(SubSystemItemData data, SubsystemItemEvents viewerEvents)
        {
            viewerEvents.OnIsolate = (val) => InvokeIsolateSubsystem(data, val);
            viewerEvents.OnHighlight = (val) => InvokeHighlightSubsystem(data, val);
        }

        private void InvokeComponentClicked(SubSystemItemData data)
        {
            onSubsystemComponentClicked?.Invoke(data.DeviceComponentRef);
            RefreshList();
        }

        private void InvokeHighlightSubsystem(SubSystemItemData data, bool val)
        {
            onHighlightSubsystemClicked?.Invoke(data.DeviceRef, val);
            RefreshList();
        }

        private void InvokeIsolateSubsystem(SubSystemItemData data, bool val)
        {
            onIsolateSubsystem?.Invoke(data.DeviceRef, val);
            RefreshList();
        }

        /// <summary>
        /// Starts from an empty list; with no main device, the refresh shows no rows.
        /// </summary>
        private void SetSubsystemsList()
        {
            Clear();
            if (mainDevice != null)
            {
                AddAllSubsystemsRecursively(mainDevice);
            }

            RefreshList();
        }

        /// <summary>
        /// The main device itself gets no row; each of its child devices becomes a top-level row
        /// whose identifier is its index.
        /// </summary>
        private void AddAllSubsystemsRecursively(SELVEVIK.RuntimeManagment.Device mainDevice)
        {
            // Holds every device seen during this build, so a device reached a second time, by a
            // loop or by being listed under two parents, is logged and skipped together with its
            // whole subtree.
            var populatedDevice = new HashSet<SELVEVIK.RuntimeManagment.Device>();

            for (int i = 0; i < mainDevice.SubDevices.Count; i++)
            {
                AddAllSubsystemsRecursively(mainDevice.SubDevices[i], i.ToString());
            }
            
            // One counter runs across child devices and then components. For example, top-level
            // device 0 with child device C and components X and Y gives rows 0, then C as 0_0, X
            // as 0_1 and Y as 0_2, all under parent 0. A null child still uses up an index,
            // leaving a gap.
            void AddAllSubsystemsRecursively(SELVEVIK.RuntimeManagment.Device device, string Id, string parentId = "")
            {
                if (device == null) return;

                if (populatedDevice.Contains(device))
                {
                    Debug.LogError($"Device {device.DeviceName} Has a cyclic device reference! this is a wrong user configuration");
                    return;
                }

                AddSubSystem(device, Id, parentId);
                // The device is marked before its children are visited, so a child that points
                // back to it is caught.
                populatedDevice.Add(device);

                int count = 0;
                foreach (var subDevice in device.SubDevices)
                {
                    AddAllSubsystemsRecursively(subDevice, Id + "_" + count.ToString(), Id);
                    count++;
                }

                foreach (var deviceCompenent in device.DeviceCompenents)
                {
                    AddDeviceComponent(deviceCompenent, Id + "_" + count.ToString(), Id);
                    count++;
                }
            }

            populatedDevice.Clear();
            
        }

        private void AddSubSystem(SELVEVIK.RuntimeManagment.Device device, string Id, string parentId)
        {
            // A null subdevice gets no row.
            if (device == null) return;

            // Rows start collapsed, so only top-level devices show until a row is opened.
            var data = new SubSystemItemData()
            {
                DeviceRef = device,
                Name = device.DeviceName,
                IsCollapsed = true,
                IsSubSystem = true,
                Identifier = Id
            };
            
            Add(data, parentId, false);
        }

        private void AddDeviceComponent(Device.DeviceCompenent deviceComponent, string Id, string parentId)
        {
            var data = new SubSystemItemData()
            {
                DeviceComponentRef = deviceComponent,
                Name = deviceComponent.CompenentName,
                IsCollapsed = true,
                IsSubSystem = false,
                Identifier = Id,
            };

            Add(data, parentId, false);
        }
    }
}
