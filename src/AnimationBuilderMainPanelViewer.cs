/*
 * Shows presenter-supplied state in the animation builder's top panel and sends user actions back
 * out. Draw copies a name-validation delegate and a save-check delegate from the data. It also
 * fills the name field, scales the panel open or closed, and plays a save-confirmation animation.
 * Update polls the stored save check every frame to set the save button's disabled tooltip and to
 * allow the save hotkey. Start links buttons and toggles to shared scriptable variables in both
 * directions, using SetIsOnWithoutNotify on the way back so a variable change does not write
 * itself again. InitEvents forwards name edits, exit and save clicks to the events object.
 */
using System;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.Managers;
using Microsoft.MixedReality.Toolkit;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(LayoutElement))]
public class AnimationBuilderMainPanelViewer : Viewer<AnimationBuilderMainPanelData, AnimationBuilderMainPanelEvents>
{
    [Header("UI")]
    [SerializeField] private FrontlineInputField interactionNameInputField;
    [SerializeField] private FrontlineInputField animatedPartsSearchField;
    [SerializeField] private GameObject animatedPartsSearchHolder;
    [SerializeField] private FrontlineButton animatedPartsSearchCancelButton;
    [SerializeField] private FrontlineButton helpButton;
    [SerializeField] private FrontlineButton exitButton;
    [SerializeField] private FrontlineButton saveInteractionButton;
    [SerializeField] private FrontlineButton settingsButton;
    [SerializeField] private FrontlineButton hideAtEndToggle;
    [SerializeField] private GameObject saveSuccessPanel;
    [SerializeField] private GameObject warningPanel;
    [SerializeField] private GameObject completedNameIndicator;

    [Header("Data")]
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isHelpPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isAnimationHideAtEnd;
    [SerializeField] private ScriptableVariable<bool> isAnimatedPartsSearchBarOpen;

    [SerializeField] private ScriptableEventInvoker openSettingsPanelEvent;
    [SerializeField] private ScriptableEventInvoker<string> searchAnimatedPartsEvent;
    [SerializeField] private ScriptableVariable<bool> isEditingProcedureAnimation;
    [SerializeField] private ScriptableEventListener<string> setAnimationNameEvent;
    private LayoutElement layoutElement;
    /// <summary>
    /// Replaced on every Draw, so it can become null; the name-change handler then treats every
    /// name as legal.
    /// </summary>
    private Func<string, bool> IsIllegalName;
    /// <summary>
    /// Kept across Draws unless a new non-null check arrives, so the last check supplied stays in
    /// force.
    /// </summary>
    private Func<(bool canSave, string reason)> canSaveInteraction;

    /// <summary>
    /// Stays null until the first save animation records the panel's home position; until then
    /// ResetSaveButton has nothing to restore.
    /// </summary>
    private Vector3? saveSuccessPanelOriginalPosition;
    
    protected override void OnAwake()
    {
        
        layoutElement = GetComponent<LayoutElement>();
    }

    private void Start()
    {
        if (RuntimeSceneManager.Instance && RuntimeSceneManager.Instance.ActiveCamera)
            SELVEVIK.RuntimeManagment.camera.AddUIElementToIgnore(gameObject);

        // This handler runs alongside the one added in InitEvents. With no validator the name
        // counts as legal, so the warning hides and the completed indicator shows.
        interactionNameInputField.onValueChanged += value =>
        {
            bool isIllegalName = IsIllegalName?.Invoke(value) ?? false;
            warningPanel.SetActive(isIllegalName);
            completedNameIndicator.SetActive(!isIllegalName);
        };
        
        settingsButton.clicked += () => isSettingsPanelOpen.Value = true;
        settingsButton.clicked += () => openSettingsPanelEvent.Invoke();

        animatedPartsSearchCancelButton.clicked += () => animatedPartsSearchField.text = "";
        // Two-way binding: the variable pushes into the toggle without notifying, and the toggle
        // writes the variable, so a variable change is not written back a second time.
        isAnimationHideAtEnd.OnValueChanged += SetHideAtEndToggle;
        hideAtEndToggle.onValueChanged += value => isAnimationHideAtEnd.Value = value;

        // Help button and help-panel flag follow the same two-way pattern as the hide-at-end
        // toggle.
        helpButton.onValueChanged += ToggleHelpPanel;
        isHelpPanelOpen.OnValueChanged += ToggleHelpButton;

        
        animatedPartsSearchField.onValueChanged += SearchAnimatedParts;
        // The search bar starts hidden. Only OnAnimatedPartSearchbarStateChanged shows it again,
        // when the shared flag is set.
        animatedPartsSearchHolder.SetActive(false);
        
        
        
        isAnimatedPartsSearchBarOpen.Connect(this, OnAnimatedPartSearchbarStateChanged);
    }

    private void OnAnimatedPartSearchbarStateChanged(bool isOpen)
    {
        // Returning early when nothing changed keeps an open bar from having its search text
        // cleared on a repeated notification.
        if (animatedPartsSearchHolder.activeSelf == isOpen)
            return;
        
        animatedPartsSearchHolder.SetActive(isOpen);
        // Closing the bar empties the query, so the next time it opens it starts blank.
        if (!isOpen)
            animatedPartsSearchField.text = "";
    }

