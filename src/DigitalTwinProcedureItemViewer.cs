/*
 * Renders one procedure-tree entry as a label and a folder or procedure icon. It shows the entry's
 * name as a left-side tooltip when a pointer enters or MRTK focus begins, passing the 0.75
 * constant along.
 */
using Microsoft.MixedReality.Toolkit.Input;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class DigitalTwinProcedureItemViewer : Viewer<DigitalTwinProcedureItemData, NoEvents>,
    IPointerEnterHandler, IMixedRealityFocusHandler
{
    [SerializeField] private FrontlineIcon icon;
    [SerializeField] private FrontlineText name;
    private const float secondsBeforeTooltip = 0.75f;
    private RectTransform rectTransform;
    protected override void OnAwake()
    {
        // The RectTransform is looked up once and anchors every tooltip; TryGetComponent leaves it
        // null when none is attached.
        TryGetComponent(out rectTransform);
        base.OnAwake();
    }

    #region Unity
    public override void Draw(DigitalTwinProcedureItemData data)
    {
        gameObject.name = data.Name;
        // The label text is also what the tooltips show, so they reflect the most recent Draw.
        name.text = data.Name;
        icon.Icon = data.IsFolder ? AppIcons.Type.Folder : AppIcons.Type.Procedure;
        icon.ApplyStyle();
    }
    #endregion

    protected override void InitEvents()
    {
        //NA
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        FrontlineToolTipManager.Show(name.text, rectTransform, secondsBeforeTooltip, ToolTipData.Direction.Left);
    }

    public void OnFocusEnter(FocusEventData eventData)
    {
        // Focus entry passes an extra true argument that the pointer path does not.
        FrontlineToolTipManager.Show(name.text, rectTransform, secondsBeforeTooltip, ToolTipData.Direction.Left, true);

    }

    public void OnFocusExit(FocusEventData eventData)
    {
        //NA
    }
}
