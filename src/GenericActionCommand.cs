/*
 * Wraps caller-supplied delegates as an undoable command, set up by chaining the fluent setters
 * before Execute. An unset do or undo delegate makes that step do nothing, and an unset predicate
 * counts as allowed.
 */
using System;

public class GenericActionCommand : URBaseCommand
{
    private Action doAction;
    private Action undoAction;
    private Func<bool> canRedoAction;
    private Func<bool> canUndoAction;

    /// <summary>
    /// Each setter returns this so calls chain; calling one again replaces the earlier delegate.
    /// </summary>
    public virtual GenericActionCommand OnDo(Action action)
    {
        doAction = action;
        return this;
    }

    public virtual GenericActionCommand OnUndo(Action action)
    {
        undoAction = action;
        return this;
    }

    public virtual GenericActionCommand CanRedo(Func<bool> action)
    {
        canRedoAction = action;
        return this;
    }

    public virtual GenericActionCommand CanUndo(Func<bool> action)
    {
        canUndoAction = action;
        return this;
    }

    public override void Do()
    {
        doAction?.Invoke();
    }

    public override void Undo()
    {
        undoAction?.Invoke();
    }

    public override bool CanUndo()
    {
        return canUndoAction == null || canUndoAction();
    }

    public override bool CanRedo()
	{
        return canRedoAction == null || canRedoAction();
    }
}