    private void SearchAnimatedParts(string searchValue)
    {
        searchAnimatedPartsEvent.Invoke(searchValue);
    }

    private void ToggleHelpButton(bool state)
    {
        helpButton.SetIsOnWithoutNotify(state);
    }

    private void ToggleHelpPanel(bool state)
    {
        isHelpPanelOpen.Value = state;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Detaches the two handlers that Start attached with +=, so later variable changes no
        // longer reach this component's UI.
        isAnimationHideAtEnd.OnValueChanged -= SetHideAtEndToggle;
        isHelpPanelOpen.OnValueChanged -= ToggleHelpButton;
    }

    /// <summary>
    /// Starts true, so a first Draw asking for an open panel runs no tween; only a real change of
    /// state animates.
    /// </summary>
    private bool isOpen = true; 

    private void Update()
    {
        // Without a save check, canSave is false and the tooltip is empty, so the hotkey below can
        // never save.
        var (canSave, saveReason) = canSaveInteraction?.Invoke() ?? (false, "");
        saveInteractionButton.disabledStyle.Tooltip = saveReason; 

        if (HotkeyManager.IsKey(HotKey.SaveAnimation) && canSave)
        {
            events.OnSaveInteraction?.Invoke();
        }
	}

    public override void Draw(AnimationBuilderMainPanelData data)
    {
        IsIllegalName = data.IsIllegalName;
        
        if(data.canSaveInteraction != null)
            canSaveInteraction = data.canSaveInteraction;
        
        // A null name is shown as an empty field.
        interactionNameInputField.text = data.InteractionName ?? "";

        if (!data.IsSaving)
            ResetSaveButton();

        if (data.SelectInputField)
        {
            interactionNameInputField.Select();
        }
        
        if (data.IsPanelOpen)
        {
            Open();
        }
        else
        {
            Close();
        }

        if (data.IsSaveSuccess)
        {
            SaveSuccessAnimation();
        }
    }

    private void ResetSaveButton()
    {
        saveInteractionButton.textRef.text = "Save animation";

        if (saveSuccessPanelOriginalPosition == null)
            return;

        saveSuccessPanel.transform.position = saveSuccessPanelOriginalPosition.Value;
        saveSuccessPanel.SetActive(false);
    }

    protected override void InitEvents()
    {
        interactionNameInputField.onValueChanged += value => events.OnInteractionNameChanged?.Invoke(value);

        // Read once when events are initialised, so the exit label is fixed for the component's
        // lifetime.
        if (isEditingProcedureAnimation.Value == true)
        {
            exitButton.textRef.text = "Back";
        }

        exitButton.clicked += () => events.OnExit?.Invoke();
        saveInteractionButton.clicked += () => events.OnSaveInteraction?.Invoke();
        
        setAnimationNameEvent.Connect(this, SetAnimationName);
    }

    private void SetAnimationName(string obj)
    {
    }

    private void Open()
    {
        SetState(true, 1f);
    }

    private void Close()
    {
        SetState(false, 0f);
    }

    /// <summary>
    /// Closing scales X to 0 over 0.2 s and sets ignoreLayout, so the collapsed panel stops taking
    /// space in its parent layout. Opening reverses both.
    /// </summary>
    private void SetState(bool state, float scaleValue)
    {
        if (isOpen == state)
            return;

        transform.DOScaleX(scaleValue, 0.2f);
        GetComponent<LayoutElement>().ignoreLayout = !state;
        isOpen = state;

    }

    /// <summary>
    /// Runs in sequence: the panel moves onto the save button in 0.3 s, waits 3 s, moves back in
    /// 0.3 s, then restores the label and hides, about 3.6 s in all.
    /// </summary>
    private void SaveSuccessAnimation()
    {
        float animationTIme = 0.3f;
        float waitTime = 3f;
        
        // ??= keeps the first recorded home. A second save during the animation therefore cannot
        // record the panel's mid-flight position as home.
        saveSuccessPanelOriginalPosition ??= saveSuccessPanel.transform.position;
        Vector3 saveInteractionButtonPosition = saveInteractionButton.transform.position;

        saveInteractionButton.textRef.text = "Saving...";

        saveSuccessPanel.SetActive(true);
        saveSuccessPanel.transform
            .DOMove(saveInteractionButtonPosition, animationTIme)
            .OnComplete(() => DOVirtual.DelayedCall(waitTime, ()=>
                saveSuccessPanel.transform
                .DOMove(saveSuccessPanelOriginalPosition.Value, animationTIme)
                .OnComplete(() =>
                {
                    saveInteractionButton.textRef.text = "Save animation";
                    saveSuccessPanel.SetActive(false);
                })));
    }

    private void SetHideAtEndToggle(bool state)
    {
        // The toggle may be unassigned; the variable binding is then a no-op.
        if (hideAtEndToggle != null)
        {
            hideAtEndToggle.SetIsOnWithoutNotify(state);
        }
    }
}
