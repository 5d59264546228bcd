/*
 * Shows the active procedure step: the input widget matching the node's input type, a
 * warning-popup button, the score, and an animation slider with a play toggle. User text is
 * written into the node's InputParams when editing ends, and photos are stored in
 * sessionUploadedImages keyed by node. Each of these writes raises a change event, and revisiting
 * a step shows the stored value or picture again. The slider, the play toggle and the animation
 * holder follow scriptable variables, and the step header is sent to the top bar through
 * drawXRTopBarEvent. Start resets the summary flag and begins a fresh image dictionary.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.RuntimeManagment;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///     Main viewer for digital twin node.
/// </summary>
/// <seealso cref="BaseProcedureNodeViewer"/>
public sealed class XRProcedureNodeViewer : BaseProcedureNodeViewer
{
    [Header("Basic Node UI")]
    [SerializeField] private FrontlineInputField    userInputField;
    [SerializeField] private PictureTaker           pictureTaker;
    [SerializeField] private FrontlineButton        openWarningPopupButton;
    [SerializeField] private GameObject             contentHolder;
    [SerializeField] private FrontlineText          procedureScoreText;
    [SerializeField] private Slider                 procedurePlaySlider;
    [SerializeField] private GameObject             animationPlayHolder;
    [SerializeField] private FrontlineButton        playButton;
    
    [Header("Basic Node Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node>                                   activeProcedureNode;
    [SerializeField] private ScriptableVariable<bool>                                   isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<int>                                    activeProcedureScore;
    [SerializeField] private ScriptableVariable<float>                                  activeProcedureNodeTime;
    [SerializeField] private ScriptableVariable<bool>                                   isStepWithAnimation;
    [SerializeField] private ScriptableVariable<bool>                                   isProcedureAnimationPlaying;
    [SerializeField] private ScriptableVariable<bool>                                   isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool>                                   isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool>                                   isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<Dictionary<Node, Sprite>>               sessionUploadedImages;
    
    [Header("Basic Node Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker<XRTopBarData>   drawXRTopBarEvent;
    [SerializeField] private ScriptableEventInvoker                 closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker                 procedureStringInputChangedEvent;
    [SerializeField] private ScriptableEventInvoker<Sprite>         procedureImageInputChangedEvent;
    [SerializeField] private ScriptableEventListener                requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener                requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker                 exitDigitalTwinEvent;
    [SerializeField] private ScriptableEventInvoker                 requestCloseXRProcedureEvent;
    [SerializeField] private ScriptableEventInvoker                 requestOpenActiveWarningPopupEvent;
    [SerializeField] private ScriptableEventInvoker                 playActiveNodeStepEvent;
    
    private float defaultPanelPosition;
    
    private float rectTransformWidth = 600f;
    
    private void Start()
    {
        isProcedureSummaryVisible.Value = false;
        // A new dictionary on each Start means pictures from an earlier session are not shown.
        sessionUploadedImages.Value = new Dictionary<Node, Sprite>();
    }
    
    protected override void InitEvents()
    {
        defaultPanelPosition = contentHolder.transform.localPosition.x;
        
        // Next and previous requests both only fade the content back in; no node change happens in
        // these handlers.
        requestNextProcedureNodeEvent.Connect(this, OnNextButtonClicked);
        requestPreviousProcedureNodeEvent.Connect(this, OnPreviousButtonClicked);
        
        activeProcedureNodeTime.Connect(this, SetSliderValue);
        isProcedureAnimationPlaying.Connect(this, SetPlayButtonState);
        isStepWithAnimation.Connect(this, SetAnimationPlayerVisibility);
        
        base.InitEvents();
    }

    private void OnPreviousButtonClicked()
    {
        contentHolder.transform.DOKill();
        SetCanvasGroupAlpha();
    }

    private void OnNextButtonClicked()
    {
        contentHolder.transform.DOKill();
        SetCanvasGroupAlpha();
    }

    /// <summary>
    /// Stops earlier fades and fades the content from 0 to 1 over 0.2 seconds, so fast step changes
    /// restart the fade.
    /// </summary>
    private void SetCanvasGroupAlpha()
    {
        var cg = contentHolder.AddOrGetComponent<CanvasGroup>();
        cg.DOKill();
        cg.DOFade(1, 0.2f).From(0);
    }

    protected override void InitButtons()
    {
        base.InitButtons();

        openWarningPopupButton.clicked += () =>
        {
            requestOpenActiveWarningPopupEvent.Invoke();
        };
        
        // Input is saved when editing ends, not on every keystroke.
        userInputField.onEndEdit.AddListener(OnInputChanged);
        pictureTaker.onImageLoaded.AddListener(OnImageInputChanged);
        playButton.onValueChanged += OnPlayButtonToggle;
    }

    private void OnPlayButtonToggle(bool play)
    {
        // Turning the toggle off stops playback through the variable; turning it on only raises
        // the play event.
        if (!play)
        {
            isProcedureAnimationPlaying.Value = false;
            return;
        }
        
        playActiveNodeStepEvent.Invoke();
    }

    protected override void DrawNode(Node data)
    {
        // A null node or the node already drawn is ignored. _activeNodeValue is set last, so if
        // DrawInputs throws for an unknown input type, the same node is drawn again next time.
        if (data is null || _activeNodeValue == data) return;
        
        base.DrawNode(data);
        
        // User input
        DrawInputs(data);
        
        // Top panel
        openWarningPopupButton.gameObject.SetActive(data.WarningPopupIdentifiers.Count > 0);
        // Score visibility depends on the active mod's SHOW_SCORE_TO_USER feature, while the score
        // text is refreshed on every draw.
        procedureScoreText.gameObject.SetActive(ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_TO_USER);
        procedureScoreText.text = "Score " + activeProcedureScore.Value;
        
        // Each new step starts with the slider at 0 until activeProcedureNodeTime changes.
        procedurePlaySlider.value = 0;
        
        SetAnimationPlayerVisibility(isStepWithAnimation.Value);
        _activeNodeValue = data;
    }

    private void SetAnimationPlayerVisibility(bool state)
    {
        // Needs both flags, so an animated step stays hidden while the digital twin is closed.
        // isDigitalTwinOpen has no connection in this class, so its changes show only on the next
        // draw or animation-flag change.
        animationPlayHolder.SetActive(state && isDigitalTwinOpen.Value);
    }

    private void SetSliderValue(float value)
    {
        procedurePlaySlider.value = value;
    }


    private void DrawInputs(Node data)
    {
        // Both widgets are hidden first, so a node without input shows neither and SetInputField
        // reactivates at most one.
        userInputField.gameObject.SetActive(false);
        pictureTaker.gameObject.SetActive(false);
        
        if (data?.InputParams is null) return;

        SetInputField(data);
    }

    private void SetInputField(Node data)
    {
        // An empty stored value passes this check; only a null one leaves both widgets hidden.
        if (!userInputField || data.InputParams?.Value == null)
            return;
        
        // For barcode, number and text the field text is overwritten below only when no value is
        // stored yet.
        var hasDefaultValue = !string.IsNullOrEmpty(data.InputParams.DefaultValue);
        var hasStoredValue = !string.IsNullOrEmpty(data.InputParams.Value);
        
        // The stored value is written for every type, including IMAGE, where the field stays
        // hidden.
        userInputField.text = data.InputParams.Value;
        
        switch (data.InputParams.Type)
        {
            case inputTypeEnum.BARCODE:
                userInputField.gameObject.SetActive(true);
                userInputField.contentType = TMP_InputField.ContentType.IntegerNumber;
                userInputField.placeholder.GetComponent<FrontlineText>().text = "Enter barcode number...";
                // Example: a stored value of "" with default "42" gives the text "Enter barcode
                // number... (default: 42)", and with no default it gives "".
                if (!hasStoredValue)
                    userInputField.text = hasDefaultValue ? "Enter barcode number... (default: " + data.InputParams.DefaultValue + ")" : "";
                break;
            case inputTypeEnum.NUMBER:
                userInputField.gameObject.SetActive(true);
                userInputField.contentType = TMP_InputField.ContentType.IntegerNumber;
                userInputField.placeholder.GetComponent<FrontlineText>().text = "Enter number...";
                if (!hasStoredValue)
                    userInputField.text = hasDefaultValue ? $"Enter number... (default: " + data.InputParams.DefaultValue + ")" : "";
                break;
            case inputTypeEnum.IMAGE:
                // Without a picture taker the method returns before any preview work.
                if (!pictureTaker) return;

                pictureTaker.gameObject.SetActive(true);
                
                // A failing ShowPreview is logged, so the preview is still cleared and refilled
                // below.
                try
                {
                    pictureTaker.ShowPreview(true);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
                
                // Cleared first so a picture from the previous step does not remain when this node
                // has none stored.
                pictureTaker.SetPreviewImage(null);
                sessionUploadedImages.Value.LookUp(data)
                    .Do(pictureTaker.SetPreviewImage);
                
                break;
            case inputTypeEnum.TEXT:
                userInputField.gameObject.SetActive(true);
                userInputField.contentType = TMP_InputField.ContentType.Standard;
                // Only the text type turns the placeholder on explicitly.
                userInputField.placeholder.gameObject.SetActive(true);
                userInputField.placeholder.GetComponent<FrontlineText>().text = "Enter text...";
                if (!hasStoredValue)
                    userInputField.text = hasDefaultValue ? "Enter text... (default: " + data.InputParams.DefaultValue + ")" : "";
                break;
            default:
                // Any input type not listed above throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    private void SetPlayButtonState(bool isPlaying)
    {
        // Sets the toggle without notification, so updating it from the variable does not call
        // OnPlayButtonToggle and raise the play event again.
        playButton.SetIsOnWithoutNotify(isPlaying);
    }

    private void OnInputChanged(string value)
    {
        // The edited node is whichever one activeProcedureNode holds when editing ends.
        OnInputChanged(activeProcedureNode.Value, value);
    }

    public void OnInputChanged(Node node, string inputVal)
    {
        node.InputParams.SetValue(inputVal, true);
        procedureStringInputChangedEvent.Invoke();
    }

    public void OnImageInputChanged(Sprite sprite)
    {
        // The indexer replaces an earlier picture for the same node; SetInputField shows it when
        // that step is drawn again.
        sessionUploadedImages.Value[activeProcedureNode.Value] = sprite;
        procedureImageInputChangedEvent.Invoke(sprite);
    }

    protected override void DrawHeader(string header)
    {
        // The header goes to the top bar instead of a text element in this panel.
        DrawTopBar(header);
    }

    protected override ScriptableVariable<Node> GetNodeVariable()
    {
        return activeProcedureNode;
    }

    private void DrawTopBar(string title)
    {
        // Pin, device info, user icon and close are all shown, and close raises
        // requestCloseXRProcedureEvent.
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = title,
            ShowPin = true,
            ShowDeviceInfo = true,
            ShowUserIcon = true,
            ShowClose = true,
            OnCloseClicked = requestCloseXRProcedureEvent.Invoke
        });
    }
}
