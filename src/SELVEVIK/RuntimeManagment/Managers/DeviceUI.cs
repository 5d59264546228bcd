/*
 * Builds and runs the in-scene menu for one device, turning that device's data into visible
 * headers, lists and buttons, and relaying button presses to scene-wide managers. Awake makes the
 * newest menu the static instance, Start resolves missing references and subscribes to the menu
 * buttons, and OnEnable/OnDisable attach the AR and procedure-state listeners. ActivateDevice runs
 * at most once per menu: it records the device in a static registry that GetById reads, then shows
 * or hides each button group from the device's contents. X-ray, isolate and custom-button actions
 * raise static events tagged with the device's id from SubSystemsManager, but only when that id is
 * zero or more. Hotspot button visibility is recalculated whenever the AR flag, the procedure flag
 * or the active device changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Procedures;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Modules.Popups;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Extract;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using SELVEVIK.UI;
using SELVEVIK.VirtualRooms;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
namespace SELVEVIK.RuntimeManagment.Managers
{
    using Procedure = SELVEVIK.Data.Procedure;

    /// <summary>
    /// A menu is either the main menu, which survives and activates the scene's main device itself,
    /// or a per-device menu, which destroys itself once disabled, deleted or replaced by a newer
    /// instance.
    /// </summary>
    public class DeviceUI : MonoBehaviour
    {
        /// <summary>
        /// The most recently awakened DeviceUI. Awake destroys the game object of any earlier
        /// non-main instance, so only one referenced instance survives.
        /// </summary>
        public static DeviceUI instance;
        /// <summary>
        /// When true, a newer Awake does not destroy this menu and Delete and DeactivateDevice do
        /// nothing. Start also registers it in SubSystemsManager.mainUIs and activates the scene's
        /// main device, and its isolate buttons follow the UI data instead of the device's
        /// elements.
        /// </summary>
        public bool IsMainMenu = false;

        [SerializeField]
        private Panel DeviceViewPanel;

        /// <summary>
        /// Each text is set to the device name when ActivateDevice runs.
        /// </summary>
        public Text[] DeviceHeader;

        public GameObject[] DeviceXrayBtns;

        public GameObject[] ExtractBtns;

        [HeaderAttribute("Menu Button Holders")]
        public GameObject[] IsolateBtns;
        public GameObject[] MachineIsolateBtns;

        
        /// <summary>
        /// setSlicerState shows or hides these, and SetSlicerActivationState sets the Toggle on
        /// each one that has a Toggle component.
        /// </summary>
        [FormerlySerializedAs("MainXrayBtns")] 
        public GameObject[] SlicerBtns;

        /// <summary>
        /// Visibility comes from UpdateProcedureButtons.
        /// </summary>
        public GameObject[] ProcedureBtns;
        /// <summary>
        /// Hidden on every enable, as are the voice command buttons below.
        /// </summary>
        public GameObject ARPlacementBtn;
        public GameObject[] ARVoiceCommandsBtns;

        public GameObject virtualRoomButtons;
        public GameObject virtualRoomCreateButton;

        /// <summary>
        /// Placed beside the operations button when it opens, and used as the parent of the
        /// generated custom buttons.
        /// </summary>
        [Header("Panels")] [SerializeField] private GameObject operationsPanel;

        /// <summary>
        /// Instances created by PopulateCustomButtons. Turning the operations button off destroys
        /// and clears them, so each time the panel opens it is rebuilt from ActiveDevice.
        /// </summary>
        public List<GameObject> CustomBtns = new List<GameObject>();

        /// <summary>
        /// Shown, hidden and positioned in place by WaitAndToggle. It is a scene object that is
        /// switched on and off, not instantiated.
        /// </summary>
        [SerializeField]
        private GameObject ProceduresPanelPrefab;

        [HeaderAttribute("Menu Buttons")]
        [SerializeField]
        private FrontlineButton partsCatalogButton;

        [SerializeField]
        private FrontlineButton subSystemsButton;

        [SerializeField]
        private FrontlineButton quitButton;

        [SerializeField]
        private FrontlineButton operationsButton;

        [SerializeField]
        private FrontlineButton proceduresButton;

        public GameObject CustomButtonPrefab;

        [HeaderAttribute("Managers and Others")]
        public PanelManager PanelManager;
        public InteractionsManager[] DeviceInteractionsesManager;
        public LocationsManager[] DeviceLocationsManager;
        public ComponentsManager[] DeviceComponentsManager;
        public DeviceListManager[] SubDeviceListManager;
        public Device ActiveDevice;
        [SerializeField] 
        private MenuScaler menuScaler;

        /// <summary>
        /// Filled in Start with the operations and procedures panels. CloseAllPanels and
        /// IsAnyPanelOpen only look at these two.
        /// </summary>
        private List<GameObject> allPanels = new List<GameObject>();
        private List<FrontlineButton> panelButtons = new List<FrontlineButton>();

        [HeaderAttribute("Referenced at runtime")]
        public CrossSectionHelper CrossSectionHelper;

        [SerializeField]
        private PartsListAndSubsystemsMenu partsListAndSubsystemsMenu;
        [SerializeField]
        private ScriptableVariable<Procedure> activeProcedure;
        /// <summary>
        /// Its OnValueChanged drives isInProcedure through OnProcedureOpenChanged. It is subscribed
        /// in OnEnable and unsubscribed in OnDisable.
        /// </summary>
        [SerializeField]
        private ScriptableVariable<bool> isProcedureOpen;

        // HELPER
        private bool operationsEnabled = false;
        private bool deviceXrayEnabled = false;
        /// <summary>
        /// For the main menu this comes from the UI data's ShowIsolateButton. For other menus it is
        /// true when the device has at least one element.
        /// </summary>
        private bool isolateEnabled = false;

        /// <summary>
        /// Together with isInProcedure and the device's locations, these flags decide whether
        /// UpdateHotspotButtons shows the location buttons.
        /// </summary>
        private bool isAr = false;
        private bool isInProcedure = false;

        /// <summary>
        /// Makes ActivateDevice run once per menu. Any later call returns at once, even for a
        /// different device.
        /// </summary>
        private bool activated = false;

        //This bool is given True when activated through Code and false when activated from any of the Buttons on the DeviceMenu
        private bool runFromCode;

        //UI EVENTS
        public UnityEventString DeviceHeaderEvent;

        /// <summary>
        /// When set, the procedure buttons stay hidden whatever the other conditions are.
        /// </summary>
        public bool HideProceduresButton;

        private UnityEngine.Events.UnityAction OnProcedureOpenCallback;
        private UnityEngine.Events.UnityAction OnProcedureCloseCallback;

        /// <summary>
        /// Lets Delete call Destroy only once.
        /// </summary>
        private bool isDeleted = false;
        /// <summary>
        /// These mirror the open state pushed in through TogglePartsCatalogButton and
        /// ToggleSubSystemsButton. While one is true, the matching toggle does not open that view
        /// again.
        /// </summary>
        private bool partsCatalogOpen;
        private bool subSystemOpen;

        /// <summary>
        /// Falls back to the Panel on the same object when none is assigned, caches it, and lets
        /// OnEnable and OnDisable reach the view panel either way.
        /// </summary>
        public Panel DeviceViewPanelRef
        {
            get
            {
                if (!DeviceViewPanel) DeviceViewPanel = GetComponent<Panel>();
                return DeviceViewPanel;
            }
        }

        /// <summary>
        /// Carries the device id, the custom button's index in Device.CustomButtons and the new
        /// toggle state.
        /// </summary>
        public static event Action<int, int, bool> onCustomButtonClick; 
        /// <summary>
        /// Carries the device id, the action and a state. COVERS_XRAY and ISOLATE always pass true,
        /// while DEVICE_XRAY passes the x-ray state read back after the toggle.
        /// </summary>
        public static event Action<int, ACTION_TYPE, bool> onStaticAction;
        public static event Action<bool> onProceduresPanelOpen;
        public event Action onClose3D;
        
        /// <summary>
        /// Cached from the device's material manager on activation, in ToggleXrayState and in
        /// SetXrayState.
        /// </summary>
        public bool XrayState;
        /// <summary>
        /// Tracked here, not read from the device. Only SetExplodeState and DeviceReset change it.
        /// </summary>
        public bool IsExploded;


        private void Awake()
        {
            // The newest instance wins. The previous one's whole game object is destroyed, not
            // just its component, unless it is the main menu.
            if (instance != null && !instance.IsMainMenu)
            {
                Destroy(instance.gameObject);
            }

            instance = this;

            // Virtual room controls start with the room button group hidden and the create button
            // shown.
            if (virtualRoomButtons != null)
            {
                virtualRoomButtons.SetActive(false);
            }

            if (virtualRoomCreateButton != null)
            {
                virtualRoomCreateButton.SetActive(true);
            }


            // Wraps OnProcedureState so OnProcedureOpenChanged can forward through parameterless
            // callbacks, one for each state.
            OnProcedureOpenCallback += () => { OnProcedureState(true); };
            OnProcedureCloseCallback += () => { OnProcedureState(false); };
            if (this.subSystemsButton != null)
            {
                this.subSystemsButton.onValueChanged += ToggleSubSystems;
            }
            else
            {
                Debug.LogError("Subsystems button is not set");
            }
        }

        /// <summary>
        /// Missing references are taken from the scene singletons before anything uses them. The
        /// main menu's activation happens inside this method, before the button subscriptions
        /// further down.
        /// </summary>
        private void Start()
        {
            if (this.CrossSectionHelper == null)
            {
                this.CrossSectionHelper = CrossSectionHelper.instance;
            }

            if (this.partsListAndSubsystemsMenu == null)
            {
                this.partsListAndSubsystemsMenu = SceneRefs.instance.partsListAndSubsystems;
            }

            // This runs before any activation, so unless ActiveDevice was assigned in the
            // inspector the hotspot buttons start hidden.
            UpdateHotspotButtons();
            UpdateProcedureButtons();
            if (IsMainMenu)
            {
                SubSystemsManager.Instance.mainUIs.Add(this);
                MainMenuSetup();
            }

            // everything needs to get set up before MainDevice sets it
            if (subSystemsButton)
            {
                // The sub-systems toggle appears only when the parts and sub-systems menu reports
                // that it has sub-systems.
                subSystemsButton.gameObject.SetActive(partsListAndSubsystemsMenu.HasSubsystems());
                subSystemsButton.onValueChanged += ToggleSubSystems;
            }

            if (operationsButton)
            {
                // For a main menu, MainMenuSetup has already run ActivateDevice above, so
                // operationsEnabled may already be true here and the button stays visible.
                operationsButton.gameObject.SetActive(operationsEnabled);
                operationsButton.onValueChanged += OperationsButtonClicked;
            }

            if (partsCatalogButton)
            {
                partsCatalogButton.gameObject.SetActive(true);
                partsCatalogButton.onValueChanged += TogglePartsCatalog;
            }

            // The procedures button is subscribed without a check, so it has to be assigned.
            proceduresButton.onValueChanged += ToggleProceduresPanel;

            if (partsListAndSubsystemsMenu)
            {
                // The parts menu reports its sub-system view state back through
                // ToggleSubSystemsButton, which keeps the toggle and subSystemOpen in step.
                partsListAndSubsystemsMenu.onSubSystemToggle += ToggleSubSystemsButton;
            }
            
            panelButtons.Add(proceduresButton);
            panelButtons.Add(operationsButton);
            
            allPanels.Add(operationsPanel);
            allPanels.Add(ProceduresPanelPrefab);
            // do not activate isolate buttons here, as they will be activated by all the subdSystem dropdowns
        }

        /// <summary>
        /// Positioning waits for the menu to be maximized through a coroutine, but the custom
        /// buttons are created or destroyed straight away, whatever the menu state.
        /// </summary>
        public void OperationsButtonClicked(bool state)
        {
            ToggleSubMenu(operationsButton, operationsPanel, state);
            if (state)
            {
                PopulateCustomButtons(ActiveDevice);
            }
            else
            {
                foreach (var btn in CustomBtns)
                {
                    Destroy(btn);
                }

                CustomBtns.Clear();
            }
        }

        /// <summary>
        /// The sub-systems toggle and the parts-catalog toggle share one panel. It closes only when
        /// both toggles are off. While either is on, it opens the sub-systems view unless
        /// subSystemOpen already says that view is open.
        /// </summary>
        public void ToggleSubSystems(bool state)
        {
            var otherToggleTurnedOn = partsCatalogButton.isOn;
            if (state || otherToggleTurnedOn)
            {
                if (subSystemOpen) return;
                partsListAndSubsystemsMenu.OpenSubSystems();
            }
            else
            {
                partsListAndSubsystemsMenu.GetComponent<Panel>().ClosePanel();
            }
        }

        /// <summary>
        /// Records the state so a later ToggleSubSystems call does not reopen a view that is
        /// already open.
        /// </summary>
        public void ToggleSubSystemsButton(bool state)
        {
            subSystemsButton.isOn = state;
            subSystemOpen = state;
        }

        /// <summary>
        /// Mirrors ToggleSubSystems: the shared panel closes only when the sub-systems toggle is
        /// also off.
        /// </summary>
        public void TogglePartsCatalog(bool state)
        {
            var otherToggleTurnedOn = subSystemsButton.isOn;
            if (state || otherToggleTurnedOn)
            {
                if (partsCatalogOpen) return;
                partsListAndSubsystemsMenu.OpenPartsList();
            }
            else
            {
                partsListAndSubsystemsMenu.GetComponent<Panel>().ClosePanel();
            }
        }

        public void TogglePartsCatalogButton(bool state)
        {
            partsCatalogButton.isOn = state;
            partsCatalogOpen = state;
        }



        public GameObject GetOperationsPanel()
        {
            return operationsPanel;
        }

        /// <summary>
        /// When the UI data manager is not ready, isolateEnabled keeps its false value and every
        /// isolate button is hidden. The scene's main device is then activated through the normal
        /// path.
        /// </summary>
        private void MainMenuSetup()
        {
            if (UIDataUIManager.Instance != null) 
            {
                isolateEnabled = UIDataUIManager.Instance.UIData.ShowIsolateButton;
            }
            else
            {
                Debug.LogWarning("Init for deviceUI isolate button was called before UIDataUIManager was initialized");
            }
            IsolateBtns.ToList().ForEach(b => b.SetActive(isolateEnabled));
            Device device = UIData.Instance.SceneData.MainDevice;
            if (device != null)
            {
                ActivateDevice(device);
            }
        }

        /// <summary>
        /// Teardown ends with Delete, so disabling a non-main menu destroys it, while a main menu
        /// only loses its listeners and closes its view panel.
        /// </summary>
        private void OnDisable()
        {
            RuntimeXrManager.Instance.OnArEventBool.RemoveListener(OnAR);
            // The callback is assigned in Awake, so after Awake this check passes and the handler
            // is removed.
            if (OnProcedureOpenCallback != null) isProcedureOpen.OnValueChanged -= OnProcedureOpenChanged;
            DeviceViewPanelRef.ClosePanel();
            Delete();
        }

        /// <summary>
        /// Passes the procedure state on through the parameterless callbacks set up in Awake, which
        /// end in OnProcedureState.
        /// </summary>
        private void OnProcedureOpenChanged(bool state)
        {
            if (state) this.OnProcedureOpenCallback?.Invoke();
            else this.OnProcedureCloseCallback?.Invoke();
        }

        /// <summary>
        /// Each enable subscribes again, hides the AR buttons and opens the view panel. These steps
        /// match the ones OnDisable undoes.
        /// </summary>
        private void OnEnable()
        {
            if (ActiveDevice)
            {
                // Registers this menu for GetById. ActivateDevice also registers it, and a later
                // enable replaces the entry for the same device.
                deviceUIs[ActiveDevice] = this;
            }

            RuntimeXrManager.Instance.OnArEventBool.AddListener(OnAR);
            if (ARPlacementBtn != null) ARPlacementBtn.gameObject.SetActive(false);

            if (ARVoiceCommandsBtns != null)
            {
                foreach (GameObject arVoiceCommandsBtns in ARVoiceCommandsBtns)
                {
                    if (arVoiceCommandsBtns) arVoiceCommandsBtns.SetActive(false);
                }
            }

            isProcedureOpen.OnValueChanged += OnProcedureOpenChanged;
            DeviceViewPanelRef.OpenPanel();
        }


        /// <summary>
        /// Only menus that were given a device touch the registry. The entry keyed by ActiveDevice
        /// is removed.
        /// </summary>
        private void OnDestroy()
        {
            if (!ActiveDevice) return;
            deviceUIs.Remove(ActiveDevice);
            Debug.Log("Device Destroyed");
        }

        private bool IsHostInVirtualRoom => ApplicationConfig.virtualRoomId != null && VirtualRoomManager.Instance.isHost;

        private bool VirtualRoomIsNotOpen => ApplicationConfig.virtualRoomId == null;

        /// <summary>
        /// Buttons are shown only if all five conditions hold. For example, with
        /// HideProceduresButton false, procedures allowed by the menu data and a signed-in
        /// non-guest user, an active procedure with a non-empty PayPerClickId still hides them.
        /// </summary>
        public void UpdateProcedureButtons()
        {
            if (ProcedureBtns == null) return;

            //check if procedure button visible
            var shouldShowProcedureButtons = !HideProceduresButton;
            shouldShowProcedureButtons &= UIData.Instance.MenuData.IsProcedureButtonOn;

            var isNotGuest = !VirtualRoomManager.IsGuestInVirtualRoom() && !ApplicationConfig.IsLoggedAsGuest;

            // True when no procedure is active, or when the active one has no PayPerClickId.
            var isThereAnAvailableProcedure = ApplicationConfig.ActiveProcedure == null ||
                                              string.IsNullOrEmpty(ApplicationConfig.ActiveProcedure.PayPerClickId);

            ProcedureBtns.ToList().ForEach(b => b.SetActive(shouldShowProcedureButtons & isNotGuest & isThereAnAvailableProcedure & !ApplicationConfig.RestrictedToSubProcedure));
        }

        //Called From the Device Selection Menu as a UnityEvent
        public void DeactivateDevice()
        {
            // A main menu never deactivates. When runFromCode is set, this call only clears it, so
            // the call after it goes through.
            if (IsMainMenu) return;

            if (runFromCode)
            {
                runFromCode = false;
                return;
            }

            // Hands the deactivation to SubSystemsManager, but only if that manager exists.
            if (SubSystemsManager.HasInstance)
                SubSystemsManager.Instance.DeactivateThroughDeviceUI(ActiveDevice);
        }

        /// <summary>
        /// DeviceReset runs first and needs ActiveDevice. After that the view panel and the panel
        /// manager's panels are closed.
        /// </summary>
        public void DeactivateDeviceUI()
        {
            DeviceReset();
            DeviceViewPanel?.ClosePanel();
            PanelManager?.CloseAllPanels();
        }


        /// <summary>
        /// Each locations manager builds its list only when the device has at least one location.
        /// </summary>
        private void ActivateDeviceLocations()
        {
            foreach (LocationsManager lm in DeviceLocationsManager)
            {
                if (ActiveDevice.DeviceLocations != null && ActiveDevice.DeviceLocations.Length != 0)
                {
                    lm.CreateLocationsList();
                }
            }
        }






        /// <summary>
        /// Sub-device list managers are visible only when the device has sub-devices. Component
        /// managers get the device and build their list when it has components, and are hidden
        /// otherwise.
        /// </summary>
        private void ActivateComponentsAndSubSystems()
        {
            foreach (DeviceListManager lm in SubDeviceListManager)
            {
                lm.gameObject.SetActive(ActiveDevice.SubDevices.Count > 0);
    }

            foreach (ComponentsManager cm in DeviceComponentsManager)
            {
                if (ActiveDevice.DeviceCompenents.Length != 0)
                {
                    cm.gameObject.SetActive(true);
                    cm.ActiveDevice = ActiveDevice;
                    cm.CreateComponentList();
                }
                else
                {
                    cm.gameObject.SetActive(false);
                }
            }
        }

        public void ActivateDevice(Device activatedDevice)
        {
            // Null devices are ignored, and so is any call after the first successful one. See the
            // activated flag.
            if(activatedDevice == null || activated) return;
            
            activated = true;
            ActiveDevice = activatedDevice;
            deviceUIs[ActiveDevice] = this;

            if (DeviceViewPanel)
            {
                DeviceViewPanel.OpenPanel();
            }

            foreach (Text t in DeviceHeader)
            {
                t.text = ActiveDevice.DeviceName;
            }
            DeviceHeaderEvent.Invoke(ActiveDevice.DeviceName);

            ActivateDeviceLocations();
            UpdateHotspotButtons();
            ActivateComponentsAndSubSystems();

            // Slicer buttons are hidden for any device other than the scene's main device. For the
            // main device they are left as they are.
            if (ActiveDevice != UIDataUIManager.Instance.UIData.SceneData.MainDevice)
            {
                setSlicerState(false);
            }

            // depending upon the Operational Requirements of the Device we activate the different UI Parts
            // in this case we activate the operation button in case the Device has Operations Assigned to it

            if ((ActiveDevice.InteractionModule != null && ActiveDevice.InteractionModule.OperationButtons.Length > 0) || ActiveDevice.CustomButtons.Length>0)
            {
                if (operationsButton != null)
                {
                    this.operationsEnabled = true;
                    this.operationsButton.gameObject.SetActive(operationsEnabled);
                    DeviceInteractionsesManager?.ToList().ForEach(
                        di => di?.CreateOperationUI(ActiveDevice.InteractionModule));
                }
            }



            if (VRManager.Instance != null)
            {
                // In VR, the user is moved to the device's main location.
                VRManager.Instance.SetVRLocation(ActiveDevice.MainLocation.VRPosition, false);
            }

            if (ActiveDevice.CoverXrayOnEnter)
            {
                // CoverXrayOnEnter switches x-ray on for the scene's main device, not for the
                // activated device.
                UIDataUIManager.Instance.GetMainDevice().DeviceMaterialManager?.SetXrayTo(true);
            }

            // Device callbacks run after the menu is built, so they see the UI already set up.
            ActiveDevice.OnDeviceEnter.Invoke();
            ActiveDevice.OnDeviceActivateInternal(false);
            
            // With elements, each button is shown and then set to IsIsolated, so it stays visible
            // only while the device is isolated. With no elements, every button is hidden.
            if (!IsMainMenu)
            {
                //we are setting buttons to device status or if we are not a main menu
                foreach (GameObject b in IsolateBtns)
                {
                    if (ActiveDevice.DeviceElements.Count > 0)
                    {
                        this.isolateEnabled = true;
                        b.SetActive(true);
                        b.gameObject.SetActive(ActiveDevice.IsIsolated);
                    }
                    else
                    {
                        this.isolateEnabled = false;
                        b.SetActive(false);
                    }
                }
            }

            if (ActiveDevice.DeviceMaterialManager)
            {
                XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();
            }


            foreach (var machineIsolateBtn in this.MachineIsolateBtns)
            {
                // Machine isolate buttons need both the device's flag and an environment in the
                // scene data.
                machineIsolateBtn.SetActive(ActiveDevice.ShowMachineIsolateButton
                                            && UIDataUIManager.Instance.UIData.SceneData.Environment != null);
            }


            
            DeviceViewPanel?.OpenPanel();
        }

        /// <summary>
        /// Creates one button per entry in CustomButtons, under the operations panel, with id equal
        /// to the entry's index. Toggle entries are recorded in the device's customButtonToggles
        /// and routed through ToggleCustomButton. Plain entries call OnPressed when clicked.
        /// </summary>
        private void PopulateCustomButtons(Device activatedDevice)
        {
            if (activatedDevice.CustomButtons == null || CustomButtonPrefab == null) return;

            for (int i = 0; i < activatedDevice.CustomButtons.Length; i++)
            {
                // Passing true keeps the prefab's world position while it is parented under the
                // operations panel.
                var btn = Instantiate(CustomButtonPrefab, GetOperationsPanel().transform, true);
                btn.name = activatedDevice.CustomButtons[i].Name;
                btn.gameObject.SetActive(true);
                var frontlineBtn = btn.GetComponent<TeldazoButton>();
                frontlineBtn.isToggle = activatedDevice.CustomButtons[i].IsToggle;
                frontlineBtn.textRef.text = activatedDevice.CustomButtons[i].Name;
                frontlineBtn.id = i;

                if (activatedDevice.CustomButtons[i].IsToggle)
                {
                    frontlineBtn.isToggle = true;
                    frontlineBtn.onStyle.BackgroundColor = ColorPalette.Type.Link;
                    activatedDevice.customButtonToggles[activatedDevice.CustomButtons[i]] = frontlineBtn;
                    // A per-iteration copy is needed because a C# for-loop shares one variable, so
                    // lambdas capturing i directly would all see its final value.
                    var id = i;
                    frontlineBtn.onValueChanged += (bool state) => { ToggleCustomButton(state, id); };
                    if (activatedDevice.CustomButtons[i].DefaultOn)
                        frontlineBtn.SetIsOnWithoutNotify(true);
                }
                else
                {
                    frontlineBtn.isToggle = false;
                    frontlineBtn.onStyle.BackgroundColor = ColorPalette.Type.ClassicButton;
                    frontlineBtn.clicked += ActiveDevice.CustomButtons[i].ButtonEvent.OnPressed.Invoke;
                }

                CustomBtns.Add(btn);
            }
        }

        /// <summary>
        /// With no argument this opens the panel. Without a procedures panel it does nothing.
        /// </summary>
        public void ToggleProceduresPanel(bool state =true)
        {
            if (ProceduresPanelPrefab)
            {
                ToggleSubMenu(proceduresButton, ProceduresPanelPrefab, state);
            }
        }

        public void ToggleSubMenu(FrontlineButton button, GameObject panelPrefab, bool state=true)
        {
            StartCoroutine(WaitAndToggle(button, panelPrefab, state));
        }

        /// <summary>
        /// Opening and closing both wait until the menu scaler reports that it is maximized. On
        /// open, the panel's pivot is placed at the button's center in world space, then moved
        /// right by half the button width plus 10 and up by 10 in local space. For example, a
        /// button 120 wide moves the panel 70 to the right.
        /// </summary>
        IEnumerator WaitAndToggle(FrontlineButton button, GameObject panelPrefab, bool state)
        {
            yield return new WaitUntil(() => menuScaler.isMaximized);
            if (state)
            {
                RectTransform buttonTransform = button.GetComponent<RectTransform>();
                Vector3 position = buttonTransform.transform.TransformPoint(buttonTransform.rect.center);
                panelPrefab.SetActive(true);
                RectTransform panelRt = panelPrefab.GetComponent<RectTransform>();
                panelRt.position = position;
                var pos = panelRt.localPosition;
                pos.x += buttonTransform.rect.width / 2 + 10;
                pos.y += 10;
                panelRt.localPosition = pos;
                panelPrefab.transform.localScale = Vector3.one;                
                
            }
            else
            {
                ClosePanel(panelPrefab);
            }
        }



        /// <summary>
        /// Only deactivates the panels. The button toggle states are left unchanged.
        /// </summary>
        public void CloseAllPanels()
        {
            foreach (var item in allPanels)
            {
                ClosePanel(item);
            }
        }

        /// <summary>
        /// Uses activeSelf, so a panel counts as open even when its parent is inactive.
        /// </summary>
        public bool IsAnyPanelOpen()
        {
            return allPanels.Any(panel => panel.activeSelf);
        }

        /// <summary>
        /// sets a panel to closed
        /// </summary>
        /// <param name="panel"></param>
        public void ClosePanel(GameObject panel)
        {
            if(panel) panel.SetActive(false);
        }


        /// <summary>
        /// This function toggels the XRay for the DeviceCoversRenderer of the Main Device
        /// </summary>
        public void ToggleCoversXRay()
        {
            // Toggles through the scene manager, then broadcasts. A negative id means
            // SubSystemsManager does not know the device, and nothing is broadcast.
            RuntimeSceneManager.Instance.ToggleCoversXray();

            var deviceId = SubSystemsManager.Instance.GetDeviceId(ActiveDevice);
            if (deviceId >= 0)
            {
                onStaticAction?.Invoke(deviceId, ACTION_TYPE.COVERS_XRAY, true);
            }
        }

        /// <summary>
        /// Sets the Slicer to be active or not
        /// </summary>
        public void ToggleSlicer()
        {
            // Start fills the helper from CrossSectionHelper.instance when it is not assigned. If
            // it is still null, this does nothing.
            this.CrossSectionHelper?.toggle();
        }

        /// <summary>
        /// This function toggles the Environment State. The Environment is the Geometry that is being Displayed when the
        /// Device for example the Schienenfahrzeug. While loading a world it looks for and instance of a Main Device. This Device
        /// then has a Listof Objects assigned to its "Isolate" Functionality. When the Device is being activated the Isolated State
        /// of the Device will get Checked. If the Device is set to be Isolated the Environment will be Turned OFF.
        /// </summary>
        public void ToggleEnvironment()
        {
            RuntimeSceneManager.Instance.ToggleEnvironment();

            var deviceId = SubSystemsManager.Instance.GetDeviceId(ActiveDevice);
            if (deviceId >= 0)
            {
                onStaticAction?.Invoke(deviceId, ACTION_TYPE.ISOLATE, true);
            }
        }


        
        /// <summary>
        /// Sets the position of the active extract tool to its location.
        /// This is used to reset the tool to its default position if it has been moved from it.
        /// </summary>
        public void ResetActiveExtractTool()
        {
            ExtractManager.Instance.ResetActiveExtractTool();
        }


        /// <summary>
        /// Sets the position of all Extract Tools to their locations.
        /// This is used to reset the tool to its default position if it has been moved from it.
        /// </summary>
        public void ResetAllExtractToolsLocations()
        {
            ExtractManager.Instance.ResetAllExtractToolsLocations();
        }


        /// <summary>
        /// Resets all Extract Tools.
        /// </summary>
        public void ResetAllExtractTools()
        {
            ExtractManager.Instance.ResetAllExtractTools();
        }


        /// <summary>
        /// Toggles the State of all Extract Tools
        /// </summary>
        public void SetExtractToolsState(bool state)
        {
            ExtractManager.Instance.SetExtractToolsState(state);
        }



        /// <summary>
        /// This function toggels the XRay for the DeviceMesh of the ActiveDevice
        /// </summary>
        public void ToggleXrayState()
        {
            // With no material manager, an error is logged and nothing is toggled or broadcast.
            // Otherwise the state is read back, so the event carries the real x-ray state.
            if (ActiveDevice.DeviceMaterialManager == null)
            {
                Debug.LogError("No DeviceMaterialManager");
                return;
            }

            ActiveDevice.DeviceMaterialManager.ToggleXray();

            XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();

            var deviceId = SubSystemsManager.Instance.GetDeviceId(ActiveDevice);
            if (deviceId >= 0)
            {
                onStaticAction?.Invoke(deviceId, ACTION_TYPE.DEVICE_XRAY, XrayState);
            }
        }




        /// <summary>
        /// There is no material manager check here. DeviceReset checks before it calls this method.
        /// </summary>
        public void SetXrayState(bool state)
        {
            ActiveDevice.DeviceMaterialManager.SetXrayTo(state);
            XrayState = ActiveDevice.DeviceMaterialManager.IsXrayOn();
        }


        public void ToggleMainDeviceIso()
        {
            // Flips the device's current IsIsolated state. The isolate buttons were set from that
            // flag only when the device was activated.
            SetMainDeviceIso(!ActiveDevice.IsIsolated);
        }

        public void SetMainDeviceIso(bool state)
        {
            ActiveDevice.IsolateDevice(state);
        }

        public void setSlicerState(bool state)
        {
            Debug.Log($"slicer {state}");

            foreach (GameObject b in SlicerBtns)
            {
                b.SetActive(state);
            }
        }

        /// <summary>
        /// Buttons without a Toggle component are skipped.
        /// </summary>
        public void SetSlicerActivationState(bool state)
        {
            foreach (GameObject b in SlicerBtns)
            {
                var toggle = b.GetComponent<Toggle>();
                if (toggle)
                {
                    toggle.isOn = state;
                }
            }
        }





        /// <summary>
        /// This function resets the device so it can safely switch to another device.
        /// </summary>
        public void DeviceReset()
        {
            // Undoes the device state in a fixed order: device isolation, scene part isolation,
            // x-ray, explode, and then the component lists. ActiveDevice must be set.
            if (ActiveDevice.IsIsolated)
            {
                SetMainDeviceIso(false);
            }

            // Part isolation is cleared through the scene manager whether or not the device itself
            // was isolated.
            RuntimeSceneManager.Instance.SetPartIso(false, null, true);



            if (ActiveDevice.DeviceMaterialManager != null)
            {
                SetXrayState(false);
            }


            // Un-exploding here raises ExplodeEvent(false) only when IsExploded was true, so it
            // matches SetExplodeState.
            if (IsExploded)
            {
                IsExploded = false;
                ActiveDevice.ExplodeEvent.Invoke(false);
            }


            foreach (ComponentsManager _cm in DeviceComponentsManager)
            {
                _cm.ResetList();
            }
        }


        /// <summary>
        /// This function sets the state of the operations panel of the activated Device
        /// </summary>
        public void SetOperationModuleState(bool active)
        {
            // Without an interaction module this does nothing.
            if (ActiveDevice.InteractionModule)
            {
                if (active)
                {
                    ActiveDevice.InteractionModule.OnMoudleActivate.Invoke();
                }
                else
                {
                    ActiveDevice.InteractionModule.OnMoudleDeactivate.Invoke();
                }
            }
        }




        /// <summary>
        /// This function executes the Explode funtion for the actiev device.
        /// </summary>
        public void ToggleExplode()
        {
            SetExplodeState(!IsExploded);
        }

        private void SetExplodeState(bool state)
        {
            // The event fires only when the state changes. For example, SetExplodeState(false)
            // while IsExploded is false does nothing.
            if (IsExploded != state)
            {
                IsExploded = state;
                ActiveDevice.ExplodeEvent.Invoke(state);
            }
        }

        /// <summary>
        /// deletion of this deviceUI
        /// </summary>
        public void Delete()
        {
            // Destroy runs later, at the end of the frame, and the object's OnDisable then calls
            // Delete again. Setting isDeleted makes that second call do nothing.
            if (IsMainMenu) return;
            if (!isDeleted)
            {
                Destroy(gameObject);
                isDeleted = true;
            }
        }

        private void ToggleCustomButton(bool state, int id)
        {
            // The broadcast happens first, and only for a device with an id of zero or more. The
            // local toggle events run in either case.
            var deviceId = SubSystemsManager.Instance.GetDeviceId(ActiveDevice);
            if (deviceId >= 0)
            {
                onCustomButtonClick?.Invoke(deviceId, id, state);
            }

            ActivateCustomButton(id, state);
        }

        /// <summary>
        /// Applies a custom toggle state without raising onCustomButtonClick. The toggle event runs
        /// before IsOn is updated, so its listeners still see the previous IsOn.
        /// </summary>
        public void ActivateCustomButton(int id, bool state)
        {
            if (state)
            {
                ActiveDevice.CustomButtons[id].ToggleEvents.OnToggleOn.Invoke();
                ActiveDevice.CustomButtons[id].IsOn = true;
            }
            else
            {
                ActiveDevice.CustomButtons[id].ToggleEvents.OnToggleOff.Invoke();
                ActiveDevice.CustomButtons[id].IsOn = false;
            }
        }

        /// <summary>
        /// The hotspot buttons are hidden for as long as a procedure is open.
        /// </summary>
        private void OnProcedureState(bool state)
        {
            isInProcedure = state;
            UpdateHotspotButtons();
        }

        private void OnAR(bool state)
        {
            isAr = state;
            UpdateHotspotButtons();
        }

        /// <summary>
        /// Shown only when there is no procedure, no AR and an active device with at least one
        /// location. For example, a device with three locations in AR mode hides the buttons, and
        /// leaving AR shows them again.
        /// </summary>
        private void UpdateHotspotButtons()
        {
            var show = !isInProcedure && !isAr && ActiveDevice != null && ActiveDevice.DeviceLocations != null &&
                       ActiveDevice.DeviceLocations.Length != 0;
            foreach (LocationsManager lm in DeviceLocationsManager)
            {
                lm.ShowButton(show);
            }
        }

        /// <summary>
        /// Tags the onStaticAction broadcasts so listeners can tell which toggle fired.
        /// </summary>
        public enum ACTION_TYPE
        {
            DEVICE_XRAY,
            COVERS_XRAY,
            ISOLATE,
            FROZEN_ENVIRONMENT
        }
        
        /// <summary>
        /// Maps each device to its menu and is filled in OnEnable and ActivateDevice. It is static, so it
        /// spans all menus.
        /// </summary>
        private static Dictionary<Device, DeviceUI> deviceUIs = new Dictionary<Device, DeviceUI>();
        /// <summary>
        /// Turns the id into a device through SubSystemsManager, then looks that device up in the
        /// registry. It returns null when the id matches no device or no menu is registered for
        /// that device.
        /// </summary>
        public static DeviceUI GetById(int id)
        {
            var device = SubSystemsManager.Instance.GetDeviceById(id);
            if (device && deviceUIs.ContainsKey(device))
            {
                return deviceUIs[device];
            }
            return null;
        }
    }
}
