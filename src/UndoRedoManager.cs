/*
 * Keeps the global undo and redo history of executed commands and drives it from keyboard
 * shortcuts. Commands arrive through Do after running and move between the two stacks on Undo and
 * Redo. Each move raises OnCommandExecuted with the command's type, its data, and true when done
 * or false when undone. Ctrl or Cmd with Z or Y steps once on press and repeats with shrinking
 * delays while held. Every scene load clears the history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UndoRedoManager : SingletonMonoBehavior<UndoRedoManager>, IApplicationExistenceLifeCycle
{
    public event Action OnExcecution;
    public event Action<Type, object, bool> OnCommandExecuted;

    private Stack<URBaseCommand> UndoStack = new Stack<URBaseCommand>();
    private Stack<URBaseCommand> RedoStack = new Stack<URBaseCommand>();

    private Coroutine holdingButtonCoroutine;
    private bool isHoldingButton = false;
    private bool isHoldUndo = false;
    /// <summary>
    /// Only TryToClear reads this; scene loads call Clear directly.
    /// </summary>
    public static bool PreventClear { private get; set; }

    #region Public Static
    
    public static List<URBaseCommand> GetUndoStackAsList()
    {
        if (!HasInstance) return new List<URBaseCommand>();

        // Stacks enumerate top first, so the reversed list runs oldest to newest.
        return Instance.UndoStack.Reverse().ToList();
    }

    public static List<URBaseCommand> GetRedoStackAsList()
    {
        if (!HasInstance) return new List<URBaseCommand>();

        return Instance.RedoStack.Reverse().ToList();
    }

    public static void TrySetRedoStack(Stack<URBaseCommand> redoStack)
    {
        if (!HasInstance) return;

        // The given stack object itself becomes the redo history, so the next Do empties the
        // caller's stack too.
        Instance.RedoStack = redoStack;
    }

    #endregion
    
    #region Public

    /// <summary>
    /// Only the top command's own check counts, so one blocking command stops undo for everything
    /// beneath it.
    /// </summary>
    public bool CanUndo => UndoStack.Count > 0 && UndoStack.Peek().CanUndo();
    public bool CanRedo => RedoStack.Count > 0 && RedoStack.Peek().CanRedo();

    public void Do(URBaseCommand command)
    {
        Debug.Log("Execute " + command.GetType().Name + " command.");

        UndoStack.Push(command);
        // A new action makes the undone branch unreachable, so the redo history is dropped.
        RedoStack.Clear();

        OnExcecution?.Invoke();
        OnCommandExecuted?.Invoke(command.GetType(), command.GetData(), true);
    }

    public void Cancel(URBaseCommand command)
    {
        // Only a command that cannot be undone is cancelled and removed from the undo stack; any
        // other is left in place.
        if (command.CanUndo())
        {
            return;
        }

        command.Cancel();
        // A stack enumerates top first, so the rest is reversed before it is pushed back in.
        UndoStack = new Stack<URBaseCommand>(UndoStack.Where(c => c != command).Reverse());
    }

    public void Undo()
    {
        if(!CanUndo)
        {
            return;
        }

        URBaseCommand command = UndoStack.Pop();
        Debug.Log("Undo " + command.GetType().Name + " command.");

        command.Undo();
        RedoStack.Push(command);

        OnCommandExecuted?.Invoke(command.GetType(), command.GetData(), false);
    }

    public void Redo()
    {
        if (!CanRedo)
        {
            return;
        }

        URBaseCommand command = RedoStack.Pop();
        Debug.Log("Redo " + command.GetType().Name + " command.");

        command.Do();
        UndoStack.Push(command);

        OnCommandExecuted?.Invoke(command.GetType(), command.GetData(), true);
    }

    public void Clear()
    {
        while (UndoStack.Count > 0)
        {
            // Commands that cannot be undone are cancelled before they are dropped; the rest are
            // simply popped.
            if (!UndoStack.Peek().CanUndo())
            {
                UndoStack.Pop().Cancel();
                continue;
            }

            UndoStack.Pop(); 
        }

        RedoStack.Clear();
    }

    public static void TryToClear()
    {
        if (PreventClear) return;

        if (Instance != null)
        {
            Instance.Clear();
        }
    }

    #endregion

    #region Private

    private bool ControlIsPressed => Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.RightCommand);
    
    private void Start()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Clear();
        };
    }

    private void Update()
    {
        CheckInputs(KeyCode.Z, KeyCode.Y);
    }

    private bool StoppedHoldingUndo(KeyCode undo)
    {
        return Input.GetKeyUp(undo) && isHoldUndo;
    }

    private bool StoppedHoldingRedo(KeyCode redo)
    {
        return Input.GetKeyUp(redo) && !isHoldUndo;
    }

    private void CheckInputs(KeyCode undo, KeyCode redo)
    {
        // isHoldUndo records which key the current hold uses, so only releasing that key ends it.
        if (StoppedHoldingUndo(undo) || StoppedHoldingRedo(redo))
        {
            isHoldingButton = false;
        }

        // While a hold is running, key presses are ignored so that the coroutine alone repeats the
        // action.
        if (!ControlIsPressed || isHoldingButton) return;

        if (Input.GetKeyDown(undo))
        {
            Undo();
        }
        else if(Input.GetKeyDown(redo))
        {
            Redo();
        }
        else if (Input.GetKey(undo))
        {
            StartHoldUndo();
        }
        else if (Input.GetKey(redo))
        {
            StartHoldRedo();
        }
    }

    private void StartHoldUndo()
    {
        // Only one repeat loop runs at a time; switching keys stops the previous one.
        if (holdingButtonCoroutine != null)
        {
            StopCoroutine(holdingButtonCoroutine);
        }

        holdingButtonCoroutine = StartCoroutine(ContinuousUndo());
    }
    private void StartHoldRedo()
    {
        if (holdingButtonCoroutine != null)
        {
            StopCoroutine(holdingButtonCoroutine);
        }

        holdingButtonCoroutine = StartCoroutine(ContinuousRedo());
    }

    private System.Collections.IEnumerator ContinuousUndo()
    {
        isHoldUndo = true;

        yield return ContinuousAction(Undo, KeyCode.Z);
    }

    private System.Collections.IEnumerator ContinuousRedo()
    {
        isHoldUndo = false;

        yield return ContinuousAction(Redo, KeyCode.Y);
    }

    private System.Collections.IEnumerator ContinuousAction(Action command, KeyCode key)
    {
        isHoldingButton = true;

        float time = 0.5f;
        float t = 0;
        
        while (Input.GetKey(key) && ControlIsPressed)
        {
            // Releasing the tracked key clears isHoldingButton in CheckInputs, which ends the loop
            // here.
            if (!isHoldingButton)
            {
                yield break;
            }

            yield return new WaitForSeconds(time);
            // t grows by itself plus 0.05, clamped to 1, giving 0.05, 0.15, 0.35, 0.75 and 1.55,
            // so the waits are 0.5, then 0.191, 0.173, 0.137 and 0.065 seconds, and 0.02 from then
            // on.
            t += Mathf.Clamp01(t + 0.05f);

            if (Input.GetKey(key) && ControlIsPressed)
            {
                command();
            }

            time = Mathf.Lerp(.2f, .02f, t);
        }

        isHoldingButton = false;
        holdingButtonCoroutine = null;
    }

    #endregion
}
