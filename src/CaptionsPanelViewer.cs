/*
 * Shows live caption lines in a fixed pool of line viewers, driven by shared scriptable variables.
 * The panel is visible only when captions are both supported and switched on. Each time either of
 * these becomes true, or new line data is stored, the current data is redrawn. A language
 * recognition message replaces the lines; otherwise lines fill the pool in order, and data flagged
 * needToIncrement scrolls the new content in with a short tween.
 */
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class TranslationLinesHolderData
{
    public List<TranslationLineData> translationLines;
    public bool needToIncrement;
    public string languageRecognitionMessage;
    public static readonly float scrollDuration = 0.2f;

    /// <summary>
    /// Equality is false whenever either side or its line list is null, so even two null values
    /// compare unequal; otherwise lines are compared in order with each element's Equals.
    /// </summary>
    public static bool operator ==(TranslationLinesHolderData a, TranslationLinesHolderData b)
    {
        if (a is null || b is null || a.translationLines is null || b.translationLines is null)
        {
            return false;
        }

        return a.translationLines.SequenceEqual(b.translationLines);
    }

    public static bool operator !=(TranslationLinesHolderData a, TranslationLinesHolderData b)
    {
        return !(a == b);
    }
}

public class TranslationLinesHolderEvents
{
    public Action OnOpenSettings;
}

public class CaptionsPanelViewer : MonoBehaviour
{
    [Header("UI Elements")] 
    [SerializeField] private GameObject panelHolder;
    [SerializeField] private Scrollbar scrollbar;
    [SerializeField] private List<TranslationLineViewer> translationLineViewer;
    [SerializeField] private FrontlineButton settingsButton;
    [SerializeField] private Transform contentHolder;
    [SerializeField] private FrontlineText languageRecognitionMessageText;

    [Header("Scriptable Variables")] 
    [SerializeField] private ScriptableVariable<bool> isSettingsPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isCaptionsOn;
    [SerializeField] private ScriptableVariable<bool> supportCaptions;
    [SerializeField] private ScriptableVariable<TranslationLinesHolderData> currentTranslationLinesHolderData;

    private LayoutElement layoutElement;

    /// <summary>
    /// Handlers are attached before captions are switched off, and the panel is then hidden
    /// explicitly, so it starts hidden whatever the variables held.
    /// </summary>
    private void Awake()
    {
        InitEvents();
        isCaptionsOn.Value = false;
        TogglePanelVisibility(false);
        settingsButton.clicked += OpenSettingsPanel;
    }

    private void InitEvents()
    {
        supportCaptions.OnValueChanged += TogglePanelVisibility;
        isCaptionsOn.OnValueChanged += TogglePanelVisibility;
        currentTranslationLinesHolderData.OnValueChanged += Draw;
    }

    private void OnDestroy()
    {
        supportCaptions.OnValueChanged -= TogglePanelVisibility;
        isCaptionsOn.OnValueChanged -= TogglePanelVisibility;
        currentTranslationLinesHolderData.OnValueChanged -= Draw;
    }

    private void InitLayoutElement()
    {
        layoutElement = transform.parent.GetComponent<LayoutElement>();
        if (layoutElement == null)
        {
            return;
        }

        layoutElement.ignoreLayout = true;
        layoutElement.flexibleHeight = 0;
    }

    private void Draw(TranslationLinesHolderData data)
    {
        // A recognition message takes priority: it is shown alone and the line viewers are left as
        // they were.
        if (!(data?.languageRecognitionMessage).IsNullOrEmpty())
        {
            languageRecognitionMessageText.text = data.languageRecognitionMessage;
            languageRecognitionMessageText.gameObject.SetActive(true);
            return;
        }

        languageRecognitionMessageText.gameObject.SetActive(false);

        // No data or no lines hides every line viewer. (The data's == is false for any null side.)
        if (data is null || data.translationLines == null)
        {
            translationLineViewer.ForEach(viewer => viewer.gameObject.SetActive(false));
            return;
        }

        if (data.needToIncrement)
        {
            AnimateScroll(data);
            
            return; 
        }
        
        DrawTranslationLines(data); 
    }

    private void DrawTranslationLines(TranslationLinesHolderData data)
    {
        var i = 0;
        scrollbar.value = 0;
        // When scrolling in, the second line (index 1) gets the user icon instead of the first.
        var userIconIndex = data.needToIncrement ? 1 : 0;
        foreach (var translationLine in data.translationLines)
        {
            // Lines beyond the pool are dropped: with 3 viewers and 5 lines only the first 3 are
            // drawn; with 2 lines the third viewer is hidden by the loop below.
            if (i > translationLineViewer.Count - 1)
            {
                break;
            }

            // This only forces the icon on; a line whose flag is already true keeps it, and the
            // flag is written into the shared line data.
            translationLine.ShowUserIcon = i == userIconIndex || translationLine.ShowUserIcon;
            translationLineViewer[i].gameObject.SetActive(true);
            translationLineViewer[i].Draw(translationLine);
            i++;
        }

        while (i < translationLineViewer.Count)
        {
            translationLineViewer[i].gameObject.SetActive(false);
            i++;
        }
    }

    private void AnimateScroll(TranslationLinesHolderData data)
    {
        DrawTranslationLines(data);
        // The value jumps to 1 first and is then tweened back to 0 over 0.2 seconds.
        scrollbar.value = 1f;
        DG.Tweening.DOTween.To(() => scrollbar.value, (float value) =>
            {
                scrollbar.value = value;
            }, 0, TranslationLinesHolderData.scrollDuration);
    }

    private void TogglePanelVisibility(bool isOn)
    {
        // isOn is the value of whichever variable changed, not the combined state, so the data may
        // be redrawn while the panel stays hidden.
        panelHolder.SetActive(supportCaptions.Value && isCaptionsOn.Value);

        if (isOn)
        {
            Draw(currentTranslationLinesHolderData.Value);
        }
    }

    private void OpenSettingsPanel()
    {
        isSettingsPanelOpen.Value = true;
    }
}
