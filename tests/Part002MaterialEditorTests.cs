using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK;
using SELVEVIK.Modules.MaterialEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 002: the material editor's categories and the materials added to and deleted from them,
/// renamed or given new values, a material's menu, a category's thumbnails and the search over
/// them, and the selected parts' materials.
/// </summary>
public class Part002MaterialEditorTests
{
    #region What the scene sets up

    private sealed class MaterialEditorScene
    {
        public UndoRedoManager UndoRedo;
        public ScriptableLocalMaterialDataDictionary LocalMaterials;
        public ScriptableLocalMaterialDataDictionary WorkspaceMaterials;
        public ScriptableLocalUICategoryData MyMaterials;
        public ScriptableLocalUICategoryListVariable Categories;
        public ScriptableLibraryMaterialsDataVariable Library;
        public Dictionary<string, ScriptableObject> EditorEvents;
    }

    /// <summary>
    /// The material editor's data side: the categories controller and the add/remove controller
    /// sharing their variables as the scene's assets do.
    /// </summary>
    private static MaterialEditorScene NewMaterialEditor()
    {
        var scene = new MaterialEditorScene
        {
            UndoRedo = new GameObject("Undo Redo Manager").AddComponent<UndoRedoManager>(),
            LocalMaterials = Asset<ScriptableLocalMaterialDataDictionary>(),
            WorkspaceMaterials = Asset<ScriptableLocalMaterialDataDictionary>(),
            MyMaterials = Asset<ScriptableLocalUICategoryData>(),
            Categories = Asset<ScriptableLocalUICategoryListVariable>(),
            Library = Asset<ScriptableLibraryMaterialsDataVariable>(),
        };
        scene.WorkspaceMaterials.Value = new Dictionary<string, LocalMaterialData>();
        var materialLookup = Asset<ScriptableMaterialToMaterialDictionaryVariable>();
        materialLookup.Value = new Dictionary<Material, LocalMaterialData>();

        var editor = new GameObject("Material Editor");
        editor.SetActive(false);
        var categories = editor.AddComponent<MaterialEditorCategoriesController>();
        SetField(categories, "guidToMaterialDataDictionary", scene.LocalMaterials);
        SetField(categories, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        SetField(categories, "uiCategoryMaterialItems", scene.Categories);
        SetField(categories, "localMaterialsCategory", scene.MyMaterials);
        SetField(categories, "workSpaceMaterialsCategory", Asset<ScriptableLocalUICategoryData>());
        SetField(categories, "libraryMaterialDataDictionary", scene.Library);
        SetField(categories, "isFilterUsedMaterialsVariable", Asset<ScriptableBoolVariable>());
        WireEvents(categories);

        var addAndRemove = editor.AddComponent<MaterialEditorDataAddAndRemoveController>();
        SetField(addAndRemove, "materialDataDictionary", scene.LocalMaterials);
        SetField(addAndRemove, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        SetField(addAndRemove, "materialToMaterialDataDictionary", materialLookup);
        SetField(addAndRemove, "libraryMaterialDataDictionary", scene.Library);
        scene.EditorEvents = WireEvents(addAndRemove);
        editor.SetActive(true);
        Player.Step();
        return scene;
    }

    #endregion

    [Fact]
    public void MaterialEditor_ANewMaterialShowsInMyMaterials_DeletingTakesItOut_AndUndoBringsItBack()
    {
        Player.Reset();
        MaterialEditorScene scene = NewMaterialEditor();
        var deleted = new List<string>();
        ((ScriptableEvent<string>)scene.EditorEvents["onMaterialWasDeletedEvent"]).Event += deleted.Add;

        Raise(scene.EditorEvents["addNewStandardMaterialEvent"], false);
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 1, 3000));
        string guid = scene.LocalMaterials.Value.Keys.Single();
        Assert.Equal(guid, scene.MyMaterials.Value.materials[0].Guid);
        Assert.Equal("My Materials", scene.MyMaterials.Value.name);

        Raise(scene.EditorEvents["deleteMaterialEvent"], guid);
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 0, 3000));
        Assert.Empty(scene.LocalMaterials.Value);
        Assert.Equal(new[] { guid }, deleted);

        scene.UndoRedo.Undo();
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 1, 3000));
        Assert.Equal(guid, scene.MyMaterials.Value.materials[0].Guid);
    }

    [Fact]
    public void MaterialEditor_RenamingTrimsTheName_ABlankNameIsDefault_AndUndoRestoresNameAndDirtyFlag()
    {
        Player.Reset();
        MaterialEditorScene scene = NewMaterialEditor();
        var renamer = new GameObject("Material Modification").AddComponent<MaterialEditorDataMaterialModificationController>();
        SetField(renamer, "materialDataDictionary", scene.LocalMaterials);
        SetField(renamer, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        var renamerEvents = WireEvents(renamer);
        var renamed = new List<string>();
        ((ScriptableEvent<string>)renamerEvents["onMaterialNameChangedEvent"]).Event += renamed.Add;
        var rename = (ScriptableEvent<string, string>)renamerEvents["renameMaterialEvent"];
        Player.Step();
        Raise(scene.EditorEvents["addNewStandardMaterialEvent"], false);
        Assert.True(Player.RunUntil(() => scene.LocalMaterials.Value.Count == 1, 3000));
        LocalMaterialData material = scene.LocalMaterials.Value.Values.Single();
        string firstName = material.Name;
        material.IsDirty = false;

        rename.Event.Invoke(material.Guid, "  Steel ");
        Assert.True(Player.RunUntil(() => material.Name == "Steel", 3000));
        Assert.True(material.IsDirty);
        Assert.Equal("Steel", material.GetMaterial().name);
        Assert.Equal(new[] { material.Guid }, renamed);

        rename.Event.Invoke(material.Guid, "   ");
        Assert.True(Player.RunUntil(() => material.Name == "Default", 3000));

        scene.UndoRedo.Undo();
        Assert.True(Player.RunUntil(() => material.Name == "Steel", 3000));
        scene.UndoRedo.Undo();
        Assert.True(Player.RunUntil(() => material.Name == firstName, 3000));
        Assert.False(material.IsDirty);
    }

    private static FrontlineButton NewButton(string name, Transform parent)
    {
        var button = new GameObject(name, typeof(RectTransform)).AddComponent<FrontlineButton>();
        button.transform.SetParent(parent, false);
        button.textRef = new GameObject("Label").AddComponent<FrontlineText>();
        button.textRef.transform.SetParent(button.transform, false);
        button.onStyle = new FrontlineButton.Style();
        button.offStyle = new FrontlineButton.Style();
        button.onHoverOn = new UnityEngine.Events.UnityEvent();
        button.onHoverOff = new UnityEngine.Events.UnityEvent();
        return button;
    }

    /// <summary>
    /// The material thumbnail prefab: its buttons, name field and icons, and the shared search and
    /// filter variables.
    /// </summary>
    private static MaterialItemThumbnailViewer NewThumbnailPrefab(ScriptableStringVariable searchPrompt)
    {
        var root = new GameObject("Material Thumbnail", typeof(RectTransform));
        root.SetActive(false);
        var thumbnail = root.AddComponent<MaterialItemThumbnailViewer>();
        SetField(thumbnail, "optionsButton", NewButton("Options", root.transform));
        SetField(thumbnail, "thumbnailButton", NewButton("Thumbnail", root.transform));
        SetField(thumbnail, "useMaterialButton", NewButton("Use", root.transform));
        SetField(thumbnail, "resetToDefaultButton", NewButton("Reset", root.transform));
        var nameField = new GameObject("Name", typeof(RectTransform)).AddComponent<FrontlineInputField>();
        nameField.transform.SetParent(root.transform, false);
        SetField(thumbnail, "nameInputField", nameField);
        var workspaceIcon = new GameObject("Workspace Icon");
        workspaceIcon.transform.SetParent(root.transform, false);
        SetField(thumbnail, "workspaceMaterialIcon", workspaceIcon);
        var no3DPart = new GameObject("No 3D Part");
        no3DPart.transform.SetParent(root.transform, false);
        SetField(thumbnail, "no3DPartHolder", no3DPart);
        SetField(thumbnail, "currentSearchPromptVariable", searchPrompt);
        SetField(thumbnail, "isFilterUsedMaterials", Asset<ScriptableBoolVariable>());
        WireEvents(thumbnail);
        Player.AsPrefab(root);
        root.SetActive(true);
        return thumbnail;
    }

    private static Material NewMaterial(string name) => new Material(Shader.Find("Standard")) { name = name };

    [Fact]
    public void MaterialCategory_ShowsAThumbnailPerMaterial_RequestsTheirPictures_AndSearchHidesTheOthers()
    {
        Player.Reset();
        NewThemeManager();
        var searchPrompt = Asset<ScriptableStringVariable>();
        searchPrompt.Value = "";
        var parent = new GameObject("Categories");
        var holderPrefab = new GameObject("Category Content", typeof(RectTransform));
        Player.AsPrefab(holderPrefab);

        var categoryObject = new GameObject("Category");
        categoryObject.SetActive(false);
        var category = categoryObject.AddComponent<MaterialsCategoryViewer>();
        SetField(category, "categoryTitleText", new GameObject("Title").AddComponent<FrontlineText>());
        SetField(category, "categoryContentParent", parent);
        SetField(category, "categoryContentPrefab", holderPrefab);
        SetField(category, "materialItemThumbnailViewer", NewThumbnailPrefab(searchPrompt));
        var requested = new List<List<Material>>();
        ((ScriptableEvent<List<Material>>)WireEvents(category)["requestMaterialThumbnailsEvent"]).Event += requested.Add;
        categoryObject.SetActive(true);

        var metals = new LocalUICategoryData("Metals", LocalUICategoryData.CATEGORY_TYPE.SHARED);
        Material[] materials = { NewMaterial("Steel"), NewMaterial("Brushed Steel"), NewMaterial("Copper") };
        metals.materials.AddRange(materials.Select(material => new LocalUIMaterialData(material, material.name, material.name)));
        category.SetCategoryInterface(metals);

        Transform content = parent.transform.GetChild(0);
        Assert.Equal("Metals Content", content.name);
        MaterialItemThumbnailViewer[] thumbnails = content.GetComponentsInChildren<MaterialItemThumbnailViewer>(true);
        Assert.Equal(new[] { "Steel", "Brushed Steel", "Copper" }, thumbnails.Select(thumbnail => thumbnail.UIMaterialData.Name));
        Assert.Equal(materials, Assert.Single(requested));

        searchPrompt.Value = "steel";
        Assert.Equal(new[] { true, true, false }, thumbnails.Select(thumbnail => thumbnail.gameObject.activeSelf));
        searchPrompt.Value = "";
        Assert.All(thumbnails, thumbnail => Assert.True(thumbnail.gameObject.activeSelf));
    }

    [Fact]
    public void SelectionPanel_ShowsTheSelectedPartsMaterialsWithTheFirstSelected_OrOneNo3DPartItem()
    {
        Player.Reset();
        NewThemeManager();
        var searchPrompt = Asset<ScriptableStringVariable>();
        searchPrompt.Value = "";
        var selection = Asset<ScriptableLocalUIMaterialDataVariable>();
        var panelObject = new GameObject("Selection Panel");
        panelObject.SetActive(false);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(panelObject.transform);
        var toggleGroup = content.AddComponent<UnityEngine.UI.ToggleGroup>();
        var panel = panelObject.AddComponent<MaterialSelectionPanelViewer>();
        SetField(panel, "materialItemPrefab", NewThumbnailPrefab(searchPrompt));
        SetField(panel, "selectionPanelContentHolder", content);
        SetField(panel, "selectionToggleGroup", toggleGroup);
        SetField(panel, "uiSelectionMaterialItems", selection);
        var requested = new List<List<Material>>();
        ((ScriptableEvent<List<Material>>)WireEvents(panel)["requestMaterialThumbnailsEvent"]).Event += requested.Add;
        panelObject.SetActive(true);
        Player.Step();

        Material[] materials = { NewMaterial("Paint"), NewMaterial("Rubber") };
        selection.Value = materials.Select(material => new LocalUIMaterialData(material, material.name, material.name)).ToList();
        Player.Step();

        MaterialItemThumbnailViewer[] items = content.GetComponentsInChildren<MaterialItemThumbnailViewer>(true);
        Assert.Equal(new[] { 0, 1 }, items.Select(item => item.UIMaterialData.selectionIndex));
        FrontlineButton[] buttons = items.Select(item => item.transform.Find("Thumbnail").GetComponent<FrontlineButton>()).ToArray();
        Assert.Equal(new[] { true, false }, buttons.Select(button => button.isOn));
        Assert.All(buttons, button => Assert.Same(toggleGroup, button.group));
        Assert.Equal(materials, requested.Last());

        selection.Value = new List<LocalUIMaterialData>();
        Player.Step();

        MaterialItemThumbnailViewer placeholder = Assert.Single(content.GetComponentsInChildren<MaterialItemThumbnailViewer>(true));
        Assert.True(placeholder.transform.Find("No 3D Part").gameObject.activeSelf);
        Assert.Empty(requested.Last());
    }

    /// <summary>
    /// Part 004's scene helpers (theme, event system, context menu manager, a pointer click), so this
    /// scene is built the same way.
    /// </summary>
    private static object Part004(string helper, params object[] arguments) =>
        typeof(Part004UIBaseTests).GetMethod(helper, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, arguments);

    [Fact]
    public void MaterialMenu_OffersALocalMaterialsActions_AndDeleteRemovesItFromMyMaterials()
    {
        var (_, canvas) = ((UIThemeManager, Canvas))Part004("NewScene");
        var menuCanvas = (Canvas)Part004("NewContextMenuManager");
        MaterialEditorScene scene = NewMaterialEditor();
        var menuObject = new GameObject("Material Option Menu");
        menuObject.SetActive(false);
        var menu = menuObject.AddComponent<MaterialOptionMenuController>();
        foreach (string shared in new[] { "deleteMaterialEvent", "duplicateMaterialEvent", "shareInWorkSpaceEvent" })
        {
            SetField(menu, shared, new ScriptableEventInvoker<string>((ScriptableEvent<string>)scene.EditorEvents[shared]));
        }
        var openMenu = (ScriptableEvent<LocalUIMaterialData, RectTransform>)WireEvents(menu)["openMaterialContextMenuEvent"];
        menuObject.SetActive(true);
        Raise(scene.EditorEvents["addNewStandardMaterialEvent"], false);
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 1, 3000));
        LocalUIMaterialData material = scene.MyMaterials.Value.materials[0];
        material.isEditable = true; // as the category viewer marks My Materials' items

        var optionsButton = new GameObject("Options", typeof(RectTransform)).GetComponent<RectTransform>();
        optionsButton.SetParent(canvas.transform, false);
        openMenu.Event.Invoke(material, optionsButton);
        Player.RunFrames(2);

        Transform menuContent = menuCanvas.transform.GetChild(0);
        Assert.Equal(new[] { "Duplicate Option", "Share in workspace Option", "Delete Option" },
            menuContent.GetComponentsInChildren<ContextMenuItemViewer>().Select(item => item.name));
        Part004("Click", Part004("MenuItem", menuCanvas, "Delete Option"), UnityEngine.EventSystems.PointerEventData.InputButton.Left);
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 0, 3000));
        Assert.Empty(scene.LocalMaterials.Value);
    }

    private static PropertySliderViewer NewPropertySlider(string name, Transform parent)
    {
        var sliderObject = new GameObject(name, typeof(RectTransform));
        sliderObject.transform.SetParent(parent, false);
        var viewer = sliderObject.AddComponent<PropertySliderViewer>();
        SetField(viewer, "propertyNameText", new GameObject("Name").AddComponent<FrontlineText>());
        SetField(viewer, "propertySlider", new GameObject("Slider").AddComponent<UnityEngine.UI.Slider>());
        SetField(viewer, "propertyValueInputField", new GameObject("Value").AddComponent<FrontlineInputField>());
        return viewer;
    }

    [Fact]
    public void PropertyEditor_DraggingMetallicPreviews_AndReleasingMakesOneChangeThatUndoesToTheValueBeforeTheDrag()
    {
        var (_, canvas) = ((UIThemeManager, Canvas))Part004("NewScene");
        MaterialEditorScene scene = NewMaterialEditor();
        var modification = new GameObject("Material Modification").AddComponent<MaterialEditorDataMaterialModificationController>();
        SetField(modification, "materialDataDictionary", scene.LocalMaterials);
        SetField(modification, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        var modificationEvents = WireEvents(modification);

        var editorObject = new GameObject("Material Property Editor", typeof(RectTransform));
        editorObject.transform.SetParent(canvas.transform, false);
        editorObject.SetActive(false);
        var editor = editorObject.AddComponent<MaterialPropertyEditorViewer>();
        SetField(editor, "colorPreviewImage", new GameObject("Color Preview").AddComponent<FrontlineCustomImage>());
        SetField(editor, "editColorIcon", new GameObject("Edit Color").AddComponent<FrontlineIcon>());
        SetField(editor, "colorPickerButton", NewButton("Color Picker", editorObject.transform));
        SetField(editor, "previewImage", new GameObject("Preview").AddComponent<FrontlineCustomImage>());
        SetField(editor, "closeButton", NewButton("Close", editorObject.transform));
        PropertySliderViewer metallic = NewPropertySlider("Metallic", editorObject.transform);
        SetField(editor, "metallicSliderViewer", metallic);
        SetField(editor, "smoothnessSliderViewer", NewPropertySlider("Smoothness", editorObject.transform));
        SetField(editor, "emissionSliderViewer", NewPropertySlider("Emission", editorObject.transform));
        SetField(editor, "setStandardMaterialMetallicEvent", new ScriptableEventInvoker<StandardMaterialPropertyChangeData>(
            (ScriptableEvent<StandardMaterialPropertyChangeData>)modificationEvents["setStandardMaterialMetallicEvent"]));
        var editMaterial = (ScriptableEvent<LocalStandardMaterialData>)WireEvents(editor)["onMaterialEditEvent"];
        editorObject.SetActive(true);
        Player.Step();
        Raise(scene.EditorEvents["addNewStandardMaterialEvent"], false);
        Assert.True(Player.RunUntil(() => scene.LocalMaterials.Value.Count == 1, 3000));
        var material = (LocalStandardMaterialData)scene.LocalMaterials.Value.Values.Single();
        material.IsDirty = false;
        float before = material.Metallic;

        editMaterial.Event.Invoke(material);
        Player.Step();
        Assert.True(editorObject.activeSelf);
        var slider = Get<UnityEngine.UI.Slider>(metallic, "propertySlider");
        slider.value = 0.3f;
        slider.value = 0.6f;
        Assert.Equal(0.6f, material.Metallic);
        Assert.False(material.IsDirty);

        Player.PressMouseButton(0);
        Player.Step();
        Player.ReleaseMouseButton(0);
        Player.Step();
        Assert.True(Player.RunUntil(() => material.IsDirty, 3000));
        Assert.Equal(0.6f, material.Metallic);

        scene.UndoRedo.Undo();
        Assert.True(Player.RunUntil(() => material.Metallic == before, 3000));
        Assert.False(material.IsDirty);
    }
}
