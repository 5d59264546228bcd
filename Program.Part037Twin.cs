using System.Collections.Generic;
using System.Linq;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.Module.DigitalTwinEditor;
using SELVEVIK.Modules.MaterialEditor;
using SELVEVIK.Modules.ObjectTargetEditor.Scripts.Controllers;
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
    /// progress popup, the saving controller and the model import, the object targets' controllers,
    /// the upload page the new twin's models are picked on, and the saving flow the toolbar's Save
    /// starts; the twin scene holds the model editing).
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
                // The object targets category's: the twin's targets, the chosen one, its edits.
                Add<ObjectTargetItemController>(editor.gameObject, "Object Target Items"),
                Add<EditorObjectTargetItemSelectedController>(editor.gameObject, "Object Target Selection"),
                Add<EditorObjectTargetItemDataModificationController>(editor.gameObject, "Object Target Edits"),
                uploadPage,
                savingFlow
            })
            {
                Assets(part);
                Blank(part, 0);
            }
            // The save's steps, one after the other: the twin's file, its settings, its materials,
            // then its object targets.
            Wire(Asset<QueuedInvokerService>("digitalTwinSaveQueueService"), "InvokersList", new List<ScriptableEventInvoker>
            {
                new ScriptableEventInvoker(Asset<ScriptableEvent>("digitalTwinSaveChangesEvent")),
                new ScriptableEventInvoker(Asset<ScriptableEvent>("digitalTwinEditorSaveComponentEvent")),
                new ScriptableEventInvoker(Asset<ScriptableEvent>("materialEditorSaveChangesEvent")),
                new ScriptableEventInvoker(Asset<ScriptableEvent>("onObjectTargetEditorSaveChangesEvent"))
            });
        }).gameObject);
    }

    /// <summary>
    /// The twin scene's: the twin editor's menu (its settings, materials, metadata, hotspots and
    /// object target categories, one toggle each; awake while the editor is open), with part 002's material editor panel as its
    /// materials category (the picked parts' materials, my materials with its add button, and the
    /// edited material's properties), and the material editor's selection, parts, categories,
    /// add-and-remove, modification and property editor controllers, joined to the twin's material
    /// loader and controller on one asset per value where their fields name the value differently.
    /// </summary>
    private static void AddPart037TwinAuthoringTwinObjects(Canvas canvas)
    {
        GameObject menuObject = Child("Digital Twin Editor Menu", canvas.transform);
        // The menu wakes with the editor (its object target category takes the twin's targets into
        // editor mode, away from the player's placement list); awake, it follows the editor itself.
        var editorOpen = Asset<ScriptableVariable<bool>>("isDigitalTwinEditorOpen");
        menuObject.SetActive(editorOpen.Value);
        editorOpen.Connect(Object.FindObjectOfType<SceneRefs>(true), open => menuObject.SetActive(open));
        var menu = menuObject.AddComponent<DigitalTwinEditorMenuViewer>();
        var menuGroup = menuObject.AddComponent<ToggleGroup>();
        foreach (string button in new[] { "digitalTwinSettingsButton", "materialsButton", "metadataButton", "hotspotsButton", "objectTargetButton" })
        {
            FrontlineButton toggle = NewButton(button, menuObject.transform, true);
            toggle.group = menuGroup;
            Wire(menu, button, toggle);
        }
        // The settings category: the twin's name and description, its thumbnail, default view and
        // position, slicer and part names switches, background colour and roles; the colour's
        // listener writes it into the twin.
        var settings = Add<DigitalTwinEditorSettingsCategoryViewer>(menuObject, "Settings");
        Wire(menu, "settingsCategory", settings);
        CategoryPanel(settings);
        Get<FrontlineButton>(settings, "slicerButton").isToggle = true;
        Get<FrontlineButton>(settings, "showPartsNamesButton").isToggle = true;
        Add<DigitalTwinBackgroundController>(new GameObject("Digital Twin Background"));
        Wire(menu, "metadataCategory", Add<DigitalTwinEditorCategory>(menuObject, "Metadata"));
        Wire(menu, "hotspotsCategory", Add<HotSpotsCategoryViewer>(menuObject, "Hotspots"));
        // The object targets category: its create button, the targets' list and the chosen
        // target's item (its name, shape and parts, default and procedures-only switches).
        var objectTargets = Add<ObjectTargetCategoryViewer>(menuObject, "Object Targets");
        Wire(menu, "objectTargetCategory", objectTargets);
        var objectTarget = Part<ObjectTargetItemViewer>(objectTargets, "objectTargetItemViewer");
        Get<FrontlineButton>(objectTarget, "defaultTrackerButton").isToggle = true;
        Get<FrontlineButton>(objectTarget, "enableOnlyInProceduresButton").isToggle = true;
        CategoryPanel(objectTargets);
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
            Wire(item, "onRequestMaterialEditEvent", new ScriptableEventInvoker<LocalUIMaterialData>(Asset<ScriptableEvent<LocalUIMaterialData>>("requestMaterialEditEvent")));
        });
        // The edited material's properties: its colour (the picker), metallic, smoothness and emission.
        var properties = Add<MaterialPropertyEditorViewer>(materialsContent, "Material Properties");
        foreach (string slider in new[] { "metallicSliderViewer", "smoothnessSliderViewer", "emissionSliderViewer" })
        {
            Part<PropertySliderViewer>(properties, slider);
        }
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
        // A material's rename and property edits, and the edits its thumbnail asks for.
        Wire(editor.AddComponent<MaterialEditorDataMaterialModificationController>(), "materialDataDictionary", localMaterials);
        Wire(editor.AddComponent<MaterialEditorPropertyEditorController>(), "materialDataDictionary", localMaterials);
    }

    /// <summary>
    /// A category's panel, which it shows and hides, holding the controls its fields name, as the
    /// category's art does.
    /// </summary>
    private static void CategoryPanel(DigitalTwinEditorCategory category)
    {
        GameObject panel = Child(category.name + " Content", category.transform);
        Wire(category, "categoryPanel", panel);
        Assets(category);
        Blank(category, 0);
        foreach (Transform control in category.transform.Cast<Transform>().Where(control => control != panel.transform).ToList())
        {
            control.SetParent(panel.transform, false);
        }
    }
}
