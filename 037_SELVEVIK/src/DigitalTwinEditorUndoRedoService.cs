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

    /// <summary>
    /// True when either cached list exists and is non-empty; null lists count as empty.
    /// </summary>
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
        if (hasCacheCommands)
            RestoreCommandsAsync().Forget();
    }

    /// <summary>
    /// Replays the cached undo commands in order, waiting for each to finish before the next.
    /// </summary>
    private async UniTaskVoid RestoreCommandsAsync()
    {
        UndoRedoManager.TryToClear();

        foreach (var c in editorCachedUndoCommands)
        {
            c.Execute();
            await WaitForCommandExecutionToFinish();
        }
        
        // The Stack constructor pushes in list order, so the list's last item ends on top.
        UndoRedoManager.TrySetRedoStack(new Stack<URBaseCommand>(editorCachedRedoCommands));
        
        ClearCache();
    }

    private static UniTask WaitForCommandExecutionToFinish()
    {
        // Also stops waiting if the manager is gone, so the loop cannot hang after teardown.
        return UniTask.WaitUntil(() => !UndoRedoManager.HasInstance || UndoRedoManager.Instance.CanUndo);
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
