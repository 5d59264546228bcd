using Frontline.Modules.WELSANIA;
using UnityEngine;

/// <summary>
/// The objects the twin authoring jobs of part 037 (Frontline/) run on, in the scenes the start
/// builds: each scene's builder calls its method here.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the knowledge base's create button and the creation controller, with the
    /// twin editor it opens on the twin scene's canvas (the toolbar, the publish form, the import
    /// progress popup, the saving controller and the model import; the twin scene holds the model
    /// editing).
    /// </summary>
    private static void AddPart037TwinAuthoringMainMenuObjects(Canvas canvas)
    {
        Add<DigitalTwinCreationViewer>(GameObject.Find("Knowledge Base Page") ?? canvas.gameObject, "Create Digital Twin");
        var creation = Add<DigitalTwinCreationController>(new GameObject("Digital Twin Creation"));
        Wire(creation, "digitalTwinEditorPrefab", Prefab<DigitalTwinEditorActionsPanelViewer>("Digital Twin Editor", editor =>
        {
            foreach (MonoBehaviour part in new MonoBehaviour[]
            {
                Add<DigitalTwinItemPublishFormViewer>(editor.gameObject, "Publish Form"),
                Add<ModelImportProcessViewer>(editor.gameObject, "Model Import Progress"),
                Add<DigitalTwinSavingController>(editor.gameObject, "Digital Twin Saving"),
                Add<ModelImportController>(editor.gameObject, "Model Import")
            })
            {
                Assets(part);
                Blank(part, 0);
            }
        }).gameObject);
    }
}
