/*
 * Runs the parts catalog editor scene. Start resets the scene, loads cached edits and the server
 * copy of the catalog data, and falls back to generating data from the main model. It then wires
 * the panel events and opens the parts list in editing mode. Each selection change snapshots the
 * selected parts' metadata into originalMetaDatas and draws the info panel for one or several
 * parts, and panel edits then run the nested undoable commands, which read that snapshot. Saving
 * uploads the collection and falls back to a local save on failure. OnDestroy unhooks events,
 * clears undo history and deletes the import command folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Generic;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using static SELVEVIK.Tools.InteractableObject;

public partial class PartsCatalogEditor : MonoBehaviour
{
    [SerializeField] private PartsCatalogInfoPanelViewer infoPanelViewer;
    [SerializeField] private PartsCatalogWarningBeforeClosingViewer warningBeforeClosingViewer;
    [SerializeField] private PartsCatalogSaveConfirmationViewer saveConfirmationViewer;

    /// <summary>
    /// Filled lazily by Update, which retries each frame until it is set.
    /// </summary>
    private Canvas partsListAndSubsystemCanvas;

    [Header("Events")]
    [SerializeField] private ScriptableEventInvoker exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener onImportClickedEvent;

    [SerializeField] private ScriptableEventInvoker<LoadingToastRequestData> OnLoadingRequestEvent;
    [SerializeField] private ScriptableEventInvoker<string, string, Action> openMessagePopupEvent; 

    [SerializeField] private ScriptableEventListener<bool> savePartsCatalogComponentEvent;
    [SerializeField] private ScriptableEventListener onCloseEditorButtonPressEvent;
    [SerializeField] private ScriptableEventListener onCloseWithoutSavingEvent;
    [SerializeField] private FileBrowser fileBrowser;
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;

    [SerializeField] private ScriptableEventListener digitalTwinPublishSuccessEvent;
    [SerializeField] private ScriptableEventListener digitalTwinPublishFailEvent;

    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isMainMenuVisible;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
    
    /// <summary>
    /// The current selection. It is replaced with a fresh copy on each selection callback, and
    /// every command copies it again.
    /// </summary>
    private List<InteractableObjectHolder> selectedObjects = new List<InteractableObjectHolder>();
    /// <summary>
    /// Holds name, number, spare-part flag and additional information per GameobjectGUID, taken
    /// when a selection is made. It is passed into the edit commands as their undo baseline.
    /// </summary>
    private Dictionary<string, InteractableObject.InteractibleObjectData> originalMetaDatas = new Dictionary<string, InteractableObject.InteractibleObjectData>();

    [Header("UI")]
    private ImportPartsListCommand runningImportCommand;

    private const string ImportCommandsFolder = "ImportCommands";
    /// <summary>
    /// Set in Awake to the ImportCommands folder under the persistent data path. OnDestroy deletes
    /// that folder with everything in it.
    /// </summary>
    public static string ImportCommandsFilesPath;

    private void Awake() {
        // Subscribed here and removed in OnDestroy, like the publish handlers below.
        onImportClickedEvent +=OnImportClicked;
        CreateImportCommandFolder();

        digitalTwinPublishSuccessEvent += OnPublish;
        digitalTwinPublishFailEvent += OnPublishFailed;


        // SetWithoutNotify changes the value without notifying. InitPartsCatalogEditorWindow later
        // sets it to true through Value.
        isDigitalTwinEditorOpen.SetWithoutNotify(false);
    }

    #region Toggle Lists
    private static void SetIsCadListShown(bool showCadList) {
        // The flag is inverted before it is passed, so showing the CAD list means passing false to
        // SetActiveList.
        PartsCatalogLists.SetActiveList(!showCadList, SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel,
            SceneObjectsListManager.Instance.SceneObjectsLoader);
    }
    #endregion

    private void CreateImportCommandFolder() {
        ImportCommandsFilesPath = Path.Combine(Application.persistentDataPath, ImportCommandsFolder);
        if (!Directory.Exists(ImportCommandsFilesPath))
            Directory.CreateDirectory(ImportCommandsFilesPath);
    }

    private void OnImportClicked() {
        // Only one import may run at a time. A second click shows a toast until IsDone turns true
        // or the completion callback clears the field.
        if (runningImportCommand != null && !runningImportCommand.IsDone) {
            ToastManager.Show("Please wait for the current import to finish");
            return;
        }

        // The picker is limited to xlsx files, and a null path ends the handler without creating a
        // command.
        fileBrowser.PickFile((UnityAction<string>) (filePath => {
            if (filePath == null) return;
            // The completion callback ignores success. In both cases it clears part selections,
            // soft-refreshes the list and frees runningImportCommand for the next import.
            runningImportCommand = new ImportPartsListCommand(filePath, OnLoadingRequestEvent, openMessagePopupEvent, success =>
            {
                ShowInPartsListManager.Instance.UnselectAllParts();
                SceneObjectsListManager.Instance.UnselectAll();
                SceneObjectsListManager.Instance.RefreshSoft(true);
                runningImportCommand = null;
            });
            runningImportCommand.Execute();
        }), new[] { "xlsx" });
    }

    private IEnumerator Start()
    {
        ResetScene();

        PartsCatalogLists.mainModelIdentifier = ApplicationConfig.DigitalTwinIdentifier;

        // Everything below needs the scene objects loader, so the coroutine waits for both
        // singletons first.
        yield return new WaitUntil(() =>
            SceneObjectsListManager.Instance != null && SceneObjectsListManager.Instance.SceneObjectsLoader != null);

        var model = SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel;
        var waitingForResponse = true;

        // Cached edits from an earlier session, if the file exists, are loaded into DataCollection
        // before the server request is made.
        if (File.Exists(PartsCatalogLists.CashedEditedDataCollectionPath))
        {
            LoadDataCollectionLocally();
        }

        PartsCatalogLists.GetPartsCatalogData(PartsCatalogLists.mainModelIdentifier, () =>
        {
            waitingForResponse = false;
        }, () =>
        {
            waitingForResponse = false;
        });

        // Either callback ends the wait, so a failed request continues the same way as a
        // successful one, with whatever DataCollection then holds.
        yield return new WaitWhile(() => waitingForResponse);

        // Both locals hold the same reference. When the collection is null or has 0 entries, Count
        // > 0 fails too and GenerateDataCollectionFromObject builds the collection from the model.
        var lastSavedCollection = PartsCatalogLists.DataCollection;

        var downloadedCollection = PartsCatalogLists.DataCollection;
        if (downloadedCollection == null || downloadedCollection.Count == 0)
            PartsCatalogLists.DataCollection = (lastSavedCollection != null && lastSavedCollection.Count > 0 ? lastSavedCollection : PartsCatalogLists.GenerateDataCollectionFromObject(model));

        // Set before PopulateObjectsData and reset to false in OnDestroy.
        PartsCatalogLists.AreGroupsInteractable = true;
        PartsCatalogLists.PopulateObjectsData(model);

        // Handlers are wired only after the collection is settled, since the selection and panel
        // handlers index DataCollection.
        InitEvents();

        InitPartsCatalogEditorWindow();
    }

    private void ResetScene()
    {
        RuntimeSceneManager.Instance.ResetScene(new SELVEVIK.Data.ResetSceneConfig());
    }

    private void LoadDataCollectionLocally()
    {
        PartsCatalogLists.DataCollection = PartsCatalogLists.LoadDataCollectionLocally();
    }

    private void PopulateCADData() {
        var go = SingletonMonoBehavior<UIData>.Instance.SceneData.MainModel;
        var interactable = go.GetComponent<SELVEVIK.Tools.InteractableObject>();

        // Replaces the collection with an empty dictionary.
        PartsCatalogLists.DataCollection = new Dictionary<string, PartsCatalogItemData>();
    }

    private static void SaveLocally() {
        PartsCatalogLists.SaveDataCollectionLocally();
    }

    private void InitEvents() {
        // Paired with the unsubscribe in OnDestroy.
        ShowInPartsListManager.instance.OnPartsSelected += OnPartsSelectedCallback;
        
        infoPanelViewer.OnAssemblyNameChanged += name =>
        {
            // Only spaces are stripped, so a name of three spaces becomes empty and is rejected.
            // The first selected object's name is reset from the snapshot and no command runs.
            if (string.IsNullOrEmpty(name.Replace(" ", "")))
            {
                selectedObjects[0].ThisInteractableObject.Name = originalMetaDatas[selectedObjects[0].ThisInteractableObject.GameobjectGUID].Name;
                return;
            }
            // Each panel edit builds a new command over the current selection and snapshot and
            // runs it through Execute.
            new ChangeAssemblyNameCommand(name, selectedObjects, infoPanelViewer, originalMetaDatas).Execute();
        };

        infoPanelViewer.OnCatalogNumberChanged += number =>
        {
            new ChangeCatalogNumberCommand(number, selectedObjects, infoPanelViewer, originalMetaDatas).Execute();
        };

        infoPanelViewer.OnIsItSparePartChanged += isItSparePart =>
        {
            new ChangeIsItSparePartCommand(isItSparePart, selectedObjects, infoPanelViewer, originalMetaDatas).Execute();
        };

        infoPanelViewer.OnAdditionalInformationChanged += info =>
        {
            new ChangeAdditionalInformationCommand(info, selectedObjects, infoPanelViewer, originalMetaDatas).Execute();
        };

        infoPanelViewer.OnVisibilityTypeChanged += (visibilityType) =>
        {
            // Visibility changes take no snapshot, unlike the metadata commands above.
            new ChangeVisibilityTypeCommand(visibilityType, selectedObjects, infoPanelViewer).Execute();
        };

        savePartsCatalogComponentEvent += SavePartsCatalogComponentEvent;

        onCloseEditorButtonPressEvent += warningBeforeClosingViewer.OpenPanel;

        infoPanelViewer.OnGroupAssemblyButtonPressed += () =>
        {
            // With nothing selected, there is nothing to group.
            if (selectedObjects.Count == 0) return;

            // The first selected part decides the new state for all of them. Its grouped flag is
            // inverted, and a part with no catalog entry yet is grouped.
            if (PartsCatalogLists.DataCollection.ContainsKey(selectedObjects[0].interactable.ObjectData.GameobjectGUID))
            {
                new ChangeGropeStateCommand(
                    !PartsCatalogLists.DataCollection[selectedObjects[0].interactable.ObjectData.GameobjectGUID]
                        .ViewData.IsGrouped, selectedObjects, infoPanelViewer).Execute();
            }
            else
            {
                new ChangeGropeStateCommand(true, selectedObjects, infoPanelViewer).Execute();
            }
        };

        // This exits and clears the cached collection without uploading anything, unlike the save
        // paths.
        onCloseWithoutSavingEvent.Connect(this, () =>
        {
            exitDigitalTwinEvent.Invoke();
            PartsCatalogLists.ClearCashedDataCollection();
        });

        saveConfirmationViewer.OnContinueButtonPressed += saveConfirmationViewer.HidePanel;
        // The close button exits directly, with no further save.
        saveConfirmationViewer.OnCloseEditorButtonPressed += exitDigitalTwinEvent.Invoke;
    }

    private void OnPublish() {
        saveConfirmationViewer.HidePanel();
    }

    private void OnPublishFailed() {
        saveConfirmationViewer.HidePanel();
        ToastManager.ShowInstantly("Publish failed, check your internet connection or try again.", 2);
    }

    private void SavePartsCatalogComponentEvent(bool closeEditorAfterSuccess) {
        if (closeEditorAfterSuccess)
        {
            SaveChangesAndCloseEditor();
        }
        else
        {
            SaveChanges();
        }
    }

    /// <summary>
    /// Exit is invoked right after the upload starts, without waiting for its callbacks. On failure
    /// the collection is saved locally, so the edits stay in the local cache.
    /// </summary>
    private void SaveChangesAndCloseEditor() {
        saveConfirmationViewer.ShowPanel(true);
        PartsCatalogLists.UpdatePartsCatalogData(ApplicationConfig.DigitalTwinIdentifier, 
            () =>
            {
                // Success clears both cached copies.
                PartsCatalogLists.ClearCashedFPC();
                PartsCatalogLists.ClearCashedDataCollection();
                ToastManager.Show("Your changes have been saved.");
            }, diff =>
        {
            ToastManager.Show("Failed to save your changes.");
            SaveLocally();
        });

        exitDigitalTwinEvent.Invoke();
    }

    /// <summary>
    /// Runs the same upload as SaveChangesAndCloseEditor but keeps the editor open. The
    /// confirmation panel is shown with true while uploading, shown with false on success, and
    /// hidden on failure.
    /// </summary>
    public void SaveChanges() {
        saveConfirmationViewer.ShowPanel(true);
        PartsCatalogLists.UpdatePartsCatalogData(ApplicationConfig.DigitalTwinIdentifier,
            () =>
            {
                PartsCatalogLists.ClearCashedFPC();
                PartsCatalogLists.ClearCashedDataCollection();
                saveConfirmationViewer.ShowPanel(false);
            }, diff =>
        {
            saveConfirmationViewer.HidePanel();
            ToastManager.Show("Failed to upload your changes");
            SaveLocally();
        });
    }

    private void InitPartsCatalogEditorWindow()
    {
        SceneRefs.instance.mainProcedurePanel.gameObject.SetActive(false);
        if (ShowInPartsListManager.instance)
            ShowInPartsListManager.instance.CloseUI(true, false);

        // Undo history is cleared before the list opens and again in OnDestroy, so commands from
        // outside this editor session are dropped.
        UndoRedoManager.TryToClear();

        OpenPartsList();

        // The value is only assigned when it is not already true.
        if (!isDigitalTwinEditorOpen.Value)
        {
            isDigitalTwinEditorOpen.Value = true;
        }
    }

    private void Update() {
        // Retries every frame until the root canvas is found; after that, the check does no work.
        if (partsListAndSubsystemCanvas == null)
        {
            RectTransform rect = (RectTransform) SceneRefs.instance.partsListAndSubsystems.transform;
            partsListAndSubsystemCanvas = rect.GetRootCanvas();
        }
    }

    private void OpenPartsList() {

        // The list setup waits until both managers exist, then loads all scene managers one frame
        // later.
        Functions.instance.ExecuteByCondition(delegate () { return ShowInPartsListManager.instance != null && SceneObjectsListManager.Instance != null; }, delegate ()
        {
            ShowInPartsListManager.instance.gameObject.SetActive(true);
            ShowInPartsListManager.instance.highlightedColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.DARK_GREY).Normal.Color;
            ShowInPartsListManager.instance.highLightOnHover = false;

            //Load all current parts from scene into stackpanel
            Functions.instance.CallInXFrames(SceneObjectsListManager.Instance.SceneObjectsLoader.GetAllSceneManagers, 1);
        }, 20);

        Functions.instance.ExecuteByCondition(() => SceneRefs.instance != null,
            () =>
            {
                // Configures the panel for editing: subsystems and list switching off, the parts
                // list panel open and titled for the editor.
                SceneRefs.instance.partsListAndSubsystems.EnableSubsystems(false, true);
                SceneRefs.instance.partsListAndSubsystems.SetEditingState(true);
                SceneRefs.instance.partsListAndSubsystems.OpenPartsListPanel();
                SceneRefs.instance.partsListAndSubsystems.EnableSwitchLists(false);
                SceneRefs.instance.partsListAndSubsystems.SetPartsCatalogListToggleTitle("Parts Catalog Editor");
            }, 20);

        // Colors are read now and applied once SceneObjectsListManager exists.
        var selected = SceneObjectListItem.selectedColor;
        var parentSelected = SceneObjectListItem.parentSelectedColor;
        Functions.instance.ExecuteByCondition(() => SceneObjectsListManager.Instance != null,
            () => SceneObjectsListManager.Instance.SetColors(selected, parentSelected), 20);
    }



    /// <summary>
    /// Work is deferred by two nested single-frame delays. The outer one replaces the selection and
    /// clears the snapshot, and the inner one builds the panel data.
    /// </summary>
    private void OnPartsSelectedCallback(List<InteractableObjectHolder> selectedItems) {
        Functions.instance.CallInXFrames(() =>
        {
            // A null list clears the panel and leaves the previous selection and snapshot
            // untouched.
            if (selectedItems == null)
            {
                Debug.LogWarning("Selected items is null, unselecting all parts");
                OnNoSelectedParts();
                return;
            }

            selectedObjects = new List<InteractableObjectHolder>(selectedItems);
            originalMetaDatas.Clear();

            Functions.instance.CallInXFrames(() =>
            {
                var collectedData = selectedItems.Select(item =>
                {
                    // Data is looked up by the interactable's Identifier. A part without a catalog
                    // entry gets data from CreateDataFromInteractable, and a null collection is
                    // first replaced by an empty one.
                    string identifier = item.interactable.Identifier;

                    if (PartsCatalogLists.DataCollection == null)
                    {
                        PartsCatalogLists.DataCollection = new Dictionary<string, PartsCatalogItemData>();
                    }
                    PartsCatalogItemData data;
                    if (PartsCatalogLists.DataCollection.ContainsKey(identifier))
                    {
                        data = PartsCatalogLists.DataCollection[identifier];
                    }
                    else
                    {
                        data = PartsCatalogLists.CreateDataFromInteractable(identifier, item.interactable);
                    }
                    // Each pair carries the part's data and whether it has children, which only
                    // the single-selection draw uses.
                    return (data, item.HasChildren);
                }).ToList();   
           

                if (collectedData.Count == 0)
                {
                    OnNoSelectedParts();
                    return;
                }

                // The snapshot is keyed by GameobjectGUID, the key the commands use. It copies
                // four fields into a new object, so later edits to the part leave it unchanged.
                foreach (var obj in selectedObjects)
                {
                    InteractableObject.InteractibleObjectData data = obj.ThisInteractableObject;
                    originalMetaDatas[data.GameobjectGUID] =
                        new InteractableObject.InteractibleObjectData(){AdditionalInformation =  data.AdditionalInformation, IsSparePart = data.IsSparePart, Name = data.Name, Number = data.Number};
                }

                // Clearing first stops handlers from earlier selections from stacking up on the
                // panel.
                infoPanelViewer.ClearUpdateEvents();

                // Only a single selection gets live name and number handlers. They write straight
                // to the first selected object and refresh the list, without a command.
                if (collectedData.Count == 1)
                {
                    infoPanelViewer.OnAssemblyNameUpdated += val =>
                    {
                        selectedObjects[0].ThisInteractableObject.Name = val; 
                        SceneObjectsListManager.Instance.Refresh();
                    };

                    infoPanelViewer.OnCatalogNumberUpdated += val =>
                    {
                        selectedObjects[0].ThisInteractableObject.Number = val;
                        SceneObjectsListManager.Instance.Refresh();
                    };
                    StartCoroutine(OnPartSelected(collectedData[0]));
                }
                else
                {
                    StartCoroutine(OnPartsSelected(collectedData.Select(data => data.Item1).ToList()));
                }
            }, 1);
        }, 1);
    }

    private void OnNoSelectedParts() {
        infoPanelViewer.OnNoPartsSelected();
    }

    private IEnumerator OnPartSelected((PartsCatalogItemData, bool) data) {
        // Waits for any redraw in progress so two draws do not overlap.
        yield return new WaitWhile(() => infoPanelViewer.IsRedrawing);
        
        infoPanelViewer.DrawSingleSelected(data.Item1, data.Item2, this);
    }

    private IEnumerator OnPartsSelected(List<PartsCatalogItemData> itemsData) {
        yield return new WaitWhile(() => infoPanelViewer.IsRedrawing);
        
        // Each shared value is null when the items disagree.
        infoPanelViewer.DrawMultiSelected(itemsData.Count, GetSharedIsItSparePart(itemsData),
            GetSharedAdditionalInfo(itemsData), GetSharedVisibility(itemsData), GetSharedAssemblyName(itemsData), GetSharedCatalogId(itemsData), this);
    }

    /// <summary>
    /// Returns the first item's visibility when every item has the same one, and null otherwise or
    /// for an empty list. For visibilities A, A, B, the loop hits B at index 2 and returns null.
    /// </summary>
    private PartsCatalogViewData.VisibilityType? GetSharedVisibility(List<PartsCatalogItemData> itemsData)
    {
        PartsCatalogViewData.VisibilityType? firstValue = itemsData.Count > 0
                ? itemsData[0]?.ViewData.Visibility
                : null;


        for (int i = 1; i < itemsData.Count; i++)
        {
            if (firstValue != itemsData[i].ViewData.Visibility)
            {
               return null;
            }
        }

        return firstValue;
    }

    private string GetSharedAdditionalInfo(List<PartsCatalogItemData> itemsData)
    {
        string firstValue = itemsData.Count > 0

            ? itemsData[0]?.MetaData.AdditionalInformation
            : null;


        // The loop starts at 1, so a single item returns its own text unchanged.
        for (int i = 1; i < itemsData.Count; i++)
        {
            if (firstValue != itemsData[i].MetaData.AdditionalInformation)
            {
                return null;
            }
        }

        return firstValue;
    }

    private string GetSharedCatalogId(List<PartsCatalogItemData> itemsData)
    {
        // For catalog IDs "7", "7", the loop finds no difference and returns "7". The ?. only
        // covers a null first item.
        string firstValue = itemsData.Count > 0

            ? itemsData[0]?.MetaData.CatalogID
            : null;


        for (int i = 1; i < itemsData.Count; i++)
        {
            if (firstValue != itemsData[i].MetaData.CatalogID)
            {
                return null;
            }
        }

        return firstValue;
    }

    private string GetSharedAssemblyName(List<PartsCatalogItemData> itemsData)
    {
        // Applies the same first-value-or-null rule to AssemblyName, comparing strings by value.
        string firstValue = itemsData.Count > 0

            ? itemsData[0]?.MetaData.AssemblyName
            : null;


        for (int i = 1; i < itemsData.Count; i++)
        {
            if (firstValue != itemsData[i].MetaData.AssemblyName)
            {
                return null;
            }
        }

        return firstValue;
    }


    private bool? GetSharedIsItSparePart(List<PartsCatalogItemData> itemsData)
    {
        // Uses a lifted bool? comparison: true against false differs and yields null, while two
        // nulls count as equal.
        bool? firstValue = itemsData.Count > 0
            ? itemsData[0]?.MetaData.IsItSparePart
            : null;


        for (int i = 1; i < itemsData.Count; i++)
        {
            if (firstValue != itemsData[i].MetaData.IsItSparePart)
            {
                return null;
            }
        }
        return firstValue;
    }

    private void OnDestroy() {
        // Undo history is cleared first, before the flags and handlers the commands rely on are
        // torn down.
        UndoRedoManager.TryToClear();

        isEditingPartsCatalog.Value = false;
        PartsCatalogLists.AreGroupsInteractable = false;

        // Singletons may already be gone when this runs, so each is checked before use.
        if (ShowInPartsListManager.instance != null)
        {
            ShowInPartsListManager.instance.IsEditingPartsCatalog = false;
            ShowInPartsListManager.instance.OnPartsSelected -= OnPartsSelectedCallback;
        }

        if (SceneObjectsListManager.Instance != null)
        {
            SceneObjectsListManager.Instance.SetEditingState(false);
            SceneObjectsListManager.Instance.ResetColors();
        }

        UninitiateEvents();

        isDigitalTwinEditorOpen.Value = false;
        onImportClickedEvent -=OnImportClicked;
        // Deletes the import command folder and everything in it.
        ClearImportCommandsDirectory();

        // An import that is still referenced is cancelled through UndoRedoManager, but only if
        // that manager still exists.
        if (runningImportCommand != null && UndoRedoManager.HasInstance)
            UndoRedoManager.Instance.Cancel(runningImportCommand);

        digitalTwinPublishSuccessEvent -= OnPublish;
        digitalTwinPublishFailEvent -= OnPublishFailed;
    }

    private void UninitiateEvents() {
        onCloseEditorButtonPressEvent -= warningBeforeClosingViewer.OpenPanel;
        savePartsCatalogComponentEvent -= SavePartsCatalogComponentEvent;
    }

    private void ClearImportCommandsDirectory() {
        // The recursive flag removes files and subfolders. A missing folder is skipped.
        if (Directory.Exists(ImportCommandsFilesPath)) Directory.Delete(ImportCommandsFilesPath, true);
    }
}
