/*
 * Snapshots the undo and redo lists of UndoRedoManager and later rebuilds them. RestoreCommands
 * clears the manager and re-executes each cached undo command in order, waiting for each to land
 * on the undo stack before starting the next. It then installs the cached redo list and drops the
 * cache. The exit event also drops the cache, so a restore after exit does nothing.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Digital Twin Editor Undo Redo Service")]
public class DigitalTwinEditorUndoRedoService : ScriptableObject
{
    [SerializeField] private ScriptableEventListener exitDigitalTwinEvent;
    
    private List<URBaseCommand> editorCachedUndoCommands;
    private List<URBaseCommand> editorCachedRedoCommands;

    private bool hasCacheCommands => (editorCachedUndoCommands?.Count > 0 || editorCachedRedoCommands?.Count > 0);

    private void OnEnable()
    {
        exitDigitalTwinEvent += OnExitDigitalTwin;
    }

    private void OnDisable()
    {
        exitDigitalTwinEvent -= OnExitDigitalTwin;
    }

    public void StoreCommands()
    {
        editorCachedUndoCommands = UndoRedoManager.GetUndoStackAsList();
        editorCachedRedoCommands = UndoRedoManager.GetRedoStackAsList();
    }

    public void RestoreCommands()
    {
        // Skipped when both lists are null or empty, so restoring without a prior store leaves the
        // manager untouched.
        if (hasCacheCommands)
            RestoreCommandsAsync().Forget();
    }

    private async UniTaskVoid RestoreCommandsAsync()
    {
        UndoRedoManager.TryToClear();

        foreach (var c in editorCachedUndoCommands)
        {
            // The size is recorded first so the wait can tell this command's push from entries
            // already there.
            var undoCountBefore = UndoRedoManager.GetUndoStackAsList().Count;
            c.Execute();
            await WaitForCommandExecutionToFinish(undoCountBefore);
        }
        
        // A Stack built from a list pushes items in list order, so the list's last item ends up on
        // top.
        UndoRedoManager.TrySetRedoStack(new Stack<URBaseCommand>(editorCachedRedoCommands));
        
        ClearCache();
    }

    /// <summary>
    /// Waits until this command is on the undo stack (it grew past undoCountBefore) and the top can
    /// be undone; an earlier command left on top does not count.
    /// </summary>
    private static UniTask WaitForCommandExecutionToFinish(int undoCountBefore)
    {
        // The wait also ends once the manager instance is gone, so the loop cannot stall after it
        // is destroyed.
        return UniTask.WaitUntil(() => !UndoRedoManager.HasInstance ||
                                       (UndoRedoManager.GetUndoStackAsList().Count > undoCountBefore && UndoRedoManager.Instance.CanUndo));
    }

    private void OnExitDigitalTwin()
    {
        if (hasCacheCommands)
            ClearCache();
    }

    private void ClearCache()
    {
        editorCachedUndoCommands.Clear();
        editorCachedRedoCommands.Clear();

        editorCachedUndoCommands = null;
        editorCachedRedoCommands = null;
    }
}
