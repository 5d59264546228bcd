/*
 * Base for undoable commands: Execute validates, runs Do, then hands the command to the undo
 * manager, while Cancel stops that hand-off through a shared token.
 */
using System.Threading;
using System.Threading.Tasks;

public abstract class URBaseCommand
{
    protected CancellationToken cancellationToken => cancellationTokenSource.Token;
    protected CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    public abstract void Do();
    public abstract void Undo();

    public async void Execute()
    {
        if (await Task.Run(Validate, cancellationTokenSource.Token))
        {
            Do();

            // A Cancel during Do keeps the command off the undo stack; with no manager present the
            // command still runs but is not recorded.
            if (!cancellationToken.IsCancellationRequested && UndoRedoManager.HasInstance)
            {
                UndoRedoManager.Instance.Do(this);
            }
        }
    }

    public void Cancel()
    {
        // OnCancel runs while the token is still uncancelled.
        OnCancel();
        cancellationTokenSource.Cancel();
    }

    public virtual async Task<bool> Validate() { return true; }
    public virtual bool CanUndo() { return true; }
    public virtual bool CanRedo() { return true; }
    public virtual object GetData() { return null; }
    protected virtual void OnCancel() { }
}
