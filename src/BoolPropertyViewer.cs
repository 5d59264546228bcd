/*
 * Binds a bool catalog property to a toggle: a user change stores the value, redraws without
 * notifying and raises OnValueChanged, while DrawAmbiguous shows the toggle off and leaves the
 * stored value alone.
 */
using UnityEngine;

public class BoolPropertyViewer : PartsCatalogPropertyViewer<bool>
{
    [SerializeField] private FrontlineButton sparePartToggle;

    void Start()
    {
        sparePartToggle.onValueChanged += OnSparePartsToggle;
    }
    
    private void OnSparePartsToggle(bool val)
    {
        value = val;
        DrawProperty(false);
        OnValueChanged?.Invoke(val);
    }

    protected override void DrawProperty(bool isValueNull)
    {
        sparePartToggle.SetIsOnWithoutNotify(!isValueNull && value);
    }

    public void DrawAmbiguous()
    {
        DrawProperty(true);
    }
}
