/*
 * Opens the animation builder from the active procedure step, either to edit one of the step's
 * custom interactions or to create a new animation. Editing gathers the interactions into a
 * dictionary keyed by InteractiveStepID. With more than one entry, a popup lets the user pick;
 * otherwise the single entry is edited directly. Both paths run an Option chain of small steps
 * that set flags, stop speech, unlock the camera, remove procedure tools and raise the
 * open-builder event. Editing also plays to completion every interaction ordered before the chosen
 * one.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Interactions;
using SELVEVIK.Modules.Popups;
using SELVEVIK.Static;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProcedureToAnimationBuilderController : MonoBehaviour
{
    #region Variables

    [Header("Variables")]
    [SerializeField] private ScriptableVariable<bool> isEditingProcedureAnimation;
    [SerializeField] private ScriptableVariable<bool> isCreatingNewAnimation;
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<bool> isProcedureAnimationPlaying;

    #endregion Variables

    #region Event Listeners

    [Header("Events Listeners")]
    [SerializeField] private ScriptableEventListener editProcedureAnimationEvent;
    [SerializeField] private ScriptableEventListener addProcedureAnimationEvent;

    #endregion Event Listeners

    #region Event Invokers

    [Header("Events Invokers")]
    [SerializeField] private ScriptableEventInvoker<bool> procedureInteractionActivatorEventInvoker;
    [SerializeField] private ScriptableEventInvoker destroyProcedureToolsEvent;
    [SerializeField] private ScriptableEventInvoker openAnimationBuilderEvent;
    [SerializeField] private ScriptableEventInvoker unlockCameraEvent;
    [SerializeField] private ScriptableEventInvoker<string> setAnimationNameEvent;

    #endregion Event Invokers

    #region Services

    [Header("Services")]
    [SerializeField] private AnimationBuilderProcedureService animationBuilderProcedureService;
    [SerializeField] private PopupsService popupsService;

    #endregion Services

    #region Privates

    /// <summary>
    /// This is set by StartEditAnimationFlow and read by the popup, the single-entry path, the
    /// edit-data lookup and the fast-forward. Its key order defines which interactions count as
    /// earlier.
    /// </summary>
    private Dictionary<string, CustomInteractionData> currentInteractionsData;

    #endregion Privates

    #region Unity

    private void Awake()
    {
        InitEvents();
        // SetWithoutNotify clears both flags at startup without triggering their listeners.
        ResetVariables();
    }

    #endregion Unity

    #region Data

    private void InitEvents()
    {
        editProcedureAnimationEvent.Connect(this, EditProcedureAnimation);
        addProcedureAnimationEvent.Connect(this, AddProcedureAnimation);
    }

    private void ResetVariables()
    {
        isEditingProcedureAnimation.SetWithoutNotify(false);
        isCreatingNewAnimation.SetWithoutNotify(false);
    }

    #endregion Data

    #region Edit Logic

    private void EditProcedureAnimation()
    {
        GetCurrentNodeInteractionsData()
            .Do(StartEditAnimationFlow);
    }

    /// <summary>
    /// Two interactions with the same InteractiveStepID make ToDictionary throw.
    /// </summary>
    private Option<Dictionary<string, CustomInteractionData>> GetCurrentNodeInteractionsData() =>
        activeProcedureNode.Value.GetCustomInteractionsData()
            .ToDictionary(
                data => data.InteractiveStepID,
                pair => pair
            );

    private void StartEditAnimationFlow(Dictionary<string, CustomInteractionData> data)
    {
        currentInteractionsData = data;

        if (NodeHaveMultipleAnimations())
        {
            HandleMultipleAnimations();
            return;
        }

        HandleSingleAnimation();
    }

    /// <summary>
    /// The pattern requires a non-null dictionary with more than one entry. Otherwise the single
    /// path runs, where an empty dictionary makes First throw.
    /// </summary>
    private bool NodeHaveMultipleAnimations() => currentInteractionsData is { Count: > 1 };

    private void HandleMultipleAnimations()
    {
        InitializePopupButtons()
            .Do(ShowAnimationsChoicePopup);
    }

    /// <summary>
    /// Each option is labelled with ActionName and captures its own key, so clicking it runs the
    /// edit chain for that interaction.
    /// </summary>
    private Option<List<PopupOptionBase>> InitializePopupButtons() =>
        currentInteractionsData
            .Select(pair => new PopupOption(pair.Value.ActionName, () => EditProcedureAnimation(pair.Key))
            )
            .Select<PopupOption, PopupOptionBase>(button => button).ToList();

    private void ShowAnimationsChoicePopup(List<PopupOptionBase> buttons) =>
        popupsService.ShowPopup(new PopupData
        {
            Title = "Choose Animation",
            Options = buttons,
            CanClickOnBackground = true
        });

    private void HandleSingleAnimation()
    {
        EditProcedureAnimation(currentInteractionsData.Keys.First());
    }

    #endregion Edit Logic

    #region Add Logic

    private void AddProcedureAnimation()
    {
        // The empty string only seeds the chain, and none of these steps reads it. The name from
        // StepHeader is sent after the builder-open event.
        Option.Some(string.Empty)
            .Then(SetCreateNewAnimationFlag)
            .Then(InitAnimationBuilderVariables)
            .Then(CancelTTS)
            .Then(UnlockCamera)
            .Then(DestroyProcedureTools)
            .Then(OpenAnimationBuilder)
            .Then(SetNameForNewAnimation);
    }

    #endregion Add Logic

    #region Animation Flow

    /// <summary>
    /// WhereNot stops the chain for a null or empty id, so nothing changes. Otherwise, the edit
    /// data, flags and earlier interactions are all settled before OpenAnimationBuilder runs last.
    /// </summary>
    private void EditProcedureAnimation(string animationId)
    {
        Option.Some(animationId)
            .WhereNot(id => id.IsNullOrEmpty())
            .Then(ResetCreateNewAnimationFlag)
            .Then(SetInteractionEditData)
            .Then(InitAnimationBuilderVariables)
            .Then(ProcessAllAnimationsBeforeThis)
            .Then(CancelActivators)
            .Then(CancelTTS)
            .Then(UnlockCamera)
            .Then(StopAnimations)
            .Then(DestroyProcedureTools)
            .Then(OpenAnimationBuilder);
    }

    private void CancelTTS(string a)
    {
        // An empty text with false is sent; the null-conditional skips this when no manager
        // instance exists.
        CloudTTSManager.Instance?.SayText("", false);
    }

    private void StopAnimations(string a)
    {
        isProcedureAnimationPlaying.Value = false;
    }

    private void InitAnimationBuilderVariables(string a)
    {
        animationBuilderProcedureService.ToggleAnimationBuilderVariables(true);
    }

    private void SetInteractionEditData(string id)
    {
        // An unknown id yields no value, so ApplicationConfig.interactionEditData keeps its
        // previous content.
        CollectionsOperations.LookUp(currentInteractionsData, id)
            .Do(SetInteractionEditData);
    }

    private void SetInteractionEditData(CustomInteractionData data)
    {
        ApplicationConfig.interactionEditData = data;
    }

    /// <summary>
    /// Example: with keys [a, b, c] and c chosen, k is 2, so a and b are ended. Choosing a gives k
    /// 0 and nothing runs; an unknown id gives -1, and the loop also does nothing.
    /// </summary>
    private void ProcessAllAnimationsBeforeThis(string animationId)
    {
        List<string> animationIds = currentInteractionsData.Keys.ToList();
        int k = animationIds.IndexOf(animationId);
        for (int i = 0; i < k; i++)
        {
            ProcessToEndOfAnimation(animationIds[i]);
        }
    }

    private void ProcessToEndOfAnimation(string animationId)
    {
        CollectionsOperations.LookUp(currentInteractionsData, animationId).Do(EndAnimation);
    }

    /// <summary>
    /// The interaction is driven with ProcessTime(1f, false) and then ended. A null interaction is
    /// skipped by the Where.
    /// </summary>
    private static void EndAnimation(CustomInteractionData data)
    {
        Option.Some(data.GetData())
            .Select(d => d.GetInteraction())
            .Where(i => i != null)
            .Do(interaction => 
            {
                interaction.ProcessTime(1f, false);
                interaction.EndInteraction();
            });
    }

    private void CancelActivators(string a)
    {
        procedureInteractionActivatorEventInvoker.Invoke(false);
    }

    private void UnlockCamera(string a)
    {
        unlockCameraEvent.Invoke();
    }

    private void DestroyProcedureTools(string a)
    {
        destroyProcedureToolsEvent.Invoke();
    }

    private void OpenAnimationBuilder(string a)
    {
        openAnimationBuilderEvent.Invoke();
    }


    /// <summary>
    /// This flag marks the create path; the edit path clears it in ResetCreateNewAnimationFlag.
    /// </summary>
    private void SetCreateNewAnimationFlag(string a)
    {
        isCreatingNewAnimation.Value = true;
    }

    private void ResetCreateNewAnimationFlag(string a)
    {
        isCreatingNewAnimation.Value = false;
    }

    private void SetNameForNewAnimation(string a)
    {
        // The name event is raised only when the step has a header; otherwise no name is sent.
        if (!activeProcedureNode.Value.StepHeader.IsNullOrEmpty())
        {
            setAnimationNameEvent.Invoke(activeProcedureNode.Value.StepHeader);
        }
    }
    #endregion Animation Flow
}
