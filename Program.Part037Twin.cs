using System.Collections.Generic;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using SELVEVIK.Module.DigitalTwinEditor;
using Teldazo.Modules.WELSANIA;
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
}
