/*
 * Main node viewer. It draws activeProcedureNode with an input control chosen by InputParams.Type,
 * a warning button and the score. Visibility needs the procedure open, and while the digital twin
 * is open it also needs is3DProcedure. A visible summary hides the content. Input handlers live in
 * a dictionary built in Start.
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
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public class ProcedureNodeViewer : BaseProcedureNodeViewer
{
    [Header("Basic Node UI")]
    [SerializeField] private FrontlineInputField userInputField;
    [SerializeField] private PictureTaker pictureTaker;
    [SerializeField] private FrontlineButton openWarningPopupButton;
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private FrontlineText procedureScoreText;
    
    [SerializeField] private GameObject inputPanelHolder;
    [SerializeField] private RectTransform bottomRow;

    [Header("Basic Node Scriptable Variables")]
    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;
    [SerializeField] private ScriptableVariable<int> activeProcedureScore;
    [SerializeField] private ScriptableVariable<bool> isStepWithAnimation;
    [SerializeField] private ScriptableVariable<bool> isProcedureAnimationPlaying;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;
    
    [Header("Basic Node Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker procedureStringInputChangedEvent;
    [SerializeField] private ScriptableEventInvoker<Sprite> procedureImageInputChangedEvent;
    [SerializeField] private ScriptableEventListener requestNextProcedureNodeEvent;
    [SerializeField] private ScriptableEventListener requestPreviousProcedureNodeEvent;
    [SerializeField] private ScriptableEventInvoker requestOpenActiveWarningPopupEvent;
    
    
    /// <summary>
    /// When true, the viewer stays visible and keeps drawing nodes while the digital twin is open.
    /// </summary>
    public bool is3DProcedure = false;
    
    /// <summary>
    /// Images per node for the session, cleared in OnProcedureCloseClicked and shown again by
    /// HandleImageInput.
    /// </summary>
    private Dictionary<Node, Sprite> sessionUploadedImages = new Dictionary<Node, Sprite>();
    /// <summary>
    /// Empty until Start runs, so any lookup before then takes the error branch.
    /// </summary>
    private Dictionary<inputTypeEnum, Action<Node>> inputActions = new Dictionary<inputTypeEnum, Action<Node>>();

    private void Start()
    {
        isProcedureSummaryVisible.Value = false;
        SetPanelVisibility(isProcedureOpen.Value);
        InitInputActions();
    }

    private void InitInputActions()
    {
        inputActions = new Dictionary<inputTypeEnum, Action<Node>>
        {
            { inputTypeEnum.BARCODE, HandleBarcodeInput },
            { inputTypeEnum.NUMBER, HandleNumberInput },
            { inputTypeEnum.IMAGE, HandleImageInput },
            { inputTypeEnum.TEXT, HandleTextInput }
        };
    }

    protected override void InitButtons()
    {
        base.InitButtons();
        openWarningPopupButton.clicked += requestOpenActiveWarningPopupEvent.Invoke;
    }
    
    protected override void InitEvents()
    {
        isProcedureOpen.Connect(this, SetPanelVisibility);
        isProcedureSummaryVisible.Connect(this, OnProcedureSummaryVisibilityChanged);
        isDigitalTwinOpen.Connect(this, OnDigitalTwinOpenChanged);
        base.InitEvents();
    }

    private void OnDigitalTwinOpenChanged(bool state)
    {
        SetPanelVisibility(isProcedureOpen.Value);
    }

    private void SetPanelVisibility(bool state)
    {
        contentHolder.SetActive(ShowProcedureNode(state));
    }

    private bool ShowProcedureNode(bool state)
    {
        var isNormalMode = !isDigitalTwinOpen.Value;
        var is3Dmode = is3DProcedure; 
        // For example, procedure open, twin open and not 3D gives false.
        return state && (isNormalMode || is3Dmode) ;
    }

    protected override void DrawNode(Node data)
    {
        if (data == null) return;
        // Same rule as ShowProcedureNode: in twin mode a non-3D viewer leaves the node undrawn.
        if (isDigitalTwinOpen.Value && !is3DProcedure)
        {
            return;
        }
        base.DrawNode(data);
        DrawInputs(data);
        // The warning button shows only when the node lists warning popup identifiers.
        openWarningPopupButton.gameObject.SetActive(data.WarningPopupIdentifiers.Count > 0);
        procedureScoreText.gameObject.SetActive(ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_TO_USER);
        procedureScoreText.text = $"Score {activeProcedureScore.Value}";
        SetMobileView();
    }

    private void DrawInputs(Node data)
    {
        // Hiding all inputs first keeps controls from the previous node from lingering; at most
        // one is shown again.
        ResetInputs();
        SetInputField(data);
    }
    
    private void ResetInputs()
    {
        userInputField.gameObject.SetActive(false);
        pictureTaker.gameObject.SetActive(false);
        inputPanelHolder.SetActive(false);
    }

    private void SetMobileView()
    {
        if (ApplicationConfig.IsMobile() && isDigitalTwinOpen.Value)
        {
            var rectTransform = this.gameObject.GetRectTransform();
            // Zero offsets put the edges on the anchors, and the radius is removed for mobile in
            // twin mode.
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            panelImage.Radius = UIRadiuses.Type.None;
        }
    }

    private void SetInputField(Node data)
    {
        // A missing input field or null InputParams leaves every input hidden.
        if (!IsValidInput(data)) return;
        // An unknown type logs an error and leaves the input panel hidden.
        inputActions.LookUp(data.InputParams.Type)
            .Match(action =>
                {
                    inputPanelHolder.SetActive(true);
                    action.Invoke(data);
                },
                () => Debug.LogError("Procedure input type not found"));
    }
    
    private bool IsValidInput(Node data)
    {
        return userInputField && (data != null && data.InputParams != null);
    }

    private void SetInputFieldProperties(TMP_InputField.ContentType contentType, string placeholderText, string defaultValue)
    {
        userInputField.gameObject.SetActive(true);
        userInputField.contentType = contentType;
        userInputField.placeholder.gameObject.SetActive(true);
        userInputField.placeholder.GetComponent<FrontlineText>().text = placeholderText;
        // A null or empty default clears any text left from the previous node.
        userInputField.text = !string.IsNullOrEmpty(defaultValue) ? defaultValue : "";
    }

    private void HandleBarcodeInput(Node data)
    {
        // Barcodes use the same decimal-number content type as numbers.
        SetInputFieldProperties(TMP_InputField.ContentType.DecimalNumber, "Enter barcode number...", data.InputParams.DefaultValue);
    }

    private void HandleNumberInput(Node data)
    {
        SetInputFieldProperties(TMP_InputField.ContentType.DecimalNumber, "Enter number...", data.InputParams.DefaultValue);
    }
    
    private void HandleTextInput(Node data)
    {
        SetInputFieldProperties(TMP_InputField.ContentType.Standard, "Enter text...", data.InputParams.DefaultValue);
    }

    private void HandleImageInput(Node data)
    {
        if (!pictureTaker)
            return;
        pictureTaker.gameObject.SetActive(true);
        // Exceptions from ShowPreview are logged so the preview reset below still runs.
        try
        {
            pictureTaker.ShowPreview(true);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }

        // The preview is cleared first, then set to this node's stored image if one exists.
        pictureTaker.SetPreviewImage(null);
        sessionUploadedImages.LookUp(data).Do(img =>
        {
            pictureTaker.SetPreviewImage(img);
        });
    }

    protected override void DrawHeader(string header)
    {
        //skip
    }

    protected override ScriptableVariable<Node> GetNodeVariable()
    {
        return activeProcedureNode;
    }

    private void OnProcedureCloseClicked()
    {
        sessionUploadedImages.Clear();
        closeProcedureEvent.Invoke();
    }

    private void OnProcedureSummaryVisibilityChanged(bool state)
    {
        // hide the node when the summary is shown;
        var shouldBeOpen = !state && isProcedureOpen.Value;
        // Shown only when the summary is hidden and the procedure is open.
        contentHolder.SetActive(shouldBeOpen);
    }
}
