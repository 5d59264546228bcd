/*
 * Displays one procedure step (node) in a UI panel. It shows the step's header and description,
 * the procedure title, a border in the step's color, and media and text-to-speech toggles.
 * Subclasses supply the scriptable node variable to watch and how to draw the title. Awake
 * resolves that variable before wiring buttons and change handlers, then draws the node if one is
 * already set. Node and language changes go through DrawNode, TTS setting changes go through
 * CanShowTtsButton, and DeInitEvents removes the InitEvents handlers on destroy.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;

public abstract class BaseProcedureNodeViewer : MonoBehaviour
{
    [Header("General Node UI")]
    [SerializeField] protected FrontlineText headerText;
    [SerializeField] private FrontlineText descriptionText;
    [SerializeField] protected FrontlineCustomImage panelImage;
    [SerializeField] protected FrontlineButton mediaButton;
    [SerializeField] private FrontlineButton textToSpeechPlayButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isTTSActive;
    [SerializeField] private ScriptableVariable<CloudTTSManager.TTSState> procedureButtonsState;
    [SerializeField] private ScriptableVariable<ProcedureSettingsData> activeProcedureSettings;
    [SerializeField] private ScriptableVariable<int> selectedLanguage;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;

    [SerializeField] private ScriptableEventInvoker<bool> onPlayTTSClicked;

    private ScriptableVariable<Node> _activeNode;
    /// <summary>
    /// Last node actually drawn. DrawNode compares it by reference to skip redrawing the same node.
    /// </summary>
    protected Node _activeNodeValue;
    private Color originalPanelColor;

    protected abstract void DrawHeader(string header);
    protected abstract ScriptableVariable<Node> GetNodeVariable();


    private void Awake()
    {
        // Must run first, because InitEvents and the initial draw both dereference _activeNode.
        _activeNode = GetNodeVariable();
        InitButtons();
        InitEvents();
        if (NodeIsActive(_activeNode.Value))
            DrawNode(_activeNode.Value);
    }

    private bool NodeIsActive(Node node)
    {
        // A node counts as active only when it exists and has a non-empty Identifier.
        return !string.IsNullOrEmpty(node?.Identifier);
    }

    protected virtual void OnDestroy()
    {
        DeInitEvents();
    }

    protected virtual void InitButtons()
    {
        // The media toggle writes into the shared panel-open flag, and SetMediaButtonState mirrors
        // flag changes back onto the toggle with SetIsOnWithoutNotify.
        mediaButton.onValueChanged += state => { isProcedureMediaPanelOpen.Value = state; };
        textToSpeechPlayButton.onValueChanged += onPlayTTSClicked.Invoke;
    }

    protected virtual void InitEvents()
    {
        _activeNode.OnValueChanged += DrawNode;
        isProcedureMediaPanelOpen.OnValueChanged += SetMediaButtonState;
        isTTSActive.OnValueChanged += SetTtsButtonVisibility;
        procedureButtonsState.Connect(this, SetTtsButtonState);
        selectedLanguage.OnValueChanged += OnLanguageChanged;
    }

    protected virtual void DeInitEvents()
    {
        _activeNode.OnValueChanged -= DrawNode;
        isProcedureMediaPanelOpen.OnValueChanged -= SetMediaButtonState;
        isTTSActive.OnValueChanged -= SetTtsButtonVisibility;
        selectedLanguage.OnValueChanged -= OnLanguageChanged;
    }

    private string FormatText(string text)
    {
        // Blank or whitespace-only text becomes an empty string. Otherwise naming is processed
        // first and the result is then parsed as HTML.
        return string.IsNullOrWhiteSpace(text) ? string.Empty : Functions.ParseHtmlText(Functions.ProcessTextForNaming(text));
    }

    private void SetMediaButtonState(bool state)
    {
        mediaButton.SetIsOnWithoutNotify(state);
    }

    private void OnLanguageChanged(int languageIndex)
    {
        // The language index is not used. The node currently in the variable is passed back to
        // DrawNode.
        DrawNode(_activeNode.Value);
    }

    protected virtual void DrawNode(Node data)
    {
        // Skips nodes without an identifier and the node already drawn. End nodes are skipped too,
        // so the panel keeps the previous step.
        if (!NodeIsActive(data) || _activeNodeValue == data) return;
        if (data.isEndNode) return;

        mediaButton.SetIsOnWithoutNotify(isProcedureMediaPanelOpen.Value);
        // The media button is shown only when the node has at least one media file reference.
        mediaButton.gameObject.SetActive(data.NodeMediaFilesRefs.Count>0);
        headerText.text = FormatText(data.StepHeader);
        descriptionText.text = FormatText(data.StepText);
        // The procedure title is drawn only when a procedure is set. Otherwise the subclass header
        // is left as it was.
        if (activeProcedure.Value != null)
        {
            DrawHeader(FormatText(activeProcedure.Value.ProcedureName));
        }

        SetTtsButtonVisibility(CanShowTtsButton(data));
        // Recorded only after drawing, so an early return keeps the previous node as the
        // comparison reference.
        _activeNodeValue = data;

        SetPanelColor(data);
    }

    protected void SetPanelColor(Node data)
    {
        // Parsed with Unity's HTML color parser, so "#3366CC" or "red" work. Anything unparsable,
        // including null, falls back to the theme border.
        if (TryGetColorFromString(data.Color, out Color color))
        {
            SetBorderColors(color);
        }
        else
        {
            ResetPanelColorsToDefault();
        }
    }

    private bool TryGetColorFromString(string colorString, out Color color)
    {
        bool success = ColorUtility.TryParseHtmlString(colorString, out color);
        return success;
    }

    private void SetBorderColors(Color baseColor)
    {
        panelImage.enableBorder = true;
        // Darkens the node color by 0.1 per channel and keeps alpha, so #3366CC (0.2, 0.4, 0.8)
        // becomes (0.1, 0.3, 0.7).
        panelImage.borderColor = new Color(baseColor.r - .1f, baseColor.g - .1f, baseColor.b - .1f, baseColor.a);

        panelImage.SetVerticesDirty();
    }

    private void ResetPanelColorsToDefault()
    {
        // Only the color is reset; enableBorder stays as the last colored node set it.
        panelImage.borderColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.BlueSchema)
            .Normal.BorderColor;
        panelImage.SetVerticesDirty();
    }


    private bool CanShowTtsButton(Node data)
    {
        if (data == null) return false;

        // Offered when the step has body text with auto-TTS on, or a header with title reading on.
        // A missing settings object counts as off.
        if ((!string.IsNullOrEmpty(data.StepText) && activeProcedureSettings.Value?.AutoTTS == true) ||
            (!string.IsNullOrEmpty(data.StepHeader) && activeProcedureSettings.Value?.SayNodeTitle == true))
        {
            // Even then, TTS must be active and the node must not be an end node.
            if (isTTSActive.Value)
            {
                return !data.isEndNode;
            }
        }

        return false;
    }

    private void SetTtsButtonState(CloudTTSManager.TTSState state)
    {
        textToSpeechPlayButton.SetIsOnWithoutNotify(state == CloudTTSManager.TTSState.Play);
    }

    private void SetTtsButtonVisibility(bool state)
    {
        // The incoming flag is ignored; visibility is recomputed for the node currently held in
        // the variable.
        textToSpeechPlayButton.gameObject.SetActive(CanShowTtsButton(_activeNode.Value));
    }
    
}
