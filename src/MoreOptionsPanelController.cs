/*
 * Builds an options context menu and carries out its actions by writing scriptable flags, invoking
 * scriptable events or calling the scene manager. The menu opens at the UI element passed by
 * openMoreOptionsPanelEvent. Each item's label and visibility are functions that read the current
 * flags when called. Opening the digital twin editor resets the scene, forces viewUnpublishedData
 * on, creates the editor from a prefab if none is recorded and restores undo commands. When
 * isDigitalTwinEditorOpen later turns false, viewUnpublishedData is switched back off only if this
 * class turned it on. Only the first instance stays alive.
 */
using System;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.ContextMenu;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;

public class MoreOptionsPanelController : MonoBehaviour
{
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker openAnimationBuilderEvent;
    [SerializeField] private ScriptableEventListener<RectTransform> openMoreOptionsPanelEvent;
    [SerializeField] private ScriptableEventListener<bool> toggleRecorderEvent;
    [SerializeField] private ScriptableEventInvoker onSaveRoomDefaultStateClickedEvent;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Transform> digitalTwinEditorTransform;
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isVROpen;
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] private ScriptableVariable<bool> isHelpPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isRecordingPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpen;
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    [SerializeField] private ScriptableVariable<bool> isAROpen;
    [SerializeField] private ScriptableVariable<bool> viewUnpublishedData;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
    [SerializeField] private ScriptableVariable<ImmersiveRoomProperties> currentImmersiveRoomProperties;
    [SerializeField] private ScriptableVariable<AppUser> activeUser;
    [SerializeField] private ScriptableVariable<bool> supportVR;
    [SerializeField] private ScriptableVariable<bool> isImmersiveRoomInfoPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isBookmarksPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isDeveloperMode;
    [SerializeField] private ScriptableEventInvoker restartProcedureEvent;

    [SerializeField]
    private ScriptableVariable<bool> isDigitalTwinPreviewModeActive;

    [SerializeField] private DigitalTwinEditorUndoRedoService digitalTwinEditorUndoRedoService;

    /// <summary>
    /// Built once in Awake and passed unchanged to every menu opening.
    /// </summary>
    private ContextMenuItemData[] contextMenuItems;

    private static MoreOptionsPanelController instance;
    /// <summary>
    /// True while viewUnpublishedData is on only because OpenDigitalTwinEditor forced it; tells
    /// OnDigitalTwinEditorStatesChanged whether to undo that.
    /// </summary>
    private bool didInvertUnpublishedData;

    private void Awake()
    {
        // A second instance destroys its whole GameObject and returns before subscribing. Its
        // OnDestroy then leaves instance pointing at the first, and with its flag false it doesn't
        // touch viewUnpublishedData.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        
        InitContextMenuItems();

        didInvertUnpublishedData = false;
        
        openMoreOptionsPanelEvent += OpenMoreOptionsPanel;
        toggleRecorderEvent += ToggleRecorder;

        // Editor open/close changes go to OnDigitalTwinEditorStatesChanged, which acts only on
        // closing.
        isDigitalTwinEditorOpen.Connect(this, OnDigitalTwinEditorStatesChanged);
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;

        // Treats teardown as the editor closing, so a forced viewUnpublishedData is switched back
        // off.
        OnDigitalTwinEditorStatesChanged(false);
        
        openMoreOptionsPanelEvent -= OpenMoreOptionsPanel;

        toggleRecorderEvent -= ToggleRecorder;
    }

    private void OpenMoreOptionsPanel(RectTransform clickedUiElement)
    {
        // Anchors the menu to the clicked element and shows the item array built in Awake.
        FrontlineContextMenuManager.OpenContextMenu(null, false, clickedUiElement, false, contextMenuItems);
    }

    private void OpenSettingsPanel()
    {
        isSettingsPanelOpen.Value = true;
    }
    
    private void OpenBookmarksPanel()
    {
        isBookmarksPanelOpen.Value = true;
    }

    private void InitContextMenuItems()
    {
        // Text and IsVisible are functions, so they are evaluated each time they are called and
        // follow the current flags; Callback runs the action. For example, 'Reset Scene' is hidden
        // whenever a procedure, the twin editor, parts-catalog editing or an immersive room is
        // open. 'Edit digital twin' needs edit permission and a desktop build, with no procedure,
        // room or editor open.
        contextMenuItems = new []
        {
            new ContextMenuItemData
            {
                Text = () => "Help",
                Icon = AppIcons.Type.Help,
                Callback = () => isHelpPanelOpen.Value = true
            },
            new ContextMenuItemData
            {
                Text = () => "Settings",
                Icon = AppIcons.Type.Settings,
                Callback = OpenSettingsPanel,
            },
            new ContextMenuItemData
            {
                Text = () => "Reset Scene",
                Icon = AppIcons.Type.Refresh,
                Callback = ResetScene,
                IsVisible = () => !isProcedureOpen.Value && !isDigitalTwinEditorOpen.Value && !isEditingPartsCatalog.Value && !isImmersiveRoomOpen.Value,
            },
            new ContextMenuItemData
            {
                Text = () => "Room info",
                Icon = AppIcons.Type.Info,
                Callback = () => isImmersiveRoomInfoPanelOpen.Value = !isImmersiveRoomInfoPanelOpen.Value,
                IsVisible = () => isImmersiveRoomOpen.Value,
            },
            new ContextMenuItemData
            {
                Text = () => isVROpen.Value ? "Deactivate VR" : "Activate VR",
                Icon = AppIcons.Type.Xr,
                Callback = () => isVROpen.Value = !isVROpen.Value,
                IsVisible = () => supportVR.Value && !ApplicationConfig.IsMobile() && !isImmersiveRoomOpen.Value &&
                                  !isDigitalTwinEditorOpen.Value,
            },
            new ContextMenuItemData
            {
                Text = () => "Recorder",
                Icon = AppIcons.Type.Camera,
                Callback = () => ToggleRecorder(!isRecordingPanelOpen.Value),
                IsVisible = () => !ApplicationConfig.IsMobile(),
            },
            new ContextMenuItemData()
            {
                Text = () => "Open Animation Builder (dev)",
                Icon = AppIcons.Type.Link,
                Callback = openAnimationBuilderEvent.Invoke,
                IsVisible = () => isDeveloperMode.Value
            },
            new ContextMenuItemData()
            {
                Text = () => "Edit digital twin",
                Icon = AppIcons.Type.Explode,
                Callback = OpenDigitalTwinEditor,
                IsVisible = () => !isDigitalTwinEditorOpen.Value && PermissionsManager.CanEditPartsCatalog() && !isProcedureOpen.Value && !isImmersiveRoomOpen.Value && ApplicationConfig.IsDesktop(),
            },
            new ContextMenuItemData()
            {
                Text = () => isCameraLocked.Value ? "Unlock View" : "Lock View",
                Icon = isCameraLocked.Value ? AppIcons.Type.LockClosed: AppIcons.Type.Unlock,
                Callback = () => isCameraLocked.Notify(),
                IsVisible = () => isProcedureOpen.Value && ApplicationConfig.IsMobile() && !isAROpen.Value
            },
            new ContextMenuItemData()
            {
                Text = () => "Restart Procedure",
                Icon = AppIcons.Type.Refresh,
                Callback = RestartProcedure,
                IsVisible = () => isProcedureOpen.Value && ApplicationConfig.IsMobile()
            },
            new ContextMenuItemData()
            {
                Text = () => "Open procedure flow editor",
                Icon = AppIcons.Type.Link,
                Callback = OpenFlowEditorExternally,
                IsVisible = () => PermissionsManager.CanEditProcedure() && isProcedureOpen.Value
            }
        };
    }
    
    /// <summary>
    /// Opens the procedure flow editor in the system browser. It requires an active procedure and
    /// workspace; the menu shows this item only while a procedure is open.
    /// </summary>
    private void OpenFlowEditorExternally()
    {
        var procedureIdentifier = activeProcedure.Value.ProcedureIdentifier;
        var projectRef = activeProcedure.Value.ProjectRef;

        // Non-production builds insert a "dev." label into the host; production builds insert
        // nothing.
        var env = !ApplicationConfig.isProdBuild ? "dev." : "";
        // The workspace name appears twice, as the leading host label and as the first path
        // segment. It is followed by the project ref and the procedure identifier, each ending
        // with a slash.
        var url = "https://" + activeWorkspace.Value.Name + "." + env + "flow-editor.example/edit/" + activeWorkspace.Value.Name + "/" + projectRef + "/" + procedureIdentifier + "/";
        
        Application.OpenURL(url);
    }

    /// <summary>
    /// Compares the room owner's id with the active user's. A missing owner makes the left side
    /// null, which matches only if the user's id is also null. Both data and activeUser.Value must
    /// be non-null.
    /// </summary>
    public static bool ValidateOwnership(ImmersiveRoomProperties data, ScriptableVariable<AppUser> activeUser)
        => data.Owner?.id == activeUser.Value.id;

    private void RestartProcedure()
        => restartProcedureEvent.Invoke();
    
    private void SetRoomDefaultState()
         => onSaveRoomDefaultStateClickedEvent.Invoke();
    
    private void ResetScene()
        => SceneRefs.instance.runtimeSceneManager.ResetScene();
    
    /// <summary>
    /// Overload used by OpenDigitalTwinEditor to pass reset options.
    /// </summary>
    private void ResetScene(ResetSceneConfig config)
        => SceneRefs.instance.runtimeSceneManager.ResetScene(config);

    /// <summary>
    /// Shared by the menu item and toggleRecorderEvent; the menu passes the inverse of the current
    /// flag, so from there it toggles.
    /// </summary>
    private void ToggleRecorder(bool value)
    {
        isRecordingPanelOpen.Value = value;
    }

    private void OpenDigitalTwinEditor()
    {
        // The scene is reset with ForceCadList set before any editor state changes.
        ResetScene(new ResetSceneConfig { ForceCadList = true });

        // The |= keeps an earlier record of forcing: opening with viewUnpublishedData false sets
        // the flag true; reopening while it is already true ORs in false, and the flag stays true.
        didInvertUnpublishedData |= !viewUnpublishedData.Value;
        viewUnpublishedData.Value = true;

        // The editor prefab is instantiated only when no editor transform has been recorded yet.
        if (digitalTwinEditorTransform.Value == null)
        {
            Instantiate(SceneRefs.instance.PartsCatalogEditorPrefab, SceneRefs.instance.mainCanvas.transform);
            // Reads the variable straight after Instantiate, so the prefab must set
            // digitalTwinEditorTransform while being instantiated, for example from an Awake that
            // records its transform. A sibling index one lower, e.g. 7 to 6, makes it draw one
            // step earlier.
            digitalTwinEditorTransform.Value.SetSiblingIndex(digitalTwinEditorTransform.Value.GetSiblingIndex() - 1); // Set this editor under the context menu
        }

        // Guarded so an already open editor doesn't get its flag rewritten.
        if (isDigitalTwinEditorOpen.Value == false)
            isDigitalTwinEditorOpen.Value = true;
        
        this.isDigitalTwinPreviewModeActive.Value = false;
        
        // Called last, once the scene reset, the editor instance and the flags are in place.
        digitalTwinEditorUndoRedoService.RestoreCommands();
    }
    
    /// <summary>
    /// Runs on isDigitalTwinEditorOpen changes and from OnDestroy. Opening is ignored. On closing,
    /// viewUnpublishedData is switched off and the flag cleared only if OpenDigitalTwinEditor had
    /// forced it on, so a user who already had it on keeps it.
    /// </summary>
    private void OnDigitalTwinEditorStatesChanged(bool state)
    {
        if (state == true || didInvertUnpublishedData == false)
            return;
        
        viewUnpublishedData.Value = false;
        didInvertUnpublishedData = false;
    }
}
