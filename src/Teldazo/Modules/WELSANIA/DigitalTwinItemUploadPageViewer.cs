using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using SFB;
using TMPro;
using UnityEngine;

namespace Teldazo.Modules.WELSANIA
{
    /// <summary>
    /// Upload page that collects model file paths from the file dialog or the process-files event
    /// and starts twin creation.
    /// </summary>
    public class DigitalTwinItemUploadPageViewer : MonoBehaviour
    {
        [Header("UI Elements")] [SerializeField]
        private GameObject contentHolder;

        [SerializeField] private GameObject uploadImagesHolder;
        [SerializeField] private GameObject uploadedFilesScrollView;
        [SerializeField] private GameObject uploadedFilesParent;

        [SerializeField] private TeldazoButton createButton;
        [SerializeField] private TeldazoButton cancelButton;
        [SerializeField] private TeldazoButton openFileDialogButton;

        [SerializeField] private DigitalTwinUploadItemViewer digitalTwinUploadItemViewerPrefab;
        [SerializeField] private TeldazoText supportedFilesText;

        [Header("Scriptable Variables")] [SerializeField]
        private ScriptableVariable<bool> isDigitalTwinItemUploadPageVisible;

        [SerializeField] private ScriptableVariable<List<string>> pathsOfModelsToUpload;

        [Header("Events")] [SerializeField] private ScriptableEventInvoker<DigitalTwinCreationData> createDigitalTwinEvent;
        [SerializeField] private UIDataIntegrationService UIDataIntegrationService;
        [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
        [SerializeField] private ScriptableEventListener<List<string>> processFilesEvent;
        
        [Header("Services")] [SerializeField] private PopupsService popupsService;
        [SerializeField] private WELSANIAFileService welsaniaFileService;
        
        private const string guidelinesLink =
            "https://helpdesk.example/portal/en/kb/articles/fast-track-3d-cad-file-supported-formats#3D_CAD_File_Supported_Formats";

        /// <summary>
        /// Extensions are stored without the dot; matching strips the dot and lowercases the path's
        /// extension, and the set compares case-insensitively, so mixed-case entries also match.
        /// </summary>
        private readonly HashSet<string> supportedFilesExtensions = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase)
        {
            "welsania",
            "CATPart",
            "CATProduct",
            "cgr",
            "dae",
            "prt",
            "asm",
            "dxf",
            "dwg",
            "fbx",
            "glb",
            "gltf",
            "ifc",
            "igs",
            "iges",
            "ipt",
            "iam",
            "jt",
            "obj",
            "x_t",
            "x_b",
            "xmt_txt",
            "xmt_bin",
            "xmp_txt",
            "xmp_bin",
            "ply",
            "prc",
            "rvt",
            "3dm",
            "par",
            "psm",
            "sldprt",
            "sldasm",
            "stp",
            "step",
            "stl",
            "u3d",
            "usd",
            "usda",
            "usdc",
            "usdz",
            "wrl",
            "x3d"
        };
        
        private void Awake()
        {
            InitButtons();
            InitEvents();
            // Applies the current visibility immediately, since Connect only reacts to later
            // changes.
            TogglePanelVisibility(isDigitalTwinItemUploadPageVisible.Value);
            AddGuidelinesLink();
        }

        private void AddGuidelinesLink()
        {
            supportedFilesText.text = UIStringUtils.AddLinks(supportedFilesText.text, ("guidelines", "guidelines"));
            
            supportedFilesText.AddUrlLinks(("guidelines", guidelinesLink));
        }
        
        private void InitEvents()
        {
            isDigitalTwinItemUploadPageVisible.Connect(this, TogglePanelVisibility);
            pathsOfModelsToUpload.Connect(this, OnModelsToUploadChanged);
            processFilesEvent.Connect(this, ProcessFiles);
        }

        private void OnModelsToUploadChanged(List<string> modelsPaths)
        {
            if (modelsPaths.Count > 0)
            {
                // The result of this check is discarded, so it has no effect on which paths are
                // kept.
                modelsPaths.All(path => Path.GetExtension(path) is ".fbx" or ".welsania");
            }
            
            uploadImagesHolder.SetActive(modelsPaths.Count == 0);
            uploadedFilesScrollView.SetActive(modelsPaths.Count > 0);
            createButton.interactable = modelsPaths.Count > 0;
        }

