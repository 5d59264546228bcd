using System.Collections.Generic;

/// <summary>
/// Exposes one "Click" event bound to FrontlineButton.clicked, with no argument type.
/// </summary>
[System.Serializable]
public class ButtonPrefab : UIPrefab<FrontlineButton>
{
    /// <summary>
    /// Returns the data of the api event (if there is any).
    /// </summary>
    /// <returns> The event data of the api (if there is any). </returns>
    public override List<EventsData> GetEventsData() =>new List<EventsData>
    {
        new("Click", nameof(FrontlineButton.clicked), "", false)
    };

    protected override void Init()
    {
    }
}
