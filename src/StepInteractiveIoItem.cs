/*
 * UI row for one InteractiveIO. Init shows the action name and, for Bool values, reveals a toggle
 * and syncs it; toggle changes are written straight to the InteractiveIO. OnRemove asks the owning
 * StepInteractiveIoList to drop the row by ListId.
 */
using UnityEngine;
using SELVEVIK.Data;
using UnityEngine.UI;
using TMPro;

public class StepInteractiveIoItem : MonoBehaviour
{
    public Text InteractiveIOName;
    public InteractiveIO InteractiveIoRef;
    public int ListId;
    public StepInteractiveIoList ListManager;
    public GameObject ToggleParent;
    public Toggle InteractionToggle;

    public void OnToggleChange(bool state)
    {
        InteractiveIoRef.InteractionBoolValue = state;
    }

    public void Init(InteractiveIO data, int id)
    {
        InteractiveIoRef = data;
        ListId = id;
        InteractiveIOName.text = InteractiveIoRef.ActionName;
        // Only Bool has a control here; Number, Texture and any other type show just the name.
        switch (InteractiveIoRef.InteractionValueType)
        {
            case InteractionValueTypeEnum.Bool:

                // Without a toggle reference, the toggle parent stays in its prefab state instead
                // of causing an exception.
                if (InteractionToggle)
                {
                    ToggleParent.SetActive(true);
                    InteractionToggle.isOn = InteractiveIoRef.InteractionBoolValue;
                }
                break;
            case InteractionValueTypeEnum.Number:
                break;
            case InteractionValueTypeEnum.Texture:
                break;
            default:
                break;
        }


    }

    public void OnRemove()
    {
        ListManager.RemoveActionFromList(ListId);
    }

}
