using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using UnityEngine;

/// <summary>
/// The objects the twin viewer's jobs run on in the twin scene: the scene's part that takes the
/// loaded twin's model and device, the hotspots over its locations, the parts list's x-ray material
/// and tools, the bookmarks' forms, the more options menu and the part options.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The twin viewer's objects, after the rest of the twin scene: the menu's display flags, the
    /// parts tools, the bookmarks' forms, the more options, the hotspots, and the twin's own part
    /// of the scene, which starts once the twin is in.
    /// </summary>
    private static void AddTwinViewerJobsObjects(Canvas canvas)
    {
        SceneRefs refs = Object.FindObjectOfType<SceneRefs>(true);
        canvas.GetComponentInChildren<ShowInPartsListManager>(true).XrayMat = new Material(Shader.Find("Standard")) { name = "X-Ray" };
        // The main menu shows the parts catalog's toggle as the permissions support the catalog,
        // and the hotspots' as the active device supports hotspots.
        var menu = canvas.GetComponentInChildren<DigitalTwinMainMenuViewer>(true);
        Wire(menu, "displayPartsList", Asset<ScriptableVariable<bool>>("supportPartsCatalog"));
        Wire(menu, "displayHotSpots", Asset<ScriptableVariable<bool>>("supportHotSpots"));
        // The menu's places in the viewer and in the editor, which it moves to as the twin editor
        // closes and opens: each shares its transform as the variable of its name.
        foreach (string place in new[] { "digitalTwinMainMenuPositionInViewer", "digitalTwinMainMenuPositionInEditor" })
        {
            Wire(Child(place, canvas.transform).AddComponent<ShareMyTransform>(), "sharedTransform", Asset<ScriptableVariable<Transform>>(place));
        }
        PartsTools(canvas, refs);
        BookmarkForms(canvas);
        MoreOptions(canvas, refs);
        GameObject hotspots = Hotspots(canvas, refs);
        var slicer = Object.FindObjectOfType<CrossSectionHelper>(true);
        // The slicer takes the scene's main model as it starts (no blank art in its place).
        StartWithTheTwin(refs, Object.FindObjectOfType<SELVEVIK.UIData>(true).gameObject, () => slicer.targetModel = null,
            canvas.GetComponentInChildren<SubSystemsManager>(true).gameObject,
            Object.FindObjectOfType<SELVEVIK.RuntimeManagment.SubsystemsList>(true).gameObject,
            Object.FindObjectOfType<SELVEVIK.UIDataUIManager>(true).gameObject,
            slicer.gameObject,
            hotspots,
            TwinDeviceMenu(canvas),
            // After the slicer: the menu hears the slicer's variable after the slicer does.
            menu.gameObject);
    }

    /// <summary>
    /// The scene's part that sets itself up from the scene's model and device when it starts (the
    /// subsystems and their list with the main device, the UI data manager, the slicer over the
    /// main model, the hotspots over the device's locations, and the twin's main menu, which mirrors
    /// the slicer's state) waits, inactive, for the twin's loading to finish
    /// (doneLoadingDigitalTwinSceneEvent): a loaded twin's own UI data is then the scene's, and a
    /// new twin (the creation raises the event once the scene is up) gets the frame's.
    /// </summary>
    private static void StartWithTheTwin(SceneRefs refs, GameObject frame, System.Action beforeStart, params GameObject[] twinParts)
    {
        frame.SetActive(false);
        foreach (GameObject part in twinParts)
        {
            part.SetActive(false);
        }
        bool started = false;
        new ScriptableEventListener(Asset<ScriptableEvent>("doneLoadingDigitalTwinSceneEvent")).Connect(refs, () =>
        {
            if (started)
            {
                return;
            }
            started = true;
            frame.SetActive(!SELVEVIK.UIData.HasInstance);
            beforeStart();
            foreach (GameObject part in twinParts)
            {
                part.SetActive(true);
            }
        });
    }

    /// <summary>
    /// The parts list's tools: "Select similar parts" offered for the parts the selection holds
    /// (the menu's selectedInteractableGameObjects is the selection's selectedPartsGameObject), and
    /// the panel "Select by volume" opens, its sliders' range (0 to 300) handed to the volume search.
    /// </summary>
    private static void PartsTools(Canvas canvas, SceneRefs refs)
    {
        Wire(refs.partsListAndSubsystems, "selectedInteractableGameObjects", Asset<ScriptableVariable<Dictionary<string, GameObject>>>("selectedPartsGameObject"));
        var volume = Add<SELVEVIK.Runtime.SelectionTools.FindPartsByVolumePanelViewer>(canvas.gameObject, "Find Parts By Volume Panel");
        Part<UnityEngine.UI.Slider>(volume, "minVolumeSlider").maxValue = 300;
        Part<UnityEngine.UI.Slider>(volume, "maxVolumeSlider").maxValue = 300;
    }

    /// <summary>
    /// The bookmarks' forms: the one dialog that creates (the panel's "New bookmark" raises
    /// openBookmarkPanelEvent, its Done raises createNewBookmarkEvent, the events the bookmarks
    /// controller hears), renames, updates and deletes a bookmark, with its name field; and the
    /// bookmark's options menu, which opens that dialog for the bookmark.
    /// </summary>
    private static void BookmarkForms(Canvas canvas)
    {
        var form = Add<SELVEVIK.Modules.Bookmarks.EditBookmarkPanelViewer>(canvas.gameObject, "Edit Bookmark Panel");
        Wire(form, "openCreateBookmarkPanelEvent", new ScriptableEventListener(Asset<ScriptableEvent>("openBookmarkPanelEvent")));
        Wire(form, "createBookmarkEvent", new ScriptableEventInvoker<string>(Asset<ScriptableEvent<string>>("createNewBookmarkEvent")));
        Wire(form, "approveButton", NewButton("Approve", form.transform));
        Wire(form, "closeButton", NewButton("Close", form.transform));
        Wire(form, "nameInputField", NewInput("Name", form.transform));
        new GameObject("Bookmark Item Options").AddComponent<SELVEVIK.Modules.Bookmarks.BookmarkItemOptionsController>();
    }

    /// <summary>
    /// The twin's more options (the main buttons' "more options" menu: help, settings, reset,
    /// "Edit digital twin", which opens the parts catalog editor; the editor's prefab shares its
    /// transform as digitalTwinEditorTransform, where the menu puts it under the context menu),
    /// and the part options panel a part's line in the animation builder opens.
    /// </summary>
    private static void MoreOptions(Canvas canvas, SceneRefs refs)
    {
        Add<MoreOptionsPanelController>(new GameObject("More Options Panel"));
        Wire(refs.PartsCatalogEditorPrefab.AddComponent<ShareMyTransform>(), "sharedTransform", Asset<ScriptableVariable<Transform>>("digitalTwinEditorTransform"));
        Toggles(Add<PartOptionsPanelViewer>(canvas.gameObject, "Part Options Panel"), "isActivatorButton", "isShowBreadCrumbButton");
        // The animation builder (where a part's line opens those options) takes input while the
        // twin's main UI, over which it stands, is turned off for it (SetMainUI).
        refs.customInteractionEditor.gameObject.AddComponent<CanvasGroup>().ignoreParentGroups = true;
    }

    /// <summary>
    /// The hotspots of the active device's locations: a row per location in the hotspots panel and
    /// a numbered pointer per location over the twin's canvas, shown by the main menu's hotspots
    /// toggle.
    /// </summary>
    private static GameObject Hotspots(Canvas canvas, SceneRefs refs)
    {
        var hotspots = new GameObject("Hotspots").AddComponent<SELVEVIK.UI.LocationsManager>();
        hotspots.CreateListOnStart = true;
        hotspots.Locations = new List<GameObject>();
        hotspots.AllPointerToObject = new List<PointerToObject>();
        hotspots.LocationParent = Child("Hotspots List", refs.hotSpotsPanel.transform).transform;
        hotspots.LocationPrefab = Prefab<FrontlineButton>("Hotspot Row", row => row.textRef = Add<FrontlineText>(row.gameObject, "Label")).gameObject;
        hotspots.Prefab = Prefab<PointerToObject>("Hotspot", pointer => pointer.OnClick = new UnityEventInt());
        Asset<ScriptableVariable<Transform>>("hotspotsCanvas").Value = canvas.transform;
        return hotspots.gameObject;
    }
}
