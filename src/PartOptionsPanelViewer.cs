/*
 * A popup panel for editing a part's options. An event carrying a part ID and an anchor
 * RectTransform opens it beside the anchor, loads that part's data from the service and redraws
 * the toggles and colour swatch. Each toggle change, colour submit or colour reset writes one
 * field into the held data and passes it back to the service. A left click outside the panel's
 * rectangle hides it. The handlers assume a part has been opened, because currentPartOptionData is
 * assigned only in OpenPartOptionsPanel.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data;
using RuntimeInspectorNamespace;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData;

/// <summary>
/// Отображает панель с параметрами для маркера
/// </summary>
public class PartOptionsPanelViewer : MonoBehaviour
{
    [Header("ui elements")]
    [SerializeField]
    private FrontlineButton isActivatorButton;

    [SerializeField]
    private FrontlineButton isShowBreadCrumbButton;

    [SerializeField]
    private FrontlineButton pickHighlightColorButton;

    [SerializeField]
    private FrontlineButton returnColorToDefaultButton;

    [SerializeField]
    private FrontlineCustomImage highlightColorImage;

    [Header("scriptable objects")]
    [SerializeField]
    private ScriptableEventListener<string, RectTransform> openPartOptionsPanelEvent;

    [SerializeField]
    private PartsOptionsService partsOptionsService;

    /// <summary>
    /// Data of the part being shown, which every handler reads and writes. It is unset until the
    /// first open event.
    /// </summary>
    private PartOptionData currentPartOptionData;
    private Canvas panelCanvas;

    private void Awake()
    {
        // If no parent Canvas is found, Awake throws before the open event and the button handlers
        // are connected.
        panelCanvas = GetComponentInParent<Canvas>();
        if (panelCanvas == null)
            throw new Exception("Panel Canvas is null");

        openPartOptionsPanelEvent.Connect(this, OpenPartOptionsPanel);

        InitUIEvents();
    }

    private void Start()
    {
        // Runs after Awake has made its connections, so the panel starts hidden until the first
        // open event.
        gameObject.SetActive(false);
    }

    private void InitUIEvents()
    {
        isActivatorButton.onValueChanged += OnIsActivatorButtonValueChanged;

        isShowBreadCrumbButton.onValueChanged += OnIsShowBreadCrumbButtonValueChanged;

        pickHighlightColorButton.clicked += OnPickHighlightColorButtonClicked;

        returnColorToDefaultButton.clicked += ReturnColorToDefault;
    }

    private void ReturnColorToDefault()
    {
        // Color.clear has alpha 0. Draw and the picker treat alpha 0 as no override, so the reset
        // button hides and the picker starts from red.
        currentPartOptionData.HighlightOverrideColor = Color.clear;
        partsOptionsService.SetPartOptionData(currentPartOptionData);
        Draw();
    }

    private void Update()
    {
        //если нажата ЛКМ и мышь не находится над панелью, то отключаем панель
        if(Input.GetMouseButtonDown(0) && !IsPointerOverPanel())
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Возвращает находится ли курсор над панелью
    /// </summary>
    private bool IsPointerOverPanel()
    {
        return RectTransformUtility.RectangleContainsScreenPoint(
            (RectTransform)transform,
            Input.mousePosition,
            panelCanvas.worldCamera);
    }

    private void OnPickHighlightColorButtonClicked()
    {
        Color colorToOpen = currentPartOptionData.HighlightOverrideColor;
        // With a cleared override (alpha 0), the picker opens at red rather than at a transparent
        // colour.
        if (currentPartOptionData.HighlightOverrideColor.a <= 0f)
            colorToOpen = Color.red;

        // While picking, only the swatch previews the colour. The data changes only on submit, and
        // cancel redraws from the stored data.
        ColorPicker.Instance.Show(
                colorChangedCallback: OnColorChanged,
                startColor: colorToOpen,
                canvas: GetComponentInParent<Canvas>(),
                submitCallback: OnColorSubmit,
                cancelCallback: OnColorCancel,
                supportsAlpha: false);
    }

    private void OnColorSubmit(Color32 color)
    {
        currentPartOptionData.HighlightOverrideColor = color;
        Draw();
        partsOptionsService.SetPartOptionData(currentPartOptionData);
    }

    //вызывается, когда юзер отменяет выбранный цвет
    private void OnColorCancel(Color32 a)
    {
        // Replaces the preview colour that OnColorChanged put on the swatch with the stored
        // colour.
        Draw();
    }

    //вызывается каждый раз когда изменяется отображаемый цвет
    private void OnColorChanged(Color32 color)
    {
        // Preview only: the colour is not stored, and ApplyStyle is not called here.
        highlightColorImage.fillColor = color;
    }

    //вызывается, когда меняется показ хлебных крошек
    private void OnIsShowBreadCrumbButtonValueChanged(bool newVal)
    {
        currentPartOptionData.IsShowBreadcrumbs = newVal;
        partsOptionsService.SetPartOptionData(currentPartOptionData);
    }

    //вызывается, когда меняется является ли активатором
    private void OnIsActivatorButtonValueChanged(bool newVal)
    {
        currentPartOptionData.CanBeActivator = newVal;
        partsOptionsService.SetPartOptionData(currentPartOptionData);
    }

    private void OpenPartOptionsPanel(string partID, RectTransform positionToOpen)
    {
        // Closes a picker left open for the previous part, so that its submit callback cannot
        // write a colour into the newly loaded part.
        ColorPicker.Instance.Close();

        gameObject.SetActive(true);

        Vector3 newPos = positionToOpen.position;
        // Places the panel 5 world units to the right of the anchor.
        newPos.x += 5;
        transform.position = newPos;

        currentPartOptionData =
            partsOptionsService.GetPartOptionData(partID);

        Draw();
    }

    private void Draw()
    {
        // The WithoutNotify setters keep redraws from firing the toggle handlers, which would
        // otherwise save data again.
        isActivatorButton.SetIsOnWithoutNotify(
            currentPartOptionData.CanBeActivator);

        isShowBreadCrumbButton.SetIsOnWithoutNotify(
            currentPartOptionData.IsShowBreadcrumbs);

        highlightColorImage.fillColor =
            currentPartOptionData.HighlightOverrideColor;

        highlightColorImage.ApplyStyle();

        // The reset button is shown only while an override with alpha above 0 is set.
        returnColorToDefaultButton.gameObject.SetActive(
            currentPartOptionData.HighlightOverrideColor.a > 0f);
    }
}
