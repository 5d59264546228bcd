/*
 * Shows the procedure page content while isProcedurePageOpen is true. Awake connects the listener
 * and then sets the variable to false, so the page starts closed.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;

///<summary>Manages the procedure ui that opens in the virtual room.</summary>
public class XRProcedurePageViewer : MonoBehaviour
{
    [SerializeField] private RectTransform content;
    [SerializeField] private ScriptableVariable<bool> isProcedurePageOpen;

    private void Awake()
    {
        ScriptableDataUtils.Connect(isProcedurePageOpen, this, TogglePageVisibility);
        isProcedurePageOpen.Value = false;
    }

    private void TogglePageVisibility(bool state)
    {
        content.gameObject.SetActive(state);
    }
}
