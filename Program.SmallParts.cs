using System.Collections.Generic;
using _Scripts.Modules.Object_Target;
using Frontline.Modules.PartcipantsList;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.AssetManagement;
using SELVEVIK.Module.ObjectTargetPlayer;
using SELVEVIK.Modules.Bookmarks;
using SELVEVIK.Modules.ParticipantsList;
using SELVEVIK.Runtime.SearchSettings;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// The objects of parts 001, 008, 010, 016, 025 and 032 in the scenes the start builds: the parts
/// search's settings, the bookmarks panels, the object target player with its AR HUD and placement
/// tutorial (the twin scene); the participants list and the procedures' script engine (the main
/// menu, and the engine in the 3D scene).
/// </summary>
public static partial class Program
{
    /// <summary>A themed button of the owner's that holds its on/off state, in the owner's field.</summary>
    private static FrontlineButton Toggle(Component owner, string field)
    {
        var toggle = Add<FrontlineButton>(owner.gameObject, field);
        toggle.isToggle = true;
        Wire(owner, field, toggle);
        return toggle;
    }

    /// <summary>A themed image of the owner's, in the owner's field typed by the images' base.</summary>
    private static void Image(Component owner, string field) => Wire(owner, field, Add<FrontlineImage>(owner.gameObject, field));

    private static void AddSmallPartsTwinObjects(Canvas canvas)
    {
        // Part 001: the search settings and their panel.
        new GameObject("Search Settings").AddComponent<SearchSettingsController>();
        var searchSettings = Add<SearchSettingsPanelViewer>(canvas.gameObject, "Search Settings Panel");
        Toggle(searchSettings, "isSearchMultipleWords");
        Toggle(searchSettings, "isContextualFilteringEnabled");

        // Part 008: the bookmarks, their panel with its list and search, the info panel.
        new GameObject("Bookmarks").AddComponent<BookmarksController>();
        var bookmarks = Add<BookmarksPanelViewer>(canvas.gameObject, "Bookmarks Panel");
        Toggle(bookmarks, "myBookmarksButton");
        Toggle(bookmarks, "publicBookmarksButton");
        Toggle(bookmarks, "splitScreenButton");
        var list = Add<BookmarksListViewer>(bookmarks.gameObject, "bookmarksListHolder");
        Wire(bookmarks, "bookmarksListHolder", list.gameObject);
        list.Parameters.Content = Child("Content", list.transform).GetComponent<RectTransform>();
        list.Parameters.ItemPrefab = (RectTransform)Prefab<BookmarkItemViewer>("Bookmark Item", item =>
        {
            var favorite = (FrontlineButton)item.GetType().GetField("bookmarkFavoriteButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(item);
            favorite.iconRef = Add<FrontlineIcon>(favorite.gameObject, "Icon");
        }).transform;
        var search = Part<FrontlineInputField>(bookmarks, "bookmarkSearchInputField");
        Texts(search);
        Wire(list, "searchInputField", search);
        Add<BookmarkInfoPanelViewer>(canvas.gameObject, "Bookmark Info Panel");

        // Parts 010 and 016: the object target player (the twin's targets from the server or the
        // device, a tracker per target from the prefab library), its AR HUD and placement tutorial.
        // The data managers come first, so they listen (from their Start) before the player's Start
        // asks for the twin's targets.
        GameObject targets = new GameObject("Object Targets");
        Add<ObjectTargetLocalDataManager>(targets);
        Wire(Add<ObjectTargetNetworkDataManager>(targets), "requestDataByObjectTargetItemEvent",
            new ScriptableEventListener<string>(Asset<ScriptableEvent<string>>("requestObjectTargetItemsByIDEvent")));
        var player = Add<PlayerObjectTargetController>(targets);
        Add<ObjectTargetInteractableObjectIntegrator>(targets);
        GameObject tracker = new GameObject("ObjectTrackingManager");
        var manager = tracker.AddComponent<ObjectTrackingManager>();
        manager.BoundsTransform = Child("Bounds", tracker.transform);
        manager.BoundsOverride = manager.BoundsTransform.AddComponent<BoxCollider>();
        var integrator = tracker.AddComponent<ObjectTrackingManagerLegacyIntegrator>();
        Wire(integrator, "myObjectTrackingManager", manager);
        Wire(integrator, "targetPartsParent", Child("Target Parts", tracker.transform));
        Assets(integrator);
        Player.AsPrefab(tracker);
        var library = Asset<ScriptablePrefabLibraryVariable>("objectTargetsPrefabLibrary");
        library.Value = new Dictionary<string, PrefabLibraryItem> { ["ObjectTrackingManager"] = new PrefabLibraryItem { name = "ObjectTrackingManager", prefab = tracker } };
        Wire(player, "objectTargetsPrefabLibrary", library);
        var hud = Add<ARPlacementViewer>(canvas.gameObject, "AR Placement");
        foreach (string field in new[] { "objectDetectionModeButton", "manualModeButton", "showDebugButton", "autoPlaceToggle" })
        {
            Toggle(hud, field);
        }
        var tutorial = Add<PlacementTutorialPanelViewer>(canvas.gameObject, "Placement Tutorial Panel");
        Toggle(tutorial, "showSubTargetsButton");
        Image(tutorial, "tutorialOutlineThumbnailImage");
        Image(tutorial, "tutorialAffectedPartThumbnailImage");
        Image(tutorial, "darkBackgroundImage");
        Part<FrontlineDropdown>(tutorial, "objectTargetDropdown").itemText = Add<FrontlineText>(tutorial.gameObject, "Target Label");
    }

    private static void AddSmallPartsMainMenuObjects(Canvas canvas)
    {
        // Part 025: the participants of a call or room, a row each.
        var participants = Add<ParticipantsListViewer>(canvas.gameObject, "Participants List");
        participants.Parameters.Content = Child("Content", participants.transform).GetComponent<RectTransform>();
        participants.Parameters.ItemPrefab = (RectTransform)Prefab<ParticipantSlot>("Participant Slot").transform;
        FLCodeObjects();
    }

    /// <summary>Part 032: the procedures' script engine and its ProcedureManager for scripts, beside the procedure flow.</summary>
    private static void FLCodeObjects()
    {
        GameObject code = new GameObject("FL Code Engine");
        code.AddComponent<FLCodeEngineManager>();
        code.AddComponent<FLCodeProcedureExt>();
    }
}
