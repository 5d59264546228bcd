using System;
using System.Collections.Generic;

[Serializable]
public class InputFieldPrefab : UIPrefab<FrontlineInputField>
{
    /// <summary>
    /// Returns the data of the api event (if there is any).
    /// </summary>
    /// <returns> The event data of the api (if there is any). </returns>
    public override List<EventsData> GetEventsData() => new()
    {
        new EventsData("ValueChanged", nameof(FrontlineInputField.onValueChanged), "string", true)
    };

    protected override void Init()
    {
    }
}
