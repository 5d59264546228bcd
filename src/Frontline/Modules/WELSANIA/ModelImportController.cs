/*
 * Lets the user pick model files, drops any .welsania file that fails the version check, and
 * passes the rest to ModelImportService. The event listener opens the dialog, and the dispatcher
 * runs the import. When the import finishes, each imported model's current parent is recorded in a
 * dictionary shared by two closures. These closures form an undoable command: doing it puts each
 * model back under its recorded parent, and undoing it moves the models under
 * deletedObjectsHolder. Both closures, and the finish step, refresh the parts catalog.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using Debug = UnityEngine.Debug;
using PopupsService = SELVEVIK.Modules.Popups.PopupsService;

namespace Frontline.Modules.WELSANIA
{
    public class ModelImportController : MonoBehaviour
    {
        [Header("Scriptable Variables")]
        [SerializeField] private ScriptableVariable<Transform> deletedObjectsHolder;

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener selectModelToImportEvent;
        [SerializeField] private ScriptableEventInvoker refreshPartsCatalogDataEvent;
        [SerializeField] private ScriptableEventInvoker<string, float> modelImportProgressEvent;

        [Header("Dependencies")]
        [SerializeField] private UIDataIntegrationService uiDataIntegrationService;
        [SerializeField] private ModelImportService modelImportService;
        [SerializeField] private PopupsService popupsService;
        [SerializeField] private SelectionIntegrationService selectionIntegrationService;

        private void Awake()
        {
            InitEvents();
        }

        private void InitEvents()
        {
            // Registering in Awake means the dialog can open as soon as the component is loaded.
            selectModelToImportEvent.Connect(this, OnOpenFileDialogClicked);
        }
        
        private void OnOpenFileDialogClicked()
        {
            // Only "welsania" gets the version check below; every other extension in this filter
            // goes straight to the importer.
            var extensions = new[] { new SFB.ExtensionFilter("Model Files", new[]
            {
                "welsania", "3dxml", "3ds", "3mf", "sat", "sab", "brep", "CATPart", "CATProduct", "cgr", "dae", "prt", "asm",
                "dxf", "dwg", "fbx", "glb", "gltf", "ifc", "igs", "iges", "ipt", "iam", "jt", "obj", "x_t", "x_b",
                "xmt_txt", "xmt_bin", "xmp_txt", "xmp_bin", "ply", "prc", "rvt", "3dm", "par", "psm", "sldprt", "sldasm",
                "stp", "step", "stl", "u3d", "usd", "usda", "usdc", "usdz", "wrl", "x3d"
            })};
            // The last argument allows several files to be picked at once.
            var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Select Files", "", extensions, true);
            paths = HandleUnsupportedFiles(paths);
            CallSelectFileDispatcher(paths);
        }

        private string[] HandleUnsupportedFiles(string[] paths)
        {
            // Matching is by exact, case-sensitive suffix, so a file ending ".WELSANIA" is not
            // version-checked.
            var welsaniaFiles = paths.Where(path => path.EndsWith(".welsania"));
            var welsaniaPaths = welsaniaFiles.Bind(DigitalTwinImporterIOUtils.ValidateWelsaniaVersion);
            // Any .welsania path that Bind does not yield back from the version check counts as
            // unsupported.
            var unsupportedFiles = welsaniaFiles.Except(welsaniaPaths);

            // One popup is shown for the whole batch, however many files were rejected.
            if (unsupportedFiles.Any())
            {
                ShowUpdateRequiredPopup();
            }
            
            // Except works as a set operation, so the same path picked twice is imported only
            // once.
            return paths.Except(unsupportedFiles).ToArray();
        }

        private void CallSelectFileDispatcher(string[] obj)
        {
            // The import is queued on the dispatcher instead of running inside the file-dialog
            // callback.
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() => OnFileSelected(obj));
        }

        private void OnFileSelected(string[] links)
        {
            // Only the first entry is checked for emptiness, so an empty selection or a cancelled
            // dialog stops here.
            if (links == null || links.Length == 0 || string.IsNullOrEmpty(links[0]))
                return;

            ProcessFiles(links);
        }

        private void ProcessFiles(string[] paths)
        {
            modelImportService.ImportModels(
                    new DigitalTwinCreationData
                    {
                        DigitalTwinIdentifier = null,
                        ModelsToImport = paths.Select(path => new ModelToImportData {ModelName = Path.GetFileNameWithoutExtension(path), ModelPath = path}),
                    })
                .Then(OnModelProcessFinished)
                .Progress(modelImportProgressEvent.Invoke)
                .Fail(Debug.LogError);
        }

        private void OnModelProcessFinished(IEnumerable<GameObject> importedModels)
        {
            // Parents are captured at finish time so that Do can restore them after an Undo.
            // ToDictionary throws if the same transform appears twice.
            var parents = importedModels.ToDictionary(model => model.transform, model => model.transform.parent);
            // Undo only reparents the models under the holder and does not destroy them, which
            // lets Do reattach them using the same dictionary.
            new GenericActionCommand()
                .OnDo(SetImportedModelsToOriginalParents(parents))
                .OnUndo(DeleteImportedModels(parents))
                .Execute();
            
            selectionIntegrationService.LocateSelection();
            refreshPartsCatalogDataEvent.Invoke();
        }

        private System.Action DeleteImportedModels(Dictionary<Transform,Transform> parents)
        {
            return () =>
            {
                foreach (var (transform, _) in parents)
                {
                    transform.SetParent(deletedObjectsHolder.Value);
                }
                refreshPartsCatalogDataEvent.Invoke();
            };
        }

        private System.Action SetImportedModelsToOriginalParents(Dictionary<Transform,Transform> parents)
        {
            return () =>
            {
                foreach (var (model, parent) in parents)
                {
                    model.SetParent(parent);
                }
                refreshPartsCatalogDataEvent.Invoke();
            };
        }

        private void ShowUpdateRequiredPopup()
        {
            // The message covers both a single rejected file and several.
            popupsService.ShowMessage("Hold on", "The file(s) was created in a newer app version and cannot be loaded with this version.\nPlease update the app to the latest version.");
        }
    }
}
