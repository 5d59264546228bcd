/*
 * A settings asset that turns the active user's named permissions into boolean ScriptableVariables
 * that other components can watch, with static checks for the same permissions. SetUser stores the
 * user and, when it is not null, recomputes every flag and then the external links flag. The
 * static checks all go through HasPermission, which asks ApplicationConfig.ActiveUser rather than
 * the activeUser variable kept here. BlockGuestPermissions forces several flags off on the loaded
 * settings asset, and RestoreGuestPermissions recomputes them from the active user.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Systems/Permissions Manager")]
public class PermissionsManager : ScriptableSettings<PermissionsManager>
{
    /// <summary>
    /// Written by SetUser; the checks in this class do not read it.
    /// </summary>
    [SerializeField] private ScriptableVariable<AppUser> activeUser = null;

    [SerializeField] private ScriptableVariable<bool> supportPartsCatalog = null;
    [SerializeField] private ScriptableVariable<bool> supportProcedures = null;
    [SerializeField] private ScriptableVariable<bool> supportVirtualRoom = null;
    [SerializeField] private ScriptableVariable<bool> supportSwitchPartsList = null;
    [SerializeField] private ScriptableVariable<bool> supportViewUnpublishedItems = null;
    [SerializeField] private ScriptableVariable<bool> supportBookmarksContextMenuOptions = null;
    [SerializeField] private ScriptableVariable<bool> supportNewObjectTargetSystem = null;
    /// <summary>
    /// Filled from a permission string, like the support flags. The native notification and
    /// external link flags then read it.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> isOnPremWorkspace = null;
    [SerializeField] private ScriptableVariable<bool> supportNativeNotifications = null;
    [SerializeField] private ScriptableVariable<bool> supportExternalLinks = null;
    [SerializeField] private ScriptableVariable<bool> supportDigitalTwinCreation = null;

    /// <summary>
    /// Users' permissions are matched against the string values, not the constant names. Several
    /// values differ from their names: MOVE_AND_DELETE_ITEMS is "move_items" and
    /// CREATE_PROCEDURE_AND_SETTINGS is "create_procedure".
    /// </summary>
    public const string VIEW_THREE_D_SCENES = "view_three_d_scenes";
    public const string EDIT_PROCEDURES = "edit_procedures";
    public const string ANALYTICS_TAB = "analytics_tab";
    public const string EDIT_COLLABORATORS = "edit_collaborators";
    public const string VIEW_COLLABORATORS = "view_collaborators";
    public const string PUBLISH_PROCEDURE = "publish_procedure";
    public const string MOVE_AND_DELETE_ITEMS = "move_items";
    public const string DUPLICATE_PROCEDURE = "duplicate_procedure";
    public const string CREATE_PROCEDURE_AND_SETTINGS = "create_procedure";
    public const string EDIT_CAD_DATA = "edit_cad_data"; // Ability to add or delete Parts Catalog
    public const string GET_CAD_DATA = "get_cad_data"; // Ability to drag and drop parts
    public const string GET_SPARE_PARTS_DATA = "get_spare_parts_data";
    public const string PROJECT_SETTINGS = "project_settings";
    public const string PROJECT_DASHBOARD = "project_dashboard";
    public const string VIEW_UNPUBLISHED = "view_unpublished";
    public const string VIEW_PUBLISHED = "view_published";
    public const string DUPLICATE_PROJECT = "duplicate_project";
    public const string EDIT_ROLES = "edit_roles";
    public const string ACCESS_MEDIA = "access_Media";
    public const string VIEW_TASKS = "view_tasks";
    public const string EDIT_TASKS = "edit_tasks";
    public const string EDIT_PNC = "edit_planning_and_control";
    public const string EDIT_THREE_D_MODES = "edit_three_d_modes";

    public const string VIEW_REMOTE_SUPPORT = "view_remote_support";
    public const string VIEW_REMOTE_SUPPORT_DEVICE_ID = "view_remote_support_device_id";
    public const string CREATE_REMOTE_SUPPORT = "create_remote_support";
    public const string SCHEDULE_REMOTE_SUPPORT = "schedule_remote_support";
    public const string CALL_REMOTE_SUPPORT = "call_remote_support";
    public const string VIEW_REMOTE_SUPPORT_USERS_LIST = "view_remote_support_users_list";

    public const string VIEW_VIRTUAL_ROOM = "view_virtual_room";
    public const string CREATE_VIRTUAL_ROOM = "create_virtual_room";
    public const string SCHEDULE_VIRTUAL_ROOM = "schedule_virtual_room";
    public const string VIEW_RECORDER = "view_recorder";
    /// <summary>
    /// This string, "view_procedure_media", also differs from its name; CanViewFlowsAndMedia checks
    /// it.
    /// </summary>
    public const string VIEW_FLOWS_AND_MEDIA = "view_procedure_media";
    /// <summary>
    /// From here down the strings name features or the kind of workspace rather than actions, yet
    /// they are checked as permissions in the same way.
    /// </summary>
    public const string SUPPORT_PARTS_CATALOG_LIST = "support_parts_catalog";
    public const string SUPPORT_BOOKMARKS_CONTEXT_MENU_OPTIONS = "support_bookmarks_context_menu_options";
    public const string NEW_OBJECT_TARGET_SYSTEM = "new_object_target_system";
    public const string IS_ON_PREM_WORKSPACE = "is_on_prem_workspace";
    public const string IN_APP_DIGITAL_TWIN_CREATION = "in_app_digital_twin_creation";

    public void SetUser(AppUser activeUser)
    {
        this.activeUser.Value = activeUser;
        // With a null user, the flags keep the previous user's values.
        if (activeUser != null)
        {
            UpdateAllRollsPermissions();
            UpdateExternalLinksSupport();
        }
    }

    public void UpdateAllRollsPermissions()
    {
        // Some flags read a different permission from the one they are named after:
        // supportVirtualRoom needs create_virtual_room, and supportSwitchPartsList needs
        // edit_cad_data.
        supportPartsCatalog.Value = CanViewPartsList();
        supportProcedures.Value = CanViewFlowsAndMedia();
        supportVirtualRoom.Value = CanCreateVirtualRoom();
        supportSwitchPartsList.Value = CanEditPartsCatalog();
        supportViewUnpublishedItems.Value = CanSeeUnpublishedItems();
        supportBookmarksContextMenuOptions.Value = CanViewBookmarksContextMenuOptions();
        supportNewObjectTargetSystem.Value = CanCreateObjectTargetSystem();
        // Must be set before the next line, which reads this variable rather than a permission.
        isOnPremWorkspace.Value = IsOnPremWorkspace();
        supportNativeNotifications.Value = CanReceiveNativeNotifications();
        supportDigitalTwinCreation.Value = CanCreateInAppDigitalTwin();
    }

    private void UpdateExternalLinksSupport()
    {
        // Runs after UpdateAllRollsPermissions, so it sees the freshly set on-prem flag. External
        // links are on exactly when the workspace is not on-prem.
        supportExternalLinks.Value = !isOnPremWorkspace.Value;
    }

    protected override string GetDisplayName()
    {
        return "Permissions Manager";
    }

    #region Static Checks
    public static bool CanEditProcedure()
    {
        return HasPermission(EDIT_PROCEDURES);
    }

    public static bool CanEditPartsCatalog()
    {
        return HasPermission(EDIT_CAD_DATA);
    }

    public static bool CanViewRemoteSupport()
    {
        return HasPermission(VIEW_REMOTE_SUPPORT);
    }
    
    public static bool CanCreateRemoteSupportMeeting()
    {
        return HasPermission(CREATE_REMOTE_SUPPORT);
    }

    public static bool CanCallADevice()
    {
        return HasPermission(CALL_REMOTE_SUPPORT);
    }

    public static bool CanCreateVirtualRoom()
    {
        return HasPermission(CREATE_VIRTUAL_ROOM);
    }

    public static bool CanSeeUnpublishedItems()
    {
        return HasPermission(VIEW_UNPUBLISHED);
    }

    public static bool CanViewRecorder()
    {
        return HasPermission(VIEW_RECORDER);
    }

    public static bool CanReceiveCalls()
    {
        // Uses the same permission as CanViewRemoteSupport, so the two always agree.
        return HasPermission(VIEW_REMOTE_SUPPORT);
    }

    public static bool CanMoveOrDeleteItems()
    {
        return HasPermission(MOVE_AND_DELETE_ITEMS);
    }

    public static bool CanViewPartsList()
    {
        return HasPermission(SUPPORT_PARTS_CATALOG_LIST);
    }

    public static bool CanViewFlowsAndMedia()
    {
        return HasPermission(VIEW_FLOWS_AND_MEDIA);
    }

    public static bool CanViewBookmarksContextMenuOptions()
    {
        return HasPermission(SUPPORT_BOOKMARKS_CONTEXT_MENU_OPTIONS);
    }

    public static bool CanViewImmersiveRoom()
    {
        // Checks view_virtual_room, while the supportVirtualRoom flag follows create_virtual_room.
        return HasPermission(VIEW_VIRTUAL_ROOM);
    }
    public static bool CanScheduleRemoteSupportMeeting()
    {
        return HasPermission(SCHEDULE_REMOTE_SUPPORT);
    }

    public static bool CanCreateObjectTargetSystem()
    {
        return HasPermission(NEW_OBJECT_TARGET_SYSTEM);
    }

    public static bool IsOnPremWorkspace()
    {
        return HasPermission(IS_ON_PREM_WORKSPACE);
    }

    /// <summary>
    /// An instance method, unlike the other checks, because it reads this asset's on-prem variable
    /// instead of a permission.
    /// </summary>
    private bool CanReceiveNativeNotifications()
    {
        return !isOnPremWorkspace.Value;
    }

    public static bool CanCreateItems()
    {
        return HasPermission(CREATE_PROCEDURE_AND_SETTINGS);
    }

    public static bool CanCreateInAppDigitalTwin()
    {
        return HasPermission(IN_APP_DIGITAL_TWIN_CREATION);
    }

    private static bool HasPermission(string permissionName)
    {
        return ApplicationConfig.ActiveUser.HavePermission(permissionName);
    }

    public static void BlockGuestPermissions()
    {
        // Acts on the settings asset that ScriptableSettings loads rather than on a given
        // instance, which lets it be called statically.
        PermissionsManager permissions = ScriptableSettings<PermissionsManager>.LoadSettings();
        permissions.supportPartsCatalog.Value = false;
        permissions.supportProcedures.Value = false;
        permissions.supportVirtualRoom.Value = false;
        permissions.supportSwitchPartsList.Value = false;
        permissions.supportViewUnpublishedItems.Value = false;
        // The bookmarks, on-prem, notification, external links and digital twin flags keep their
        // values.
        permissions.supportNewObjectTargetSystem.Value = false;
    }

    public static void RestoreGuestPermissions()
    {
        PermissionsManager permissions = ScriptableSettings<PermissionsManager>.LoadSettings();
        // Recomputes from ApplicationConfig.ActiveUser, overwriting the forced false values. The
        // external links flag is not recomputed here.
        permissions.UpdateAllRollsPermissions();
    }
    #endregion //Checks
}