        private void TogglePanelVisibility(bool isVisible)
        {
            contentHolder.SetActive(isVisible);

            if (isVisible)
            {
                // Opening the page always starts with an empty list, replacing the previous list
                // object.
                pathsOfModelsToUpload.Value = new List<string>();
                
                uploadImagesHolder.SetActive(pathsOfModelsToUpload.Value.Count == 0);
                createButton.interactable = pathsOfModelsToUpload.Value.Count > 0;
                uploadedFilesScrollView.SetActive(pathsOfModelsToUpload.Value.Count > 0);
                
                // Also removes leftover item views from the last session and notifies listeners of
                // the empty list.
                ClearUploadedFiles();
            }
        }

        private void InitButtons()
        {
            createButton.clicked += OnCreateClicked;
            cancelButton.clicked += OnCancelClicked;
            openFileDialogButton.clicked += OnOpenFileDialogClicked;
        }

        private void OnOpenFileDialogClicked()
        {
            var extensions = new[]
            {
                new ExtensionFilter("Model Files", supportedFilesExtensions.ToArray()),
            };

            // Multi-select is on; a cancelled dialog yields no usable paths, which OnFileSelected
            // ignores.
            var files = StandaloneFileBrowser.OpenFilePanel("Select Files", "", extensions, true);
            
            // The selection is re-queued on the dispatcher before it touches the UI.
            CallSelectFileDispatcher(files);
        }

        private void OnCancelClicked()
        {
            UIDataIntegrationService.SetWaitingForModelState(false);
            isDigitalTwinItemUploadPageVisible.Value = false;
            exitDigitalTwinEvent.Invoke();
        }

        private void OnCreateClicked()
        {
            createDigitalTwinEvent.Invoke(new DigitalTwinCreationData()
            {
                DigitalTwinIdentifier = System.Guid.NewGuid().ToString(),
                ModelsToImport = pathsOfModelsToUpload.Value.Select(path => new ModelToImportData
                {
                    ModelName = Path.GetFileName(path),
                    ModelPath = path
                }).ToList()
            });
            // Hiding the page afterwards; the next show clears the list again.
            isDigitalTwinItemUploadPageVisible.Value = false;
        }
        
        private void CallSelectFileDispatcher(string[] obj)
        {
            SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() => OnFileSelected(obj));
        }
        
        private void OnFileSelected(string[] links)
        {
            // Only the first entry is checked for emptiness here; later empty entries are skipped
            // in ProcessFiles.
            if (links == null || links.Length == 0 || string.IsNullOrEmpty(links[0]))
            {
                return;
            }

            ProcessFiles(links);
        }

        private void ProcessFiles(List<string> paths)
        {
            ProcessFiles(paths.ToArray());
        }
        
        private void ProcessFiles(string[] paths)
        {
            // Unsupported and empty paths are skipped silently; the same path added twice creates
            // two items and two list entries.
            foreach (var path in paths)
            {
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }
                
                if (!FileSupported(path))
                {
                    continue;
                }
                
                Instantiate(digitalTwinUploadItemViewerPrefab, uploadedFilesParent.transform)
                    .Draw(path);
                
                pathsOfModelsToUpload.Value.Add(path);
            }
            
            // Adds go straight into the list, so one Notify at the end refreshes listeners once
            // for the whole batch.
            pathsOfModelsToUpload.Notify();
        }

        private bool FileSupported(string path)
        {
            // A path with no extension yields an empty string, which is not in the set.
            string fileExtension = Path.GetExtension(path).TrimStart('.').ToLower();
            return supportedFilesExtensions.Contains(fileExtension);
        }

        private void ClearUploadedFiles()
        {
            // Destroy is deferred to the end of the frame, so iterating children while destroying
            // them is fine.
            foreach (Transform item in uploadedFilesParent.transform)
            {
                Destroy(item.gameObject);
            }
            
            pathsOfModelsToUpload.Value.Clear();
            pathsOfModelsToUpload.Notify();
        }
    }
}
