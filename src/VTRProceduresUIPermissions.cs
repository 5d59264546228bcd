/*
 * Governs the procedure step controls, option buttons and warning confirmations for host and
 * guests. Option and warning OK buttons are registered at run time; on the host their clicks go to
 * the synchronizer as ChoseOption and ConfirmPopup, and a guest replays a chosen option through
 * OnChooseOption. SetForGuest and SetForHost are called repeatedly: they hide or show the
 * procedures button on each main UI and set CanvasGroups from whether a procedure is open, which
 * for a guest also requires RoamFree.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;

[Serializable]
public class VTRProceduresUIPermissions : VTRDataPermisision
{
    [Header("Procedure Control")]
    [SerializeField] private FrontlineButton nextStepButton;
    [SerializeField] private FrontlineButton prevStepButton;
    [SerializeField] private ScriptableVariable<bool> isCameraLocked;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private Transform stepText;
    [SerializeField] private Transform popupHolder;
    
    [Header("Options for multynodes")]
    public List<FrontlineButton> procedureOptionButtons = new List<FrontlineButton>();
    /// <summary>
    /// Filled alongside procedureOptionButtons, but not emptied with it on step changes; entries
    /// leave only once their objects are destroyed and pruned as null.
    /// </summary>
    private List<CanvasGroup> optionButtonCanvasGroups = new List<CanvasGroup>();
    private List<FrontlineButton> warningOKButtons = new List<FrontlineButton>();
    private List<CanvasGroup> procedureControlsCanvasGroups = new List<CanvasGroup>();

    private CanvasGroup stepTextCanvasGroup;
    private CanvasGroup popupHolderCanvasGroup;
    
    /// <summary>
    /// True once at least one warning OK button has been registered; the count can include
    /// destroyed buttons until the next AddWarningOkButton prunes them.
    /// </summary>
    public bool CanClickOk => warningOKButtons != null && warningOKButtons.Count > 0;

    public void AddWarningOkButton(FrontlineButton button)
    {
        // Destroyed buttons compare equal to null in Unity and are dropped first; registering the
        // same button twice keeps both entries and subscribes two handlers.
        warningOKButtons = warningOKButtons.Where(a => a != null).ToList();
        warningOKButtons.Add(button);
        button.clicked += () =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }

            // The popup is confirmed through the synchronizer, and IsWarningOkPressed is also
            // published in the media state.
            synchronizer.ConfirmPopup();
            mediaState.IsWarningOkPressed = true;
            synchronizer.OnMediaStateChanged();
        };
    }

    public void Init()
    {
        stepTextCanvasGroup = stepText.GetComponent<CanvasGroup>();
        popupHolderCanvasGroup = popupHolder.GetComponent<CanvasGroup>();
        
        nextStepButton.clicked += () =>
        {
            // A step change empties the option list, so OnChooseOption can no longer find the
            // previous step's options by id.
            procedureOptionButtons.Clear();
        };
        prevStepButton.clicked += () =>
        {
            procedureOptionButtons.Clear();
        };
    }

    public void SetForGuest()
    {
        warningOKButtons?.ForEach(button =>
        {
            if (button != null)
            {
                button.interactable = RoamFree;
            }
        });
        SubSystemsManager.Instance.mainUIs.ForEach(dUi =>
        {
            dUi.HideProceduresButton = true;
            dUi.UpdateProcedureButtons();
        });
        // A guest may use the controls only with RoamFree and an open procedure; RoamFree true
        // with the procedure closed gives false.
        bool canInteract = isProcedureOpen.Value && RoamFree;
        
        // Counting down lets RemoveAt drop destroyed groups without skipping the next entry.
        for (int i = optionButtonCanvasGroups.Count - 1; i >= 0; i--)
        {
            if (optionButtonCanvasGroups[i] == null)
            {
                optionButtonCanvasGroups.RemoveAt(i);
                continue;
            }
            optionButtonCanvasGroups[i].interactable = canInteract;
            optionButtonCanvasGroups[i].blocksRaycasts = canInteract;
        }

        foreach (CanvasGroup cg in procedureControlsCanvasGroups)
        {
            cg.interactable = canInteract;
            cg.blocksRaycasts = canInteract;
        }

        stepTextCanvasGroup.interactable = canInteract;
        // Raycast blocking on the step text follows RoamFree alone, not canInteract.
        stepTextCanvasGroup.blocksRaycasts = RoamFree;
        popupHolderCanvasGroup.interactable = canInteract;
        popupHolderCanvasGroup.blocksRaycasts = canInteract;
    }

    public void SetForHost()
    {
        warningOKButtons.ForEach(button =>
        {
            if (button != null)
            {
                button.interactable = true;
            }
        });
        SubSystemsManager.Instance.mainUIs.ForEach(dUi =>
        {
            dUi.HideProceduresButton = false;
            dUi.UpdateProcedureButtons();
        });
        bool canInteract = isProcedureOpen.Value;
        
        for (int i = optionButtonCanvasGroups.Count - 1; i >= 0; i--)
        {
            if (optionButtonCanvasGroups[i] == null)
            {
                optionButtonCanvasGroups.RemoveAt(i);
                continue;
            }
            optionButtonCanvasGroups[i].interactable = canInteract;
            optionButtonCanvasGroups[i].blocksRaycasts = canInteract;
        }

        foreach (CanvasGroup cg in procedureControlsCanvasGroups)
        {
            // Only the host path also fades these groups: alpha 1 when a procedure is open, 0 when
            // not.
            cg.alpha = canInteract ? 1 : 0;
            cg.interactable = canInteract;
            cg.blocksRaycasts = canInteract;
        }

        stepTextCanvasGroup.interactable = canInteract;
        stepTextCanvasGroup.blocksRaycasts = canInteract;
        popupHolderCanvasGroup.interactable = canInteract;
        popupHolderCanvasGroup.blocksRaycasts = canInteract;
    }

    public void AttachCamera()
    {
        isCameraLocked.Value = true;
    }

    /// <summary>
    /// Shows here the option the host chose: the option's button is switched as a click would
    /// switch it (a toggle turns on, a button flips), so its own handlers pick the option. Only
    /// the host sends choices, so nothing is sent back. An id with no button does nothing.
    /// </summary>
    public void OnChooseOption(int id)
    {
        procedureOptionButtons = procedureOptionButtons.Where(b => b != null).ToList();
        FrontlineButton chosen = procedureOptionButtons.Find(b => b.id == id);
        if (chosen == null)
        {
            return;
        }

        chosen.isOn = chosen.isToggle || !chosen.isOn;
    }

    public void AddOptionButton(FrontlineButton btn)
    {
        procedureOptionButtons = procedureOptionButtons.Where(b => b != null).ToList();
        optionButtonCanvasGroups = optionButtonCanvasGroups.Where(cg => cg != null).ToList();
        
        procedureOptionButtons.Add(btn);
        CanvasGroup cg = btn.gameObject.GetComponent<CanvasGroup>();
        if (cg == null)
        {
            cg = btn.gameObject.AddComponent<CanvasGroup>();
        }

        // ignoreParentGroups makes this group's own interactable and blocksRaycasts settings apply
        // regardless of CanvasGroups above the button.
        cg.ignoreParentGroups = true;
        optionButtonCanvasGroups.Add(cg);
        
        btn.clicked += () =>
        {
            if (NoVTRManagerOrIsNotHost)
            {
                return;
            }

            // The host sends the chosen button's id; guests apply it via DisplayOptionChoice and
            // OnChooseOption.
            synchronizer.ChoseOption(btn.id);
        };
    }
}
