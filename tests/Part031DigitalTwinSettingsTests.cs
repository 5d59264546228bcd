using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.Modules.WELSANIA;
using SELVEVIK.Data;
using SELVEVIK.Modules.Settings_Panel;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 031: the digital twin editor's settings category, validating the twin's name as the user
/// edits it, run through the project's own classes on the engine stand-in, the test doing what the
/// scene does.
/// </summary>
public class Part031DigitalTwinSettingsTests
{
    [Fact]
    public void DigitalTwinSettings_AClearedNameShowsTheValidationErrorAndKeepsTheStoredName()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject category = Child("Settings Category", canvas.transform);
        category.SetActive(false);
        var viewer = category.AddComponent<DigitalTwinEditorSettingsCategoryViewer>();
        GameObject panel = Child("Settings Panel", category.transform);
        foreach (string button in new[] { "changeThumbnailButton", "setCameraPositionButton", "setDefaultPositionButton", "removeThumbnailButton",
                     "thumbnailPreviewButton", "uploadCustomThumbnailButton", "slicerButton", "showPartsNamesButton", "changeColorButton" })
        {
            var frontlineButton = Child(button, panel.transform).AddComponent<FrontlineButton>();
            frontlineButton.onHoverOn ??= new UnityEngine.Events.UnityEvent();
            frontlineButton.onHoverOff ??= new UnityEngine.Events.UnityEvent();
            SetField(viewer, button, frontlineButton);
        }
        SetField(viewer, "placeholderThumbnailImage", Child("Placeholder", panel.transform).AddComponent<FrontlineCustomImage>());
        SetField(viewer, "thumbnailPreviewImage", Child("Thumbnail", panel.transform).AddComponent<FrontlineCustomImage>());
        var nameField = Child("Name", panel.transform).AddComponent<FrontlineInputField>();
        nameField.text = "Pump";
        SetField(viewer, "itemNameInputField", nameField);
        SetField(viewer, "itemDescriptionInputField", Child("Description", panel.transform).AddComponent<FrontlineInputField>());
        SetField(viewer, "publishStatusText", Child("Publish Status", panel.transform).AddComponent<FrontlineText>());
        var nameError = Child("Name Error", panel.transform).AddComponent<FrontlineText>();
        nameError.gameObject.SetActive(false);
        SetField(viewer, "itemNameErrorText", nameError);
        SetField(viewer, "itemDescriptionErrorText", Child("Description Error", panel.transform).AddComponent<FrontlineText>());
        SetField(viewer, "rolesParent", Child("Roles", panel.transform).transform);
        SetField(viewer, "visibilityWarningPanel", Child("Visibility Warning", panel.transform));
        foreach (string invoker in new[] { "digitalTwinDefaultViewEvent", "digitalTwinChangeThumbnailEvent", "digitalTwinRemoveThumbnailEvent",
                     "digitalTwinSetDefaultPositionEvent", "digitalTwinUploadCustomThumbnailEvent", "deleteDigitalTwinItemEvent" })
        {
            SetField(viewer, invoker, new ScriptableEventInvoker(ScriptableObject.CreateInstance<ScriptableEvent>()));
        }
        SetField(viewer, "activeDigitalTwinThreeDSettings", ScriptableObject.CreateInstance<ScriptableThreeDSettingsDataVariable>());
        SetField(viewer, "supportSlicer", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        SetField(viewer, "activeDigitalTwinBackgroundColor", ScriptableObject.CreateInstance<ScriptableColorVariable>());
        SetField(viewer, "wasDigitalTwinModified", ScriptableObject.CreateInstance<ScriptableBoolVariable>());
        var itemSettings = ScriptableObject.CreateInstance<ScriptableDigitalTwinItemSettingsVariable>();
        itemSettings.Value = new DigitalTwinItemSettings { ItemName = "Pump" };
        var validation = ScriptableObject.CreateInstance<DigitalTwinItemSettingsValidationService>();
        SetField(validation, "activeDigitalTwinItemSettings", itemSettings);
        SetField(viewer, "validationService", validation);
        var activeCategory = ScriptableObject.CreateInstance<ScriptableDigitalTwinEditorCategory>();
        SetField(viewer, "activeDigitalTwinEditorCategory", activeCategory);
        SetField(viewer, "categoryPanel", panel);
        viewer.categoryButton = Child("Settings Button", canvas.transform).AddComponent<FrontlineButton>();
        // The user has the settings category open.
        activeCategory.Value = viewer;
        category.SetActive(true);
        Player.Step();
        Assert.True(panel.activeSelf);

        nameField.text = "";
        Player.Step();
        Player.Step();

        Assert.True(nameError.gameObject.activeSelf);
        Assert.Equal("Digital twin must have a name", nameError.text);
        Assert.Equal("Pump", itemSettings.Value.ItemName);
    }
}
