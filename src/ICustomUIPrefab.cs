/*
 * Declares a UI prefab that returns its event data and applies a style.
 */
using System.Collections.Generic;

public interface ICustomUIPrefab
{
    List<EventsData> GetEventsData();
    void ApplyStyle();
}
