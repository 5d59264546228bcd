using System.Collections.Generic;
using System.Linq;
using Frontline.PagesSystem;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.MaterialEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Region029tzHost;

/// <summary>
/// Round 4's UI roots: the material editor's categories and the materials added to and deleted from
/// them, and the procedure summary's way out of a procedure.
/// </summary>
public class Round4UiTests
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

    private static T Asset<T>() where T : ScriptableObject => ScriptableObject.CreateInstance<T>();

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
        Set(categories, "guidToMaterialDataDictionary", scene.LocalMaterials);
        Set(categories, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        Set(categories, "uiCategoryMaterialItems", scene.Categories);
        Set(categories, "localMaterialsCategory", scene.MyMaterials);
        Set(categories, "workSpaceMaterialsCategory", Asset<ScriptableLocalUICategoryData>());
        Set(categories, "libraryMaterialDataDictionary", scene.Library);
        Set(categories, "isFilterUsedMaterialsVariable", Asset<ScriptableBoolVariable>());
        WireEvents(categories);

        var addAndRemove = editor.AddComponent<MaterialEditorDataAddAndRemoveController>();
        Set(addAndRemove, "materialDataDictionary", scene.LocalMaterials);
        Set(addAndRemove, "workSpaceMaterialDataDictionary", scene.WorkspaceMaterials);
        Set(addAndRemove, "materialToMaterialDataDictionary", materialLookup);
        Set(addAndRemove, "libraryMaterialDataDictionary", scene.Library);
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
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 1, 100));
        string guid = scene.LocalMaterials.Value.Keys.Single();
        Assert.Equal(guid, scene.MyMaterials.Value.materials[0].Guid);
        Assert.Equal("My Materials", scene.MyMaterials.Value.name);

        Raise(scene.EditorEvents["deleteMaterialEvent"], guid);
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 0, 100));
        Assert.Empty(scene.LocalMaterials.Value);
        Assert.Equal(new[] { guid }, deleted);

        scene.UndoRedo.Undo();
        Assert.True(Player.RunUntil(() => scene.MyMaterials.Value.materials.Count == 1, 100));
        Assert.Equal(guid, scene.MyMaterials.Value.materials[0].Guid);
    }

    /// <summary>
    /// The summary panel at a procedure's end node, its buttons and assets as the scene holds them.
    /// </summary>
    private static (XRProcedureSummaryViewer viewer, FrontlineButton end, GameObject content, ScriptableBoolVariable visible, ScriptableBoolVariable digitalTwinOpen, ScriptableEvent closeProcedure) NewSummary()
    {
        var root = new GameObject("Procedure Summary");
        root.SetActive(false);
        var content = new GameObject("Content");
        content.transform.SetParent(root.transform);
        var viewer = root.AddComponent<XRProcedureSummaryViewer>();
        var end = new GameObject("End Procedure").AddComponent<FrontlineButton>();
        var visible = Asset<ScriptableBoolVariable>();
        var digitalTwinOpen = Asset<ScriptableBoolVariable>();
        Set(viewer, "contentHolder", content);
        Set(viewer, "restartProcedure", new GameObject("Restart Procedure").AddComponent<FrontlineButton>());
        Set(viewer, "endProcedure", end);
        Set(viewer, "isProcedureSummaryVisible", visible);
        Set(viewer, "isDigitalTwinOpen", digitalTwinOpen);
        var events = WireEvents(viewer);
        root.SetActive(true);
        return (viewer, end, content, visible, digitalTwinOpen, (ScriptableEvent)events["closeProcedureEvent"]);
    }

    private static Page NewPage(PageGroup group, string name)
    {
        Page page = Asset<Page>();
        page.name = name;
        page.Group = group;
        return page;
    }

    [Fact]
    public void ProcedureSummary_EndClosesTheProcedureAndLeavesItsTwoInternalPages_OrOneDigitalTwinPage()
    {
        Player.Reset();
        Page lobby = NewPage(PageGroup.Internal, "Lobby");
        PagesService.SwitchPage(lobby);
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Procedure"));
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Summary"));
        var summary = NewSummary();
        int closed = 0;
        summary.closeProcedure.Event += () => closed++;

        summary.end.Click();

        Assert.Equal(1, closed);
        Assert.False(summary.visible.Value);
        Assert.False(summary.content.activeSelf);
        Assert.True(PagesService.GetActivePage(PageGroup.Internal).Select(page => page == lobby).Reduce(() => false));

        Page twin = NewPage(PageGroup.DigitalTwin, "Twin");
        PagesService.SwitchPage(twin);
        PagesService.SwitchPage(NewPage(PageGroup.DigitalTwin, "Twin Procedure"));
        PagesService.SwitchPage(NewPage(PageGroup.Internal, "Twin Summary"));
        summary.digitalTwinOpen.Value = true;

        summary.end.Click();

        Assert.Equal(2, closed);
        Assert.True(PagesService.GetActivePage(PageGroup.DigitalTwin).Select(page => page == twin).Reduce(() => false));
        Assert.True(PagesService.GetActivePage(PageGroup.Internal).Select(page => page.name == "Twin Summary").Reduce(() => false));
    }
}
