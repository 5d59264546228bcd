using System.Collections.Generic;

[System.Serializable]
public class TogglePrefab : UIPrefab<FrontlineButton>
{
    /// <summary>
    /// Returns the data of the api event (if there is any).
    /// </summary>
    /// <returns> The event data of the api (if there is any). </returns>
    public override List<EventsData> GetEventsData() =>new()
    {
        new EventsData("ValueChanged", "onValueChanged", "bool", false)
    };

    protected override void Init()
    {
    }
}
