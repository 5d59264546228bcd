using System.Collections.Generic;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Module.DigitalTwinEditor;
using SELVEVIK.Modules.MaterialEditor;
using Teldazo.Modules.WELSANIA;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The objects the twin authoring jobs of part 037 (Frontline/) run on, in the scenes the start
/// builds: each scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the knowledge base's create button and the creation controller, with the
    /// twin editor it opens on the twin scene's canvas (the toolbar, the publish form, the import
    /// progress popup, the saving controller and the model import, the upload page the new twin's
    /// models are picked on, and the saving flow the toolbar's Save starts; the twin scene holds
    /// the model editing).
    /// </summary>
    private static void AddPart037TwinAuthoringMainMenuObjects(Canvas canvas)
    {
        Add<DigitalTwinCreationViewer>(GameObject.Find("Knowledge Base Page") ?? canvas.gameObject, "Create Digital Twin");
        var creation = Add<DigitalTwinCreationController>(new GameObject("Digital Twin Creation"));
        Wire(creation, "digitalTwinEditorPrefab", Prefab<DigitalTwinEditorActionsPanelViewer>("Digital Twin Editor", editor =>
        {
            var uploadPage = Add<DigitalTwinItemUploadPageViewer>(editor.gameObject, "Upload Page");
            Wire(uploadPage, "digitalTwinUploadItemViewerPrefab", Prefab<DigitalTwinUploadItemViewer>("Upload Item"));
            // The page's line on the supported files, whose link the page makes its guidelines' link.
            var supportedFiles = Add<TeldazoText>(uploadPage.gameObject, "Supported Files");
            supportedFiles.text = "See the <link> for the supported files.";
            Wire(uploadPage, "supportedFilesText", supportedFiles);
            var savingFlow = Add<DigitalTwinSavingFlowController>(editor.gameObject, "Digital Twin Saving Flow");
            Wire(savingFlow, "digitalTwinSaveChangesPressedEvent", new ScriptableEventListener(Asset<ScriptableEvent>("digitalTwinSaveChangesPress")));
            foreach (MonoBehaviour part in new MonoBehaviour[]
            {
                Add<DigitalTwinItemPublishFormViewer>(editor.gameObject, "Publish Form"),
                Add<ModelImportProcessViewer>(editor.gameObject, "Model Import Progress"),
                Add<DigitalTwinSavingController>(editor.gameObject, "Digital Twin Saving"),
                Add<ModelImportController>(editor.gameObject, "Model Import"),
                uploadPage,
                savingFlow
            })
            {
                Assets(part);
                Blank(part, 0);
            }
            // The save's steps, one after the other: the twin's file, then its materials.
            Wire(Asset<QueuedInvokerService>("digitalTwinSaveQueueService"), "InvokersList", new List<ScriptableEventInvoker>
            {
                new ScriptableEventInvoker(Asset<ScriptableEvent>("digitalTwinSaveChangesEvent")),
                new ScriptableEventInvoker(Asset<ScriptableEvent>("materialEditorSaveChangesEvent"))
            });
        }).gameObject);
    }

    /// <summary>
    /// The twin scene's: the twin editor's menu (its settings, materials, metadata, hotspots and
    /// object target categories, one toggle each), with part 002's material editor panel as its
    /// materials category (the picked parts' materials, and my materials with its add button), and
    /// the material editor's selection, parts, categories and add-and-remove controllers, joined to
    /// the twin's material loader and controller on one asset per value where their fields name
    /// the value differently.
    /// </summary>
    private static void AddPart037TwinAuthoringTwinObjects(Canvas canvas)
    {
        GameObject menuObject = Child("Digital Twin Editor Menu", canvas.transform);
        var menu = menuObject.AddComponent<DigitalTwinEditorMenuViewer>();
        var menuGroup = menuObject.AddComponent<ToggleGroup>();
        foreach (string button in new[] { "digitalTwinSettingsButton", "materialsButton", "metadataButton", "hotspotsButton", "objectTargetButton" })
        {
            FrontlineButton toggle = NewButton(button, menuObject.transform, true);
            toggle.group = menuGroup;
            Wire(menu, button, toggle);
        }
        Wire(menu, "settingsCategory", Add<DigitalTwinEditorCategory>(menuObject, "Settings"));
        Wire(menu, "metadataCategory", Add<DigitalTwinEditorCategory>(menuObject, "Metadata"));
        Wire(menu, "hotspotsCategory", Add<HotSpotsCategoryViewer>(menuObject, "Hotspots"));
        Wire(menu, "objectTargetCategory", Add<DigitalTwinEditorCategory>(menuObject, "Object Targets"));
        var materials = Add<SELVEVIK.MaterialEditorPanelViewer>(menuObject, "Materials");
        Wire(menu, "materialsCategory", materials);
        GameObject materialsContent = Child("Materials Content", materials.transform);
        Wire(materials, "categoryPanel", materialsContent);
        Wire(materials, "searchMaterialsInputField", NewInput("Search Materials", materials.transform));
        Part<FrontlineButton>(materials, "filterUsedMaterialsButton").isToggle = true;
        Part<FrontlineButton>(materials, "materialsLibraryButton").isToggle = true;

        // A material's thumbnail: its use and reset buttons shown on hover, its name.
        SELVEVIK.MaterialItemThumbnailViewer thumbnail = Prefab<SELVEVIK.MaterialItemThumbnailViewer>("Material Thumbnail", item =>
        {
            Wire(item, "nameInputField", NewInput("Name", item.transform));
            Get<FrontlineButton>(item, "optionsButton").isToggle = true;
            Wire(item, "applyMaterialEvent", new ScriptableEventInvoker<LocalUIMaterialData>(Asset<ScriptableEvent<LocalUIMaterialData>>("onUIApplyMaterialEvent")));
            Wire(item, "selectMaterialEvent", new ScriptableEventInvoker<LocalUIMaterialData, bool>(Asset<ScriptableEvent<LocalUIMaterialData, bool>>("onSelectionMaterialSelectedEvent")));
            Wire(item, "selectionMaterialResetOverrideEvent", new ScriptableEventInvoker<LocalUIMaterialData>(Asset<ScriptableEvent<LocalUIMaterialData>>("onSelectionMaterialResetOverrideEvent")));
        });
        var selection = Add<MaterialSelectionPanelViewer>(materialsContent, "Selection");
        Wire(selection, "materialItemPrefab", thumbnail);
        GameObject selectionContent = Child("Selection Content", selection.transform);
        Wire(selection, "selectionPanelContentHolder", selectionContent);
        Wire(selection, "selectionToggleGroup", selectionContent.AddComponent<ToggleGroup>());
        var myMaterials = Add<MaterialEditableCategoryViewer>(materialsContent, "My Materials");
        Wire(myMaterials, "materialItemThumbnailViewer", thumbnail);
        var categoryContent = new GameObject("Category Content", typeof(RectTransform));
        Player.AsPrefab(categoryContent);
        Wire(myMaterials, "categoryContentPrefab", categoryContent);
        Wire(myMaterials, "addNewMaterialButton", NewButton("Add New Material", myMaterials.transform));
        Wire(myMaterials, "editableCategoryData", Asset<ScriptableVariable<LocalUICategoryData>>("localMaterialsCategory"));

        // The controllers (their categories made before the twin's material loader fills them);
        // the twin's own materials, the parts' first materials and the parts a material gains or
        // loses are one asset each.
        GameObject editor = new GameObject("Material Editor Controllers");
        var localMaterials = Asset<ScriptableVariable<Dictionary<string, LocalMaterialData>>>("localMaterialDataDictionary");
        var partsAdded = Asset<ScriptableEvent<LocalMaterialData, HashSet<(int, string)>>>("addMultiplePartsToMaterialEventInvoker");
        var partsRemoved = Asset<ScriptableEvent<LocalMaterialData, HashSet<(int, string)>>>("removeMultiplePartsFromMaterialEventInvoker");
        var selectionController = editor.AddComponent<MaterialEditorSelectionController>();
        Wire(selectionController, "originalCADMaterialDictionary", Asset<ScriptableVariable<Dictionary<string, List<Material>>>>("originalMaterialsDictionary"));
        Wire(selectionController, "onMultiplePartsAddedToMaterialEvent", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(partsAdded));
        Wire(selectionController, "onMultiplePartsRemovedFromMaterialEvent", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(partsRemoved));
        var parts = editor.AddComponent<MaterialEditorDataMaterialPartsController>();
        Wire(parts, "materialDataDictionary", localMaterials);
        Wire(parts, "onAddMultiplePartsToMaterialEvent", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(partsAdded));
        Wire(parts, "onRemoveMultiplePartsFromMaterialEvent", new ScriptableEventListener<LocalMaterialData, HashSet<(int, string)>>(partsRemoved));
        Wire(editor.AddComponent<MaterialEditorCategoriesController>(), "guidToMaterialDataDictionary", localMaterials);
        var addAndRemove = editor.AddComponent<MaterialEditorDataAddAndRemoveController>();
        Wire(addAndRemove, "materialDataDictionary", localMaterials);
        Wire(addAndRemove, "addPartToMaterialEventInvoker", new ScriptableEventInvoker<LocalMaterialData, HashSet<(int, string)>>(partsAdded));
        Wire(addAndRemove, "removePartsFromMaterialEventInvoker", new ScriptableEventInvoker<LocalMaterialData, HashSet<(int, string)>>(partsRemoved));
    }
}
