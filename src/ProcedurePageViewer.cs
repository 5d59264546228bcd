/*
 * Shows or hides the procedure page background and top bar with isProcedureOpen, and writes the
 * active procedure's name each time it opens.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

public class ProcedurePageViewer : MonoBehaviour
{
    [Header("UI Elements")] 
    [SerializeField] private GameObject backgroundHolder;
    [SerializeField] private GameObject topBarHolder;
    [SerializeField] private GameObject fullscreenHolder;
    [SerializeField] private FrontlineText procedureNameText;

    [Header("Scriptable Variables")] 
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    
    private void Awake()
    {
        InitEvents();
        // Applies the current state once, since the connection only reacts to later changes.
        SetVisibility(isProcedureOpen.Value);
    }

    private void InitEvents()
    {
        isProcedureOpen.Connect(this, SetVisibility);
    }
    
    private void SetVisibility(bool state)
    {
        backgroundHolder.SetActive(state);
        topBarHolder.gameObject.SetActive(state);
        if (state)
        {
            // The name is drawn only on opening, so a procedure swapped while open keeps the old
            // name until it reopens.
            DrawProcedure(activeProcedure.Value);
        }
    }

    private void DrawProcedure(Procedure procedure)
    {
        procedureNameText.SetText(procedure.ProcedureName);
    }
}
