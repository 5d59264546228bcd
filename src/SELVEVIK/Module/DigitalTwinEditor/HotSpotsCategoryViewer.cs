/*
 * An editor category for hot spots that holds a reference to an add-hotspot button.
 */
using UnityEngine;

namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class HotSpotsCategoryViewer : DigitalTwinEditorCategory
    {
        [SerializeField] private FrontlineButton addHotspotButton;
    }
}
