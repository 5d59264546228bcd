using UnityEngine;

/// <summary>The start's builder of the immersive room scene (build index 3, loaded additively).</summary>
public static partial class Program
{
    /// <summary>
    /// What the immersive room scene holds: its camera (the room's main camera variable names it) and
    /// canvas. A part adds its objects in <see cref="AddImmersiveRoomObjects"/>.
    /// </summary>
    public static void BuildImmersiveRoomScene()
    {
        GameObject camera = new GameObject("Immersive Room Main Camera", typeof(Camera));
        Asset<Frontline.ScriptableData.ScriptableTransformVariable>("Immersive Room Main Camera").Value = camera.transform;
        var canvas = new GameObject("Immersive Room Canvas", typeof(RectTransform)).AddComponent<Canvas>();

        AddImmersiveRoomObjects(canvas);
        Complete(ImmersiveRoomSceneName);
    }

    /// <summary>The objects the parts' jobs add to the immersive room, beside the frame above.</summary>
    private static void AddImmersiveRoomObjects(Canvas canvas)
    {
        // Part 029 M-Q: the room's media library and its panel.
        new GameObject("Media Library").AddComponent<MediaLibraryController>();
        AddMediaLibraryPanel(canvas);
        // Part 037 S-Z: the device switches' sync, the headset's room panel.
        AddPart037SZImmersiveRoomObjects(canvas);
        // Part 029 subfolders: the room's 3D objects (their root, prefab and selection highlight)
        // and the selected object's controls.
        AddPart029SubImmersiveRoomObjects(canvas);
        // Part 029 E-L: the room's toolbar, info panel, pointer, root swap and XR manager holder.
        AddPart029ELImmersiveRoomObjects(canvas);
        AddImmersiveRoomJobsRoomObjects(canvas);
        // Part 029 T-Z: the room's manager (while the room is open: AR support off, the mute handed
        // to the call, the room's environment under the room's root, the selected object).
        var roomManager = new GameObject("Virtual Meeting Room Manager").AddComponent<VirtualMeetingRoomManager>();
        roomManager.SceneRoot = Asset<Frontline.ScriptableData.ScriptableTransformVariable>("Immersive Room Root Transform").Value;
        roomManager.RoomSceneObjectsHolders = new System.Collections.Generic.List<SceneObjectHolder>();
        roomManager.selectedObjectHolders = new System.Collections.Generic.List<SceneObjectHolder>();
        // Its two fields of the scene's cameras name the one list, the twin's when the room opens over it.
        var cameras = Asset<Frontline.ScriptableData.Variables.ScriptableVariable<System.Collections.Generic.List<SELVEVIK.RuntimeManagment.camera>>>("cameras");
        Wire(roomManager, "sceneCamerasListVariable", cameras);
        Wire(roomManager, "sceneCameraListVariable", cameras);
        // Part 029 T-Z, ImmersiveUserAvatarsManager: this user's place sent to the room, an avatar
        // (its head target, name and model importer) per peer's socket id under the room's root.
        var avatars = new GameObject("Immersive User Avatars Manager").AddComponent<ImmersiveUserAvatarsManager>();
        avatars.SceneRoot = roomManager.SceneRoot;
        avatars.AvatarPrefab = Prefab<UserAvatarManager>("User Avatar", avatar =>
        {
            avatar.HeadTarget = Child("Head Target", avatar.transform).transform;
            avatar.UserName = Add<TMPro.TextMeshProUGUI>(avatar.gameObject, "Name");
            avatar.avatarImporter = avatar.gameObject.AddComponent<AvatarImporter>();
        });
    }

    /// <summary>
    /// Part 029 M-Q: the media library's panel, a thumbnail per medium under its category's panel;
    /// the category buttons are toggles of one group.
    /// </summary>
    private static void AddMediaLibraryPanel(Canvas canvas)
    {
        var panel = Add<MediaLibraryPanelViewer>(canvas.gameObject, "Media Library Panel");
        Wire(panel, "thumbnailPrefab", Prefab<MediaThumbnailViewer>("Media Thumbnail").gameObject);
        Assets(panel);
        Blank(panel, 0);
        var categories = panel.gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
        foreach (string category in new[] { "indicatorsButton", "toolsButton", "handGesturesButton", "usedToolsButton", "customItemsButton" })
        {
            var button = panel.transform.Find(category).GetComponent<FrontlineButton>();
            button.isToggle = true;
            button.group = categories;
        }
    }
}
