/*
 * Shows one material's colour, metallic, smoothness and emission intensity, and turns each user
 * change into a StandardMaterialPropertyChangeData sent through the matching scriptable event. An
 * edit event stores the material, opens the panel, fills the sliders and colour swatch from it and
 * requests its thumbnail; the thumbnail reply sets the preview sprite and refreshes the values
 * again. Slider moves and colour picker changes send intermediate updates, while a submit or
 * cancel sends the final change and ends the edit session. All handlers share one session record
 * through isFirstEdit and propertyChangeData, so the old value, old colour and dirty flag are
 * captured once, before the first change.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data.MaterialEditor;
using SELVEVIK.FunctionalPatterns;
using RuntimeInspectorNamespace;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Viewer for showing the properties of the selected material
/// </summary>
public class MaterialPropertyEditorViewer : MonoBehaviour
{
    /// <summary>
    /// Swatch that follows the colour while it is edited and after it is refreshed.
    /// </summary>
    [SerializeField]
    FrontlineCustomImage colorPreviewImage;
    /// <summary>
    /// Tinted dark or bright by SetEditColorIcon so it stays readable on top of the swatch colour.
    /// </summary>
    [SerializeField] FrontlineIcon editColorIcon;

    [SerializeField] FrontlineButton colorPickerButton;

    [SerializeField] FrontlineCustomImage previewImage;

    [SerializeField]
    FrontlineButton closeButton;

    [SerializeField]
    PropertySliderViewer metallicSliderViewer;

    [SerializeField] PropertySliderViewer smoothnessSliderViewer;
    [SerializeField] PropertySliderViewer emissionSliderViewer;

    /// <summary>
    /// Entry point that selects the material to show; a null payload clears materialData and
    /// returns before the panel is touched.
    /// </summary>
    [SerializeField]
    ScriptableEventListener<LocalStandardMaterialData> onMaterialEditEvent;

    [SerializeField]
    ScriptableEventInvoker<StandardMaterialPropertyChangeData> setStandardMaterialColorEvent;

    [SerializeField] ScriptableEventInvoker<StandardMaterialPropertyChangeData> setStandardMaterialMetallicEvent;
    [SerializeField] ScriptableEventInvoker<StandardMaterialPropertyChangeData> setStandardMaterialSmoothnessEvent;

    [SerializeField]
    ScriptableEventInvoker<StandardMaterialPropertyChangeData> setStandardMaterialEmissionIntensityEvent;

    [SerializeField]
    ScriptableEventInvoker<List<Material>> requestMaterialThumbnailsEvent;

    /// <summary>
    /// Each reply maps materials to textures; only the entry for the material being edited is used.
    /// </summary>
    [SerializeField]
    ScriptableEventListener<Dictionary<Material, Texture2D>> onMaterialThumbnailChangedEvent;

    [SerializeField] ScriptableEventListener<string> onMaterialWasDeletedEvent;

    /// <summary>
    /// The material is being edited
    /// </summary>
    LocalStandardMaterialData materialData;

    /// <summary>
    /// True while no edit session is open; the next change handler opens one by building a new
    /// propertyChangeData.
    /// </summary>
    bool isFirstEdit = true;
    bool isMouseDown;

    /// <summary>
    /// Null between sessions; one record is reused by every event of a session, so OldValue,
    /// OldColor and WasDirty keep the state from before the first change.
    /// </summary>
    StandardMaterialPropertyChangeData propertyChangeData;

    /// <summary>
    /// Subscribes and wires the picker button before hiding the panel, so the panel starts hidden
    /// until an edit event calls TogglePanel(true).
    /// </summary>
    void Start()
    {
        InitializeEvents();

        colorPickerButton.clicked += () =>
        {
            // The picker starts from the material's current colour and reports back through
            // OnColorChanged, OnColorSubmit and OnColorCancel.
            ColorPicker.Instance.Show(OnColorChanged, materialData.GetColor(), GetComponentInParent<Canvas>(),
                OnColorSubmit, OnColorCancel, true);
        };

        gameObject.SetActive(false);
    }


    void OnDestroy()
    {
        UninitializeEvents();
    }

    void InitializeEvents()
    {
        onMaterialEditEvent += OnMaterialEdit;
        metallicSliderViewer.OnSliderSubmit += OnMetallicSliderSubmit;
        metallicSliderViewer.OnSliderValueChanged += MetallicSliderViewerOnSliderValueChanged;

        smoothnessSliderViewer.OnSliderSubmit += OnSmoothnessSliderSubmit;
        smoothnessSliderViewer.OnSliderValueChanged += SmoothnessSliderViewerOnSliderValueChanged;

        emissionSliderViewer.OnSliderSubmit += OnEmissionSliderSubmit;
        emissionSliderViewer.OnSliderValueChanged += EmissionSliderViewerOnSliderValueChanged;

        onMaterialThumbnailChangedEvent += OnMaterialThumbnailChanged;
        onMaterialWasDeletedEvent += OnMaterialWasDeleted;

        closeButton.clicked += () => TogglePanel(false);
    }

    void UninitializeEvents()
    {
        onMaterialEditEvent -= OnMaterialEdit;
        metallicSliderViewer.OnSliderSubmit -= OnMetallicSliderSubmit;
        metallicSliderViewer.OnSliderValueChanged -= MetallicSliderViewerOnSliderValueChanged;

        smoothnessSliderViewer.OnSliderSubmit -= OnSmoothnessSliderSubmit;
        smoothnessSliderViewer.OnSliderValueChanged -= SmoothnessSliderViewerOnSliderValueChanged;

        emissionSliderViewer.OnSliderSubmit -= OnEmissionSliderSubmit;
        emissionSliderViewer.OnSliderValueChanged -= EmissionSliderViewerOnSliderValueChanged;

        onMaterialThumbnailChangedEvent -= OnMaterialThumbnailChanged;
        onMaterialWasDeletedEvent -= OnMaterialWasDeleted;
    }

    #region PropertyChangeData

    /// <summary>
    /// Opens a session for a slider property; callers pass the material's value before any change
    /// is sent, e.g. materialData.Metallic, so OldValue can undo it.
    /// </summary>
    void OnFirstEdit(float value)
    {
        OnFirstEdit();

        propertyChangeData.OldValue = value;
    }

    /// <summary>
    /// Every session records the colour and dirty flag, even when only a slider is edited.
    /// </summary>
    void OnFirstEdit()
    {
        isFirstEdit = false;

        propertyChangeData = new StandardMaterialPropertyChangeData();
        propertyChangeData.DataToChange = materialData;
        propertyChangeData.OldColor = materialData.GetColor();
        propertyChangeData.WasDirty = materialData.IsDirty;
    }

    /// <summary>
    /// Ends the session so the next change captures fresh old values instead of reusing this
    /// record.
    /// </summary>
    void ResetFirstEdit()
    {
        isFirstEdit = true;

        propertyChangeData = null;
    }

    #endregion

    #region View Data Handling

    /// <summary>
    /// Any open colour picker is cancelled before materialData is replaced.
    /// </summary>
    void OnMaterialEdit(LocalStandardMaterialData materialData)
    {
        CloseColorPicker();

        this.materialData = materialData;

        // This is a way of closing the viewer
        if (materialData == null)
        {
            return;
        }

        TogglePanel(true);

        RefreshValues();

        // The reply arrives through OnMaterialThumbnailChanged.
        requestMaterialThumbnailsEvent.Invoke(new List<Material> { materialData.GetMaterial() });
    }

    #endregion

    #region Sliders

    /// <summary>
    /// A submit with no earlier change still opens a session here, so OldColor is the colour before
    /// this submit.
    /// </summary>
    void OnColorSubmit(Color32 color)
    {
        if (isFirstEdit)
        {
            OnFirstEdit();
        }

        propertyChangeData.NewColor = color;
        propertyChangeData.ChangeForPreview = false;

        setStandardMaterialColorEvent.Invoke(propertyChangeData);

        colorPreviewImage.color = color;

        ResetFirstEdit();
    }

    void SetEditColorIcon(Color color)
    {
        // Luma from the weights 0.299, 0.587 and 0.114: yellow (1,1,0) gives 0.886, above 0.5, so
        // the icon is dark; blue (0,0,1) gives 0.114, so it is bright.
        float v = (0.299f * color.r + 0.587f * color.g + 0.114f * color.b);
        editColorIcon.color =
            UIThemeManager.GetContentColor(v > 0.5f ? ContentColor.Dark : ContentColor.Bright);
    }

    /// <summary>
    /// Leaves the session open so all picker moves share one record until submit or cancel.
    /// </summary>
    void OnColorChanged(Color32 color)
    {
        if (isFirstEdit)
        {
            OnFirstEdit();
        }

        propertyChangeData.NewColor = color;

        setStandardMaterialColorEvent.Invoke(propertyChangeData);

        colorPreviewImage.color = color;

        SetEditColorIcon(color);
    }

    /// <summary>
    /// Restores the colour captured at the first edit, then ends the session so the next edit starts
    /// a fresh record.
    /// </summary>
    void OnColorCancel(Color32 color)
    {
        // Cancelling with no earlier change opens a session here, so OldColor equals the current
        // colour and the restore sends an unchanged colour. The colour argument is not used.
        if (isFirstEdit)
        {
            OnFirstEdit();
        }

        var originalColor = propertyChangeData.OldColor;

        propertyChangeData.NewColor = originalColor;

        setStandardMaterialColorEvent.Invoke(propertyChangeData);

        colorPreviewImage.color = originalColor;

        SetEditColorIcon(originalColor);

        ResetFirstEdit();
    }

    /// <summary>
    /// Typing a value with no drag reaches this with no session, so OldValue is read from the
    /// material before the new value is sent.
    /// </summary>
    void OnMetallicSliderSubmit(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.Metallic);
        }

        propertyChangeData.NewValue = value;
        propertyChangeData.ChangeForPreview = false;

        setStandardMaterialMetallicEvent.Invoke(propertyChangeData);

        ResetFirstEdit();
    }

    void OnSmoothnessSliderSubmit(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.Smoothness);
        }

        propertyChangeData.NewValue = value;
        propertyChangeData.ChangeForPreview = false;

        setStandardMaterialSmoothnessEvent.Invoke(propertyChangeData);

        ResetFirstEdit();
    }

    void OnEmissionSliderSubmit(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.EmissionIntensity);
        }

        propertyChangeData.NewValue = value;
        propertyChangeData.ChangeForPreview = false;

        setStandardMaterialEmissionIntensityEvent.Invoke(propertyChangeData);

        ResetFirstEdit();
    }

    /// <summary>
    /// Sends each drag step with the same record; OnSmoothnessSliderSubmit on mouse release closes
    /// the session.
    /// </summary>
    void SmoothnessSliderViewerOnSliderValueChanged(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.Smoothness);
        }

        propertyChangeData.NewValue = value;

        setStandardMaterialSmoothnessEvent.Invoke(propertyChangeData);
    }

    void MetallicSliderViewerOnSliderValueChanged(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.Metallic);
        }

        propertyChangeData.NewValue = value;

        setStandardMaterialMetallicEvent.Invoke(propertyChangeData);
    }

    void EmissionSliderViewerOnSliderValueChanged(float value)
    {
        if (isFirstEdit)
        {
            OnFirstEdit(materialData.EmissionIntensity);
        }

        propertyChangeData.NewValue = value;

        setStandardMaterialEmissionIntensityEvent.Invoke(propertyChangeData);
    }

    #endregion

    /// <summary>
    /// Closing also cancels the colour picker; opening leaves it alone.
    /// </summary>
    void TogglePanel(bool state)
    {
        if (!state)
        {
            CloseColorPicker();
        }

        gameObject.SetActive(state);
    }

    static void CloseColorPicker()
    {
        if (ColorPicker.Instance.isActiveAndEnabled)
        {
            ColorPicker.Instance.Cancel();
        }
    }

    /// <summary>
    /// Closes only when the deleted material is the one being shown; materialData itself is left
    /// set.
    /// </summary>
    void OnMaterialWasDeleted(string materialGuid)
    {
        if (materialData != null && materialGuid.Equals(materialData.Guid))
        {
            TogglePanel(false);
        }
    }

    /// <summary>
    /// SetSliderValue does not raise slider events, so refreshing does not open an edit session.
    /// </summary>
    void RefreshValues()
    {
        metallicSliderViewer.SetSliderValue(materialData.Metallic);
        smoothnessSliderViewer.SetSliderValue(materialData.Smoothness);
        emissionSliderViewer.SetSliderValue(materialData.EmissionIntensity);
        var color = materialData.GetColor();
        colorPreviewImage.color = color;
        SetEditColorIcon(color);
    }

    /// <summary>
    /// Runs on every thumbnail reply, including replies for other materials, and then refreshes the
    /// values.
    /// </summary>
    void OnMaterialThumbnailChanged(Dictionary<Material, Texture2D> thumbnailsDictionary)
    {
        if (materialData == null)
        {
            return;
        }

        thumbnailsDictionary.LookUp(materialData?.GetMaterial()).Do(spriteTexture =>
        {
            // The sprite covers the whole texture with its pivot at the bottom-left corner and 100
            // pixels per unit.
            SetPreviewImage(Sprite.Create(spriteTexture,
                new Rect(0.0f, 0.0f, spriteTexture.width, spriteTexture.height), new Vector2(0, 0), 100.0f, 0,
                SpriteMeshType.Tight));
        });

        RefreshValues();
    }

    void SetPreviewImage(Sprite sprite)
    {
        previewImage.sprite = sprite;
    }
}
