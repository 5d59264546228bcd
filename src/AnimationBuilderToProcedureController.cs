/*
 * Handles leaving the animation builder to return to the procedure. When the go-back event reports
 * changes, a popup offers Discard or Save. Save flags the service's SavedByPrompt and raises the
 * save event, staying in the builder. Discard, or having no changes, clears the edit data, turns
 * off the builder flags, resets tools and blocks the UI. One frame later it asks the service to
 * rebuild the procedure.
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;

public class AnimationBuilderToProcedureController : MonoBehaviour
{
    [SerializeField] private PopupsService popupsService;
    [SerializeField] private ScriptableVariable<bool> isCreatingNewAnimation;
    [SerializeField] private ScriptableEventInvoker saveAnimationEvent;
    [SerializeField] private ScriptableEventInvoker resetToolsEvent;
    [SerializeField] private ScriptableEventListener<bool> goBackToProcedureFromAnimationBuilderEvent;
    [SerializeField] private AnimationBuilderProcedureService animationBuilderProcedureService;
    [SerializeField] private ScriptableEventInvoker<bool> blockUIEvent;

    private void Awake()
    {
        goBackToProcedureFromAnimationBuilderEvent.Connect(this, GoBackToProcedure);
    }

    /// <summary>
    /// The bool comes from the go-back event. A popup is shown only when it is true.
    /// </summary>
    private void GoBackToProcedure(bool changesWereMade)
    {
        if (changesWereMade)
        {
            PromptUserConfirmation();
        }

        else
        {
            GoBackToProcedureWithoutSaving();
        }
    }

    private void PromptUserConfirmation()
    {
        var popupOptions = new List<PopupOptionBase>()
        {
            new PopupOption("Discard", GoBackToProcedureWithoutSaving),
            new PopupOption("Save", SaveChanges),
        };

        popupsService.ShowPopup(new PopupData()
        {
            Title = "Hold on",
            Description = "Are you sure you want to return to the procedure? please ensure your changes are saved before proceeding.",
            Options = popupOptions
        });
    }
    
    private void GoBackToProcedureWithoutSaving()
    {
        animationBuilderProcedureService.ResetInteractionEditData();
        animationBuilderProcedureService.ToggleAnimationBuilderVariables(false);
        resetToolsEvent.Invoke();

        // The UI stays blocked across the deferred restore. Nothing in this class unblocks it.
        blockUIEvent.Invoke(true);
        
        // The restore runs one frame after the flags, edit data and tools have been reset.
        this.In(1).Frames().Call(() =>
        {
            animationBuilderProcedureService.ResetUpdatedProcedure();
        });
    }

    private void SaveChanges()
    {
        // The flag is set before the save event, so whatever handles the save can tell it came
        // from this prompt.
        animationBuilderProcedureService.SavedByPrompt = true;
        saveAnimationEvent.Invoke();
    }
}
