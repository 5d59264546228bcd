/*
 * Drives the editor's settings category: it shows the item's name, description, publish status,
 * thumbnail and the slicer and part-name toggles, and sends edits back out. Draw fills the UI in
 * Awake and again whenever the shared 3D settings variable changes, reading text and status from
 * the knowledge base service and toggle states from the settings data. Name and description edits
 * go through the validation service before reaching the knowledge base service, while thumbnail
 * and camera actions are raised as scriptable events. The background colour is previewed on the
 * render settings and only stored in its variable on submit.
 */
using System.Linq;
using SELVEVIK.FunctionalPatterns;
using Frontline.Modules.WELSANIA;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using MaterialUI;
using RuntimeInspectorNamespace;
using TMPro;
using UnityEngine;

public class DigitalTwinEditorSettingsCategoryViewer : DigitalTwinEditorCategory
{
    [Header("UI")]
    [SerializeField] private FrontlineButton changeThumbnailButton;
    [SerializeField] private FrontlineButton setCameraPositionButton;
    [SerializeField] private FrontlineButton setDefaultPositionButton;
    [SerializeField] private FrontlineButton removeThumbnailButton;
    [SerializeField] private FrontlineButton thumbnailPreviewButton;
    [SerializeField] private FrontlineCustomImage placeholderThumbnailImage;
    [SerializeField] private FrontlineButton uploadCustomThumbnailButton;
    [SerializeField] private FrontlineCustomImage thumbnailPreviewImage;
    [SerializeField] private FrontlineInputField itemNameInputField;
    [SerializeField] private FrontlineInputField itemDescriptionInputField;
    [SerializeField] private FrontlineText publishStatusText;
    [SerializeField] private FrontlineText itemNameErrorText;
    [SerializeField] private FrontlineText itemDescriptionErrorText;
    [SerializeField] private FrontlineButton slicerButton;
    [SerializeField] private FrontlineButton showPartsNamesButton;
    [SerializeField] private Transform rolesParent;
    [SerializeField] private GameObject visibilityWarningPanel;
    [SerializeField] private FrontlineButton changeColorButton;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker digitalTwinDefaultViewEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinChangeThumbnailEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinRemoveThumbnailEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinSetDefaultPositionEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinUploadCustomThumbnailEvent;
    [SerializeField] private ScriptableEventInvoker deleteDigitalTwinItemEvent;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;
    [SerializeField] private ScriptableVariable<bool> supportSlicer;
    [SerializeField] private ScriptableVariable<Color> activeDigitalTwinBackgroundColor;
    [SerializeField] private ScriptableVariable<bool> wasDigitalTwinModified;

    [Header("Dependencies")]
    [SerializeField] private DigitalTwinItemSettingsValidationService validationService;
    [SerializeField] private KnowledgeBaseIntegrationService knowledgeBaseIntegrationService;

    protected override void Awake()
    {
        base.Awake();
        InitButtons();
        InitEvents();
        // Fills the UI from the settings present at load; later changes arrive through
        // OnThreeDSettingsChanged.
        Draw(activeDigitalTwinThreeDSettings.Value);
    }

    private void InitButtons()
    {
        setDefaultPositionButton.clicked += SetDefaultPosition;
        setCameraPositionButton.clicked += SetDefaultView;
        changeThumbnailButton.clicked += ChangeThumbnailImage;
        removeThumbnailButton.clicked += RemoveThumbnailImage;
        uploadCustomThumbnailButton.clicked += digitalTwinUploadCustomThumbnailEvent.Invoke;
        // The remove and upload buttons appear only while the pointer is over the thumbnail
        // preview; the call below hides them to start.
        thumbnailPreviewButton.onHoverOn.AddListener(() => ToggleThumbnailHover(true));
        thumbnailPreviewButton.onHoverOff.AddListener(() => ToggleThumbnailHover(false));
        ToggleThumbnailHover(false);
        // The placeholder stays hidden until SetThumbnailImage decides from the actual sprite, in
        // Draw below or in Start.
        placeholderThumbnailImage.gameObject.SetActive(false);
        changeColorButton.clicked += OnChangeBackgroundColorButtonClicked;
        itemNameInputField.onValueChanged += OnItemNameChanged;
        itemDescriptionInputField.onValueChanged += OnItemDescriptionChanged;
        slicerButton.onValueChanged += OnSlicerButtonClicked;
        showPartsNamesButton.onValueChanged += OnShowPartsNamesButtonClicked;
    }

    private void InitEvents()
    {
        activeDigitalTwinThreeDSettings.Connect(this, OnThreeDSettingsChanged);
    }

    private void Start()
    {
        // The explicit base call keeps the category's button subscription and its initial panel
        // toggle.
        base.Start();
        // With no settings, the null-conditional passes null, which shows the placeholder.
        SetThumbnailImage(activeDigitalTwinThreeDSettings.Value?.Thumbnail);
    }

    private void ToggleThumbnailHover(bool state)
    {
        removeThumbnailButton.gameObject.SetActive(state);
        uploadCustomThumbnailButton.gameObject.SetActive(state);
    }

    /// <summary>
    /// Only a twin that has not been modified and is not WELSANIA counts as legacy; only then is the
    /// default-position button shown.
    /// </summary>
    private bool IsLegacyDigitalTwin => !wasDigitalTwinModified.Value && !knowledgeBaseIntegrationService.IsWELSANIA();

