/*
 * Defines the per-item events object and the list item that labels its button with the mode name
 * and forwards clicks to OnModeSelected.
 */
using System;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using JetBrains.Annotations;
using UnityEngine;
using SELVEVIK.RuntimeManagment;
using TMPro;

public class ProcedureModeItemEvents
{
    public Action OnModeSelected;
}

public class ProcedureModeItemViewer : Viewer<ThreeDProceduresMod, ProcedureModeItemEvents>
{
    [SerializeField] private FrontlineButton button;
    
    public override void Draw(ThreeDProceduresMod data)
    {
        button.name = data.Name;
        button.textRef.text = data.Name;
    }

    protected override void InitEvents()
    {
        button.clicked += () =>
        {
            // The null-conditional call means a click does nothing until a listener has been
            // attached.
            events.OnModeSelected?.Invoke();
        };
    }
}
