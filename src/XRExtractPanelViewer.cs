/*
 * Shows the extract panel while isExtractPanelOpen is true and maps its buttons onto
 * ExtractManager.Instance. The toggle writes isExtractOn, one button resets all extract tools and
 * another resets only the active one. When a procedure opens inside the digital twin, all parts
 * are returned and extract is switched off.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment.Extract;
using UnityEngine;

///<summary>Manages the Main functionallity of extract in the virtual room.</summary>
public class XRExtractPanelViewer : MonoBehaviour
{
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineButton toggleExtractButton;
    [SerializeField] private FrontlineButton returnAllButton;
    [SerializeField] private FrontlineButton extractLastButton;
    [SerializeField] private ScriptableVariable<bool> isExtractOn;
    [SerializeField] private ScriptableVariable<bool> isExtractPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;

    #region UI
    private void Awake()
    {
        // The toggle is mirrored back from isExtractOn without notify in InitEvents, so the two
        // never loop.
        toggleExtractButton.onValueChanged += OnToggleExtract;
        returnAllButton.clicked += ReturnAllParts;
        // The extract-last button resets only the active extract tool.
        extractLastButton.clicked += ReturnLastPart;
        // Applies the current open state once before the listener is connected.
        TogglePanelVisibility(isExtractPanelOpen.Value);
        InitEvents();
    }
    private void InitEvents()
    {
        ScriptableDataUtils.Connect(isExtractPanelOpen, this, TogglePanelVisibility);
        ScriptableDataUtils.Connect(isProcedureOpen, this, DeactivateExtract);
        ScriptableDataUtils.Connect(isExtractOn, this, toggleExtractButton.SetIsOnWithoutNotify);
    }
    private void DeactivateExtract(bool procedureOpen)
    {
        // Acts only when a procedure opens while the digital twin is open; closing a procedure
        // changes nothing. Parts are returned before isExtractOn is set to false.
        if (!procedureOpen || !isDigitalTwinOpen.Value) return;
        ReturnAllParts();
        isExtractOn.Value = false;
    }
    private void TogglePanelVisibility(bool state)
    {
        contentHolder.SetActive(state);
    }

    #endregion //UI
    
    private void ReturnAllParts()
    {
        ExtractManager.Instance.ResetAllExtractTools();
    }

    private void ReturnLastPart()
    {
        ExtractManager.Instance.ResetActiveExtractTool();
    }
    
    private void OnToggleExtract(bool state)
    {
        isExtractOn.Value = state;
    }
}
