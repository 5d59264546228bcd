/*
 * Imports a parts list spreadsheet into the parts catalog as an undoable command backed by files.
 * Validate parses the file and checks its header row. The first Do exports current scene data to a
 * backup spreadsheet on the main thread, then applies the imported rows on a worker task; a later
 * Do re-applies the saved import-state file instead. Undo saves the current state as that file if
 * it is absent, then applies the backup. doneWithImport ends the loading toast and gates CanUndo
 * and CanRedo, and UI and scene work is posted to the main thread through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using SELVEVIK_Battlehub.Dispatcher;
using MaterialUI;
using UnityEngine;

public class ImportPartsListCommand : URBaseCommand
{
    /// <summary>
    /// Shared across instances. Each constructor bumps it, so every command gets its own index for
    /// its file names.
    /// </summary>
    private static int count;
    private readonly Action<bool> onCommandDone;
    private int myIndex;
    private string path;
    private bool doneWithImport = true;
    private bool failed;
    /// <summary>
    /// True until the first completion, so the first Do reports with a popup and later undo or redo
    /// runs report with a toast.
    /// </summary>
    private bool isPerformingDo = true;

    private float updateDataProgress;
    private string finishImportMessage;

    /// <summary>
    /// Zero-based index of the last header column, so a header of eight names gives 7. Rows are
    /// keyed by this column.
    /// </summary>
    private int excelIdentifierIndex =>
        SceneObjectsListManager.PartListExcelHeader.Length - 1; // the last column is usually the identifier 
    

    private ScriptableEventInvoker<LoadingToastRequestData> onLoadingRequestEvent;
    private ScriptableEventInvoker<string, string, Action> openMessagePopupEvent;

    private List<string[]> importedData;

    public bool IsDone => doneWithImport;

    private string myImportFileName => string.Format("import_{0}", myIndex);
    private string importBackupFileName => string.Format("import_{0}_backup", myIndex);
    /// <summary>
    /// For the third command built, the files are import_3_backup.xlsx and import_3.xlsx under
    /// ImportCommandsFilesPath.
    /// </summary>
    private string backupExportPath => Path.Combine(PartsCatalogEditor.ImportCommandsFilesPath, importBackupFileName) + ".xlsx";
    private string importStatePath => Path.Combine(PartsCatalogEditor.ImportCommandsFilesPath, myImportFileName) + ".xlsx";

    private bool isBackupExists => File.Exists(backupExportPath);
    private bool isImportFileExists => File.Exists(importStatePath);

    public ImportPartsListCommand(string path, ScriptableEventInvoker<LoadingToastRequestData> onLoadingRequestEvent, ScriptableEventInvoker<string, string, Action> openMessagePopupEvent, Action<bool> onCommandDone)
    {
        this.path = path;
        // Pre-increments the static counter and stores it, so the first command built gets index
        // 1.
        myIndex = count = ++count;

        this.onCommandDone = onCommandDone;
        this.onLoadingRequestEvent = onLoadingRequestEvent;
        this.openMessagePopupEvent = openMessagePopupEvent;
    }

    public override async Task<bool> Validate()
    {
        cancellationTokenSource = new CancellationTokenSource();

        StartCommandRun("Validating file ...", PartsListExcelHandler.GetProgress);

        // The callback stores the parsed rows, and row 0 is expected to be the header.
        await ImportParts(path, objectsList => { importedData = objectsList; });

        if (CheckForCancel())
        {
            return false;
        }

        if (importedData == null || importedData.Count == 0)
        {
            InvokeOnMainThread(() => { ShowPopupMessage("Import Failed", "Empty file was uploaded"); });
            
            // Cleanups deletes any backup and sets doneWithImport, which closes the toast.
            Cleanups();
            return false;
        }

        // Extra trailing columns pass this check; only a first row shorter than the header fails.
        if (importedData[0].Length < SceneObjectsListManager.PartListExcelHeader.Length)
        {
            
            InvokeOnMainThread(() => { ShowPopupMessage("Import Failed", "Wrong file format - missing columns"); });
            
            Cleanups();
            return false;
        }

        
        // The indexed Where pairs each header name with the cell in the same column of the first
        // row, so any mismatch rejects the file.
        if (SceneObjectsListManager.PartListExcelHeader.Where((text, col) => importedData[0][col] != text).Any())
        {
            
            InvokeOnMainThread(() => { ShowPopupMessage("Import Failed", "Wrong file format - wrong columns order"); });
            
            Cleanups();
            return false;
        }

        return true;
    }

    private void InvokeOnMainThread(Action a)
    {
        Dispatcher.Current.BeginInvoke(a);
    }

    private void CallImportUndoOnMainThread(List<string[]> objectsList)
    {
        InvokeOnMainThread(() => { ImportUndoCallback(objectsList); });
    }

    public override async void Do()
    {
        try
        {
            CheckForCancel();
            
            updateDataProgress = 0;
            // With no backup yet, this is the first run. The current data is exported as the
            // backup and also passed as originalData, so rows absent from the catalog but present
            // in the scene export can still be added. Otherwise this is a redo, and the saved
            // import-state rows are applied with no original data.
            if (!isBackupExists)
            {
                StartCommandRun("Importing...", () => updateDataProgress);
                finishImportMessage = "Import";

               

                // Export reads the scene, so it runs on the main thread; the row update then moves
                // to a worker task.
                ExportBackupOnMainThread(importBackupFileName, currentData => { Task.Run(() => ImportDoCallback(importedData, currentData)); });
            }
            else
            {
                cancellationTokenSource = new CancellationTokenSource();
                StartCommandRun("Redo Import...");
                finishImportMessage = "Redo Import";
                ImportAsync(importStatePath, importedData => { Task.Run(() => ImportDoCallback(importedData)); });
            }

            CheckForCancel();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            failed = true;
            OnImportDone();
        }
    }

    private async Task ImportAsync(string path, Action<List<string[]>> callback)
    {
        await Task.Run(() => ImportParts(path, callback));
    }

    private void ExportBackupOnMainThread(string path, Action<List<string[]>> callback)
    {
        // Export gets a file name here, not a path. It passes the name with
        // ImportCommandsFilesPath to the exporter and returns the exported rows.
        InvokeOnMainThread(() => { callback(Export(path)); });
    }

    private bool CheckForCancel()
    {
        // On a requested cancel, it runs the cleanup and toast in OnCancel before returning true.
        if (cancellationToken.IsCancellationRequested)
        {
            OnCancel();
            return true;
        }

        return false;
    }

    public override async void Undo()
    {
        try
        {
            if (isBackupExists)
            {
                cancellationTokenSource = new CancellationTokenSource();
                StartCommandRun("Undo Import...");
                finishImportMessage = "Undo Import";
                // The current state is written to the import-state file only once, so a later redo
                // can bring it back.
                if (!isImportFileExists)
                {
                    Export(myImportFileName);
                }
                // Rows read from the backup are applied on the main thread with no original data,
                // so only identifiers already in the catalog are updated.
                ImportAsync(backupExportPath, CallImportUndoOnMainThread);

                cancellationToken.ThrowIfCancellationRequested();
            }
            else
            {
                Debug.LogError(string.Format("No backup file exists for Import command {0}", myIndex));
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            failed = true;
            OnImportDone();
        }
    }


    private void StartCommandRun(string notificationMessage, Func<float> progressFunc = null)
    {
        doneWithImport = false;
        // The toast stays until doneWithImport turns true, and its cancel action calls Cancel.
        onLoadingRequestEvent.Invoke(new LoadingToastRequestData()
        {
            Message = notificationMessage,
            EndCondition = () => doneWithImport,
            ProgressFunc = progressFunc,
            OnCancel = Cancel
        });
    }

    protected override void OnCancel()
    {
        Cleanups();
        ToastManager.Show("Action was canceled");
    }

    private void Cleanups()
    {
        // Removing the backup makes CanUndo false, and a later Do takes the first-run path again.
        if (isBackupExists)
            File.Delete(backupExportPath);
        PartsListExcelHandler.ExcelCancellationTokenSource.Cancel();
        doneWithImport = true;
    }

    private async void ImportUndoCallback(List<string[]> objectsList)
    {
        await UpdateDataCollection(objectsList);
        OnImportDone();
    }

    private async Task ImportDoCallback(List<string[]> objectsList, List<string[]> originalData = null)
    {
        OnImportDone(await UpdateDataCollection(objectsList, originalData));
    }

    /// <summary>
    /// Called from worker tasks or the main thread. A cancel ends it early, since the cleanup in
    /// OnCancel already sets doneWithImport.
    /// </summary>
    private void OnImportDone(List<int> failedRows = null)
    {
        if (CheckForCancel())
        {
            return;
        }

        doneWithImport = true;

        // Scene refresh, message, callback and state reset run together on the main thread. The
        // message reads failed before it is reset.
        InvokeOnMainThread(() =>
        {
            bool updateInteractableStatus = UpdateInteractableObjects();
            ShowFinishImportMessage(updateInteractableStatus, failedRows);;
            onCommandDone?.Invoke(!failed);
            importedData = null;
            failed = false;
            isPerformingDo = false;
        });
    }

    private void ShowPopupMessage(string title, string message)
    {
        openMessagePopupEvent.Invoke(title, message, null);
    }

    private void ShowFinishImportMessage(bool updateInteractableStatus, List<int> failedRows)
    {
        finishImportMessage += failed ? " failed" : " finished successfully";

        if (isPerformingDo)
        {
            // failedRows is null when OnImportDone was called without a list, as after an
            // exception, and the popup then says no data was imported.
            string message = failedRows == null ? "No data was imported" : BuildImportMessage(failedRows);
            ShowPopupMessage(finishImportMessage, message);
        }
        else
        {
            finishImportMessage += updateInteractableStatus ? "" : "\n(Some objects where not updated correctly)";
            ToastManager.Show(finishImportMessage);
        }
    }

    private string BuildImportMessage(List<int> failedRows)
    {
        // Counts exclude the header row. With 11 rows and failed rows 2, 3, 4 and 7, this reports
        // 6 out of 10.
        int totalRowsCount = importedData.Count - 1;
        int importFinishedSuccessfullyRowsCount = importedData.Count - 1 - failedRows.Count;
        string message = string.Format("{0} out of {1} parts where updated successfully.\n", importFinishedSuccessfullyRowsCount, totalRowsCount);

        if (failedRows.Count == 0)
        {
            return message;
        }

        message += "Failed to import rows:\n";
        for (int i = 0; i < failedRows.Count; i++)
        {
            bool add = false;
            message += failedRows[i];
            // Consecutive indices collapse into a range, so 2, 3, 4, 7 becomes the lines "2-4" and
            // "7". Indices are list positions, so 1 is the first row after the header.
            while (i < failedRows.Count - 1 && failedRows[i] + 1 == failedRows[i + 1])
            {
                i++;
                add = true;
            }

            if (add)
            {
                message += string.Format("-{0}", failedRows[i]);
            }

            message += "\n";
        }

        return message;
    }

    private async Task<List<int>> UpdateDataCollection(List<string[]> objectsList, List<string[]> originalData = null)
    {
        Dictionary<string, string[]> origDictionary = new Dictionary<string, string[]>();

        if (originalData != null)
        {
            // Keyed by the identifier column; a repeated identifier keeps the last row.
            originalData.ForEach(o => { origDictionary[o[excelIdentifierIndex]] = o; });
        }

        List<int> failedRows = new List<int>();

        // Starts at 1 to skip the header. A cancel stops the loop and returns the failures found
        // so far.
        for (int row = 1; row < objectsList.Count; row++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                break;
            }

            if (!RowDataValid(objectsList[row]))
            {
                failedRows.Add(row);
                continue;
            }

            string identifier;

            // Known catalog entries are updated in place. An unknown identifier found in the
            // original export is added only when some compared cell differs, and any other
            // identifier counts as failed. Unchanged rows are skipped without counting as failed.
            if (PartsCatalogLists.DataCollection.TryGetValue(objectsList[row][excelIdentifierIndex], out PartsCatalogItemData partsCatalogItemData))
            {
                UpdatePartsCatalogItemData(objectsList[row], partsCatalogItemData);
            }
            else if (origDictionary.TryGetValue(objectsList[row][excelIdentifierIndex], out string[] ogData))
            {
                if (!HasDataChanged(objectsList[row], ogData))
                {
                    continue;
                }

                identifier = objectsList[row][excelIdentifierIndex];

                PartsCatalogLists.AddDataToCollection(identifier, InteractableObject.Get(identifier));
                UpdatePartsCatalogItemData(objectsList[row], PartsCatalogLists.DataCollection[identifier]);
            }
            else
            {
                failedRows.Add(row);
            }

            // Progress is row over count, so with 11 rows, row 5 gives about 0.45 and the last row
            // gives 10/11.
            updateDataProgress = (float) row / objectsList.Count;
        }

        return failedRows;
    }

    private bool RowDataValid(string[] objects)
    {
        // Columns 3 and 5 must parse as bool, which accepts "true" or "false" in any case. Column
        // 6 must parse as a VisibilityType name or number, and names are matched case-sensitively.
        bool parsedVisibilityEnum = Enum.TryParse(objects[6], out PartsCatalogViewData.VisibilityType d);
        bool parsedAreLabelsEnabled = bool.TryParse(objects[5], out bool areLabelsEnabled);
        bool parsedIsItSparePart = bool.TryParse(objects[3], out bool isItSparePart);

        if (!parsedVisibilityEnum || !parsedAreLabelsEnabled || !parsedIsItSparePart)
        {
            Debug.LogError("Failed to parse data for " + objects[excelIdentifierIndex]);
            return false;
        }

        return true;
    }

    private void UpdatePartsCatalogItemData(string[] objects, PartsCatalogItemData item)
    {
        // Parse results are ignored here because rows reach this only after passing RowDataValid.
        Enum.TryParse(objects[6], out PartsCatalogViewData.VisibilityType visibilityType);
        bool.TryParse(objects[5], out bool areLabelsEnabled);
        bool.TryParse(objects[3], out bool isItSparePart);

        InteractableObject io = InteractableObject.Get(item.Identifier);
        item.MetaData.CatalogID = objects[2];
        // Grouping needs both the labels flag and children on the object's holder.
        item.ViewData.IsGrouped = areLabelsEnabled && io.HolderRef.HasChildren;
        item.ViewData.Visibility = visibilityType;
        item.MetaData.AdditionalInformation = objects[4];
        item.MetaData.IsItSparePart = isItSparePart;
        item.MetaData.AssemblyName = objects[1];
    }

    private bool UpdateInteractableObjects()
    {
        try
        {
            // An exception here is logged and becomes the "not updated correctly" note in the
            // toast.
            PartsCatalogLists.PopulateObjectsData(UIData.Instance.SceneData.MainModel);
        }
        catch (Exception e)
        {
            Debug.LogError("Failed to update interactable objects with error " + e.Message);
            return false;
        }

        return true;
    }

    private bool HasDataChanged(string[] objectData, string[] originalRow)
    {
        bool hasChanged = false;

        // Compares columns 1 up to the one before the identifier, leaving out column 0 and the
        // identifier itself.
        for (int i = 1; i < SceneObjectsListManager.PartListExcelHeader.Length - 1; i++)
        {
            if (HasCellChangedAndValid(objectData[i], originalRow[i], i))
            {
                hasChanged = true;
            }
        }

        return hasChanged;
    }

    private bool HasCellChangedAndValid(string cell, string originalCell, int column)
    {
        // Typed columns count as changed only when both cells parse and the values differ. So
        // "true" against "True", or an unparseable cell, is no change. Other columns use exact
        // string comparison.
        switch (column)
        {
            case 3: //IsItSparePart
                return bool.TryParse(cell, out bool isItSparePart) && bool.TryParse(originalCell, out bool isItSparePartOriginal) && isItSparePart != isItSparePartOriginal;
            case 5: //Visibility
                return bool.TryParse(cell, out bool areLabelsEnabled) && bool.TryParse(originalCell, out bool areLabelsEnabledOriginal) && areLabelsEnabled != areLabelsEnabledOriginal;
            case 6: //VisibilityType
                return Enum.TryParse(cell, out PartsCatalogViewData.VisibilityType vt) && Enum.TryParse(originalCell, out PartsCatalogViewData.VisibilityType vtOriginal) && vt != vtOriginal;
            default:
                return cell != originalCell;
        }
    }

    private static List<string[]> Export(string fileName)
    {
        // Hands the name and ImportCommandsFilesPath to the scene object exporter and returns its
        // rows.
        return SceneObjectsListManager.ExportInteractableObjects(RuntimeSceneManager.Instance.allSceneInteractableObjects, true, fileName, false, PartsCatalogEditor.ImportCommandsFilesPath);
    }

    public override bool CanUndo()
    {
        return doneWithImport && isBackupExists;
    }

    public override bool CanRedo()
    {
        return doneWithImport && isImportFileExists;
    }

    /// <summary>
    /// The body has no await, so the returned task is complete once the handler's ImportParts call
    /// returns.
    /// </summary>
    private static async Task ImportParts(string path, Action<List<string[]>> callback = null)
    {
        PartsListExcelHandler.ImportParts(path, callback);
    }
}
