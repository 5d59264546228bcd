/*
 * Forwards evdarex progress to a Deferred<GameObject>: a value of 50 becomes 0.5, completion
 * reports 1, and each report is posted through the dispatcher with Message as its label.
 */
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.Dispatcher;
using UnityEngine;

public class CADImportProgressObserver : evdarex.Base_ProgressStatus.Observer
{
    public string Message { get; set; }

    private Deferred<GameObject> deferred;

    public CADImportProgressObserver(Deferred<GameObject> deferred)
    {
        this.SetAllNotifyingThreads();
        this.deferred = deferred;
    }

    public override void ChangedValue(evdarex.Base_ProgressStatus progress)
    {
        BroadcastProgress(progress.Value() / 100f);
    }

    public override void Completed(evdarex.Base_ProgressStatus x)
    {
        BroadcastProgress(1);
    }

    private void BroadcastProgress(float progress)
    {
        // Message is read when the posted call runs, not when it is queued, so a later change of
        // Message relabels reports still pending.
        Dispatcher.Current.BeginInvoke(() => deferred.BroadcastProgress(Message, progress));
    }
}
