/*
 * Viewer that draws Data and creates its Events lazily: the first GetEvents call builds the
 * object, then runs InitEvents to fill it.
 */
using UnityEngine;

public abstract class Viewer<Data, Events> : Viewer where Events : new()
{
    protected Events events;

    public abstract void Draw(Data data);

    protected abstract void InitEvents();

    public virtual Events GetEvents()
    {
        // When Events is a struct such as NoEvents this is never true, so the default value is
        // returned and InitEvents never runs.
        if(events == null)
        {
            events = new Events();
            InitEvents();
        }

        return events;
    }
}

public struct NoData { public static readonly NoData NONE = new NoData(); }
public struct NoEvents { public static readonly NoEvents NONE = new NoEvents(); }
