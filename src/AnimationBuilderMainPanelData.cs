/*
 * Holds state for an animation builder main panel: the interaction name, panel and save flags, and
 * two validation delegates. It also holds callbacks for saving, exiting and name edits.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnimationBuilderMainPanelData
{
    public string InteractionName;
    public bool IsPanelOpen = true;
    public bool CanSaveInteraction;
    public bool SelectInputField;
    public bool IsSaveSuccess;
    public bool IsSaving;
    public Func<string, bool> IsIllegalName;
    public Func<(bool, string)> canSaveInteraction;
}

public class AnimationBuilderMainPanelEvents
{
    public Action OnSaveInteraction;
    public Action OnExit;
    public Action<string> OnInteractionNameChanged;
}
