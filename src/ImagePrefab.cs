using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ImagePrefab : UIPrefab<FrontlineImage>
{
    /// <summary>
    /// Returns the data of the api event (if there is any).
    /// </summary>
    /// <returns> The event data of the api (if there is any). </returns>
    public override List<EventsData> GetEventsData() => Enumerable.ToList(System.Array.Empty<EventsData>());

    public override void ApplyStyle()
    {
        prefab.ApplyStyle();
    }

    protected override void Init()
    {
    }
}
