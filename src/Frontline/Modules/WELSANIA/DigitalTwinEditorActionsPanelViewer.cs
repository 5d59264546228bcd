/*
 * Toolbar of the digital twin editor: each wired button either writes a shared ScriptableVariable
 * flag or invokes a ScriptableEvent, for whatever listens to them. Awake subscribes the button
 * handlers and connects two flags to this panel, then applies their current values.
 * isDigitalTwinEditorOpen decides whether the whole toolbar is shown, and
 * supportDigitalTwinCreation decides whether the add-item button is. The preview handler is the
 * only one that changes several flags at once: it leaves the editor, opens the twin view with the
 * main menu and requests a partial scene reset.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public class DigitalTwinEditorActionsPanelViewer : MonoBehaviour
    {
        [Header("UI Elements")]
        [SerializeField] private GameObject contentHolder;
        [SerializeField] private FrontlineButton addItemButton;
        [SerializeField] private FrontlineButton settingsButton;
        [SerializeField] private FrontlineButton moreOptionsButton;
        [SerializeField] private FrontlineButton shareButton;
        [SerializeField] private FrontlineButton previewButton;
        [SerializeField] private FrontlineButton saveButton;
        [SerializeField] private FrontlineButton publishButton;
        [SerializeField] private FrontlineButton showGridButton;
        
        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventInvoker digitalTwinSaveChangesPress;
        [SerializeField] private ScriptableEventInvoker selectModelToImportEvent;
        [SerializeField] private ScriptableEventInvoker<RectTransform> openMoreOptionsPanelEvent;
        [SerializeField] private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent;
        
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
        [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinPreviewModeActive;
        [SerializeField] private ScriptableVariable<bool> isPublishFormVisible;
        [SerializeField] private ScriptableVariable<bool> isMainMenuVisible;
        [SerializeField] private ScriptableVariable<bool> wasDigitalTwinModified;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinGridEnabled;
        [SerializeField] private ScriptableVariable<bool> supportDigitalTwinCreation;
        
        [Header("Services")]
        [SerializeField] private DigitalTwinEditorUndoRedoService digitalTwinEditorUndoRedoService;

        /// <summary>
        /// Handlers and connections are set up before the current values are applied. The two
        /// direct calls do what the connections do on later changes, so the toolbar matches the
        /// flags at load even if those flags never change afterwards.
        /// </summary>
        private void Awake()
        {
            InitButtons();
            InitEvents();
            
            ToggleVisibility(isDigitalTwinEditorOpen.Value);
            SetAddItemButtonVisibility(supportDigitalTwinCreation.Value);
        }
        
        private void InitEvents()
        {
            isDigitalTwinEditorOpen.Connect(this,ToggleVisibility);
            supportDigitalTwinCreation.Connect(this,SetAddItemButtonVisibility);
        }

        private void InitButtons()
        {
            addItemButton.clicked += OnAddItemButtonClicked;
            settingsButton.clicked += OnSettingsButtonClicked;
            moreOptionsButton.clicked += OnMoreOptionsButtonClicked;
            previewButton.clicked += OnPreviewButtonClicked;
            saveButton.clicked += OnSaveButtonClicked;
            publishButton.clicked += OnPublishButtonClicked;
            showGridButton.clicked += OnGridButtonClicked;
        }

        private void ToggleVisibility(bool state)
        {
            contentHolder.SetActive(state);
        }

        private void OnAddItemButtonClicked()
        {
            selectModelToImportEvent.Invoke();
        }
        
        private void OnSettingsButtonClicked()
        {
            isSettingsPanelOpen.Value = true;
        }

        /// <summary>
        /// The receiver of the event gets the button's own RectTransform, for example to place the
        /// options panel next to it.
        /// </summary>
        private void OnMoreOptionsButtonClicked()
        {
            openMoreOptionsPanelEvent.Invoke(moreOptionsButton.GetComponent<RectTransform>());
        }

        private void SetAddItemButtonVisibility(bool state)
        {
            addItemButton.gameObject.SetActive(state);
        }
        
        /// <summary>
        /// Flips the shared grid flag instead of keeping local state, so the button stays in step
        /// with any other writer of isDigitalTwinGridEnabled.
        /// </summary>
        private void OnGridButtonClicked()
        {
            isDigitalTwinGridEnabled.Value = !isDigitalTwinGridEnabled.Value;
        }

        /// <summary>
        /// StoreCommands runs before the reset is requested, and that reset sets ResetUndoRedo, so
        /// the service stores its commands before undo/redo is asked to be reset. The config leaves
        /// the camera alone, keeps InvokeOnReset off and resets AR.
        /// </summary>
        private void OnPreviewButtonClicked()
        {
            digitalTwinEditorUndoRedoService.StoreCommands();
            isDigitalTwinPreviewModeActive.Value = true;
            isDigitalTwinEditorOpen.Value = false;
            isDigitalTwinOpen.Value = true;
            isMainMenuVisible.Value = true;
            requestResetSceneEvent.Invoke(new ResetSceneConfig
            {
                InvokeOnReset = false,
                ResetCamera = false,
                ResetAR = true,
                ResetUndoRedo = true
            });
        }

        private void OnSaveButtonClicked()
        {
            digitalTwinSaveChangesPress.Invoke();
        }

        private void OnPublishButtonClicked()
        {
            isPublishFormVisible.Value = true;
        }
    }
}
