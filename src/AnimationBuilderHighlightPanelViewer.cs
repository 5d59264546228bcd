/*
 * Drives a highlight setting through two toggles: one switches highlighting on or off, and the
 * other, shown only while the first is on, picks flashing over constant. Draw maps the data's
 * highlight type onto both toggles. User changes to either toggle raise OnHighlightTypeChange with
 * the chosen type and the fixed duration.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class AnimationBuilderHighlightPanelData
{
    public InteractionHighlightData.HighlightType HighlightType;
    public float HighlightDuration;
    public float maximumHighlightDuration;
}

public class AnimationBuilderHighlightPanelEvent
{
    public Action<InteractionHighlightData.HighlightType, float> OnHighlightTypeChange;
    public Action<float> OnHighlightDurationChange;
}

public class AnimationBuilderHighlightPanelViewer : Viewer<AnimationBuilderHighlightPanelData,
    AnimationBuilderHighlightPanelEvent>
{
    /// <summary>
    /// Highlight length, in seconds, sent with every type change made from this panel.
    /// </summary>
    private const float HIGHLIGHT_DURATION = 1f;

    [SerializeField] private FrontlineButton enableHighlightToggle;
    [SerializeField] private FrontlineButton highlightFlashingToggle;

    /// <summary>
    /// Holds the type last drawn or last chosen with the flashing toggle.
    /// </summary>
    private InteractionHighlightData.HighlightType currentHighlightType;
    
    public override void Draw(AnimationBuilderHighlightPanelData data)
    {
        currentHighlightType = data.HighlightType;
        // Draw sets the toggles without notifying, so redrawing does not raise type-change events.
        enableHighlightToggle.SetIsOnWithoutNotify(currentHighlightType != InteractionHighlightData.HighlightType.NONE);
        // Reads the enable toggle just set above. For FLASHING, both toggles are on and flashing
        // is visible; for NONE, both are off and flashing is hidden.
        highlightFlashingToggle.gameObject.SetActive(enableHighlightToggle.isOn);
        highlightFlashingToggle.SetIsOnWithoutNotify(currentHighlightType == InteractionHighlightData.HighlightType.FLASHING);
    }

    protected override void InitEvents()
    {
        enableHighlightToggle.onValueChanged += val =>
        {
            highlightFlashingToggle.gameObject.SetActive(val);
            
            // Enabling always reports CONSTANT, whatever the flashing toggle shows. Disabling
            // reports NONE.
            events.OnHighlightTypeChange?.Invoke(val ? InteractionHighlightData.HighlightType.CONSTANT : InteractionHighlightData.HighlightType.NONE, HIGHLIGHT_DURATION);
        };
        
        highlightFlashingToggle.onValueChanged += val =>
        {
            // Turning flashing off falls back to a plain highlight rather than none.
            events.OnHighlightTypeChange?.Invoke(val ? InteractionHighlightData.HighlightType.FLASHING : InteractionHighlightData.HighlightType.CONSTANT, HIGHLIGHT_DURATION);
            currentHighlightType = val ? InteractionHighlightData.HighlightType.FLASHING : InteractionHighlightData.HighlightType.CONSTANT;
        };
    }
}
