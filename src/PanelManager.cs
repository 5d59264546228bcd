/*
 * Keeps a stack of open history-tracked panels and closes them from the top on a back action. The
 * instance marked IsMainInstance registers as the static Instance in Awake and handles Escape,
 * asking for confirmation first if required. Panels add themselves through AddPanelHistory and
 * report their closes through OnClosedPanel, and OnLastClosed fires when the history empties.
 * ResetAllPanels turns off device buttons that are on although they default to off, then closes
 * every panel in Panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SELVEVIK.Static;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;

/// <summary>
/// Serializable so listeners that take a Panel can be assigned in the inspector.
/// </summary>
[System.Serializable]
public class UnityEventPanel : UnityEvent<Panel>
{
}

public class PanelManager : MonoBehaviour
{
    /// <summary>
    /// Set only by an instance with IsMainInstance; if several have it, the last one to run Awake
    /// wins.
    /// </summary>
    public static PanelManager Instance;

    public bool IsMainInstance = false;

    public UnityEvent OnLastClosed;
    public List<Panel> PanelsHistory = new List<Panel>();
    // Moved with ResetAllPanels from SELVEVIK.Managers.Panelmanager.PanelManager (037), which is left out.
    public List<Panel> Panels = new List<Panel>();
    public bool RequireBackConformation;
    public bool DoProcessBackBtn = true;
    public string BackConformationText = "";

    public GameObject lowerToggleGroup;


    public UnityEventPanel onPanelOpen;

    public void RequireBackConformationState(bool state) => RequireBackConformation = state;
    public void SetBackConformationText(string t) => BackConformationText = t;
    public void SetDoProcessBackBtn(bool state) => DoProcessBackBtn = state;



    void Awake()
    {
        if (IsMainInstance)
        {
            Instance = this;
        }
    }

    void Update()
    {
        // In Unity, Escape also reports the Android back button, so this handles device back
        // presses too.
        if (IsMainInstance && Input.GetKeyUp(KeyCode.Escape) && DoProcessBackBtn)
        {
            if (RequireBackConformation)
            {
                MaterialUI.DialogManager.ShowAlert(BackConformationText,
                () => { CloseLastPanel(); },
                "Approve", "Alert", null,
                () => { }, "Cancel");
            }
            else
            {
                CloseLastPanel();
            }
        }
    }

    public void AddPanelHistory(Panel Panel)
    {
        PanelsHistory.Add(Panel);
        // Listeners receive null rather than the panel that was added.
        onPanelOpen?.Invoke(null);
    }

    public void CloseLastPanel()
    {
        if (PanelsHistory.Count >= 1)
        {
            // A destroyed panel fails Unity's object check and is simply popped.
            if (PanelsHistory[PanelsHistory.Count - 1])
            {
                // Closing an open, tracked panel calls OnClosedPanel, which removes it; a panel
                // already closed or untracked stays on top of the history.
                PanelsHistory[PanelsHistory.Count - 1].ClosePanel();
                if (PanelsHistory.Count > 0 &&  !PanelsHistory[PanelsHistory.Count - 1].AddToHistory)//check if new last panel want to be saved or not.
                {
                    PanelsHistory.RemoveAt(PanelsHistory.Count - 1);
                    if (PanelsHistory.Count > 0)
                    {
                        PanelsHistory[PanelsHistory.Count - 1].OnFocus();
                    }
                    if (PanelsHistory.Count == 0)
                    {
                        OnLastClosed.Invoke();
                    }
                }
            }
            else
            {
                PanelsHistory.RemoveAt(PanelsHistory.Count - 1);
                if (PanelsHistory.Count == 0)
                {
                    OnLastClosed.Invoke();
                }
            }
        }
    }

    public void OnClosedPanel(Panel p)
    {
        // Searches from the top so the most recent entry of the panel is removed, and stops after
        // one.
        for (int i = PanelsHistory.Count - 1; i >= 0; i--)
        {
            if (p == PanelsHistory[i])
            {
                // Focus moves to the next panel only when the closed one was on top.
                if (i == PanelsHistory.Count - 1 && PanelsHistory.Count > 1)
                {
                    PanelsHistory[PanelsHistory.Count - 2].OnFocus();
                }
                PanelsHistory.RemoveAt(i);
                if (PanelsHistory.Count == 0)
                {
                    OnLastClosed.Invoke();
                }
                break;
            }
        }
    }

    public void CloseAllPanels()
    {
        // Each ClosePanel may remove its own entry through OnClosedPanel, so walking from the end
        // keeps the remaining indexes valid.
        for (int i = PanelsHistory.Count - 1; i >= 0; i--)
        {
            PanelsHistory[i].ClosePanel();
        }
    }

    public void setLowerToggleGroupIfNeeded(bool state)
    {
        // Hiding is always allowed; showing happens only while a procedure is loaded.
        if(ApplicationConfig.LoadedProcedure != null || !state)
            lowerToggleGroup.SetActive(state);
    }

    // Moved from SELVEVIK.Managers.Panelmanager.PanelManager (037), which is left out.
    public void ResetAllPanels()
    {
        // Does nothing, not even close panels, when the subsystem manager or its device list is
        // missing.
        if (!SubSystemsManager.HasInstance || SubSystemsManager.Instance.Devices.Value == null)
            return;

        foreach(Device device in SubSystemsManager.Instance.Devices.Value)
        {
            // turn off all buttons that are on
            foreach (var button in device.CustomButtons)
            {
                // Only buttons that are on but default to off are turned off.
                if (button.DefaultOn == false && button.IsOn)
                {
                    device.TurnOffCustomButton(button);
                }
            }
        }
        
        foreach (Panel panel in Panels)
        {
            panel.ClosePanel();
        }
    }
}