    private void SetDefaultPosition()
    {
        digitalTwinSetDefaultPositionEvent.Invoke();
    }

    private void ChangeThumbnailImage()
    {
        digitalTwinChangeThumbnailEvent.Invoke();
    }

    private void SetDefaultView()
    {
        digitalTwinDefaultViewEvent.Invoke();
    }

    private void OnThreeDSettingsChanged(ThreeDSettingsData data)
    {
        Draw(data);
    }
    
    private void Draw(ThreeDSettingsData data)
    {
        // With no settings the UI keeps whatever it showed before.
        if (data == null)
        {
            return;
        }

        // Name and description come from the knowledge base service, not from the settings data,
        // and their error labels are cleared on each redraw.
        itemNameInputField.text = knowledgeBaseIntegrationService.GetActiveProcedureName();
        itemNameErrorText.gameObject.SetActive(false);

        itemDescriptionInputField.text = knowledgeBaseIntegrationService.GetActiveProcedureDescription();
        itemDescriptionErrorText.gameObject.SetActive(false);

        // Published items show their version; unpublished ones also get the visibility warning
        // panel below.
        publishStatusText.text = knowledgeBaseIntegrationService.IsPublished() ?
            "Status: <B>Published</B> (" + knowledgeBaseIntegrationService.GetActiveItemVersion() + ")\nPermitted users in the project can view this item" :
            "Status:  <B>Unpublished</B>\nThis digital twin has unpublished changes, publish it for other users to view the changes.";
        visibilityWarningPanel.SetActive(!knowledgeBaseIntegrationService.IsPublished());

        // Without notify, so that redrawing doesn't fire the toggle handlers and write the same
        // values back into the settings.
        slicerButton.SetIsOnWithoutNotify(data.AllowSlicer);
        showPartsNamesButton.SetIsOnWithoutNotify(data.ShowTooltips);

        SetThumbnailImage(data.Thumbnail);
        // Rechecked on each redraw; a change to the modified flag alone doesn't call Draw, so the
        // button updates at the next settings change.
        setDefaultPositionButton.gameObject.SetActive(IsLegacyDigitalTwin);
    }

    private void OnItemNameChanged(string itemName)
    {
        // The validator's result is matched: on success the error label is hidden and the name is
        // forwarded to the knowledge base; on failure only the first error's message is shown and
        // nothing is forwarded.
        validationService
            .ChangeItemName(itemName)
            .Match(_ =>
                {
                    itemNameErrorText.gameObject.SetActive(false);
                    knowledgeBaseIntegrationService.ChangeDigitalTwinItemName(itemName);
                }, error =>
                {
                    itemNameErrorText.gameObject.SetActive(true);
                    itemNameErrorText.text = error.First().Message;
                }
            );
    }

    private void OnItemDescriptionChanged(string description)
    {
        // Same pattern as the name, except that it forwards before hiding the error label.
        validationService
            .ChangeDescription(description)
            .Match(_ =>
                {
                    knowledgeBaseIntegrationService.ChangeDigitalTwinItemDescription(description);
                    itemDescriptionErrorText.gameObject.SetActive(false);
                }, error =>
                {
                    itemDescriptionErrorText.gameObject.SetActive(true);
                    itemDescriptionErrorText.text = error.First().Message;
                }
            );
    }

    private void OnChangeBackgroundColorButtonClicked()
    {
        // The colour is captured before the picker opens so that cancelling can restore the skybox
        // and fog to it after live previews.
        var originalColor = activeDigitalTwinBackgroundColor.Value;
        // Live changes go to ChangeBackgroundColor, which only touches render settings;
        // SubmitBackgroundColor is the only place the shared colour variable is written.
        ColorPicker.Instance.Show(ChangeBackgroundColor, activeDigitalTwinBackgroundColor.Value, transform.GetRootCanvas(),
            SubmitBackgroundColor, _ => ChangeBackgroundColor(originalColor), false);
    }

    private void ChangeBackgroundColor(Color32 color)
    {
        // The skybox may be absent; the fog colour is set either way.
        if (RenderSettings.skybox != null)
        {
            RenderSettings.skybox.SetColor("_Color", color);
        }
        RenderSettings.fogColor = color;
    }

    private void SubmitBackgroundColor(Color32 color)
    {
        activeDigitalTwinBackgroundColor.Value = color;
    }

    private void SetThumbnailImage(Sprite sprite)
    {
        placeholderThumbnailImage.gameObject.SetActive(sprite == null);
        thumbnailPreviewImage.sprite = sprite;
    }

    private void RemoveThumbnailImage()
    {
        // The placeholder is shown at once; the preview sprite itself isn't cleared here.
        placeholderThumbnailImage.gameObject.SetActive(true);
        digitalTwinRemoveThumbnailEvent.Invoke();
    }

    private void OnSlicerButtonClicked(bool value)
    {
        // Writes both the slicer support flag and the settings object; the settings are changed in
        // place, so the variable's Value setter isn't called.
        supportSlicer.Value = value;
        activeDigitalTwinThreeDSettings.Value.AllowSlicer = value;
    }

    private void OnShowPartsNamesButtonClicked(bool value)
    {
        // Changed in place on the current settings object, as with the slicer flag; no other
        // variable is updated.
        activeDigitalTwinThreeDSettings.Value.ShowTooltips = value;
    }
}
