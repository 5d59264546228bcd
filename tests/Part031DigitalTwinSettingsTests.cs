using System;
using System.Collections.Generic;
using System.IO;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Frontline.Modules.WELSANIA;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.Data.Users;
using SELVEVIK.Modules.Settings_Panel;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Files that came into the build once the namespaces their using lines named were joined to
/// where their types stand (round 4): their jobs, run through the project's own classes on the
/// engine stand-in, the test doing what the scene does.
/// </summary>
public class Part031DigitalTwinSettingsTests
{
    private static GameObject Child(string name, Transform parent)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>What the input module does for a click: press, release, click.</summary>
    private static void Click(GameObject target)
    {
        var pointer = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>A task's due-date field as the task panel holds it: the short and the full date texts.</summary>
    private static (TaskDueDateController controller, TextMeshProUGUI dueDate, TextMeshProUGUI fullDate, List<DateTime> saved) NewDueDateField()
    {
        Player.Reset();
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject field = Child("Due Date", canvas.transform);
        field.AddComponent<UnityEngine.UI.Button>();
        var controller = field.AddComponent<TaskDueDateController>();
        controller.DueDate = Child("Due Date Text", field.transform).AddComponent<TextMeshProUGUI>();
        controller.DueDateFullDate = Child("Full Date Text", field.transform).AddComponent<TextMeshProUGUI>();
        controller.OnDateChanged = new UnityEventDateTime();
        var saved = new List<DateTime>();
        controller.OnDateChanged.AddListener(saved.Add);
        Player.Step();
        return (controller, controller.DueDate, controller.DueDateFullDate, saved);
    }

    [Fact]
    public void TaskDueDate_PickedDateShowsTheDaysLeftAndIsSaved()
    {
        var (controller, dueDate, fullDate, saved) = NewDueDateField();
        DateTime inThreeDays = DateTime.Now.Date.AddDays(3).AddHours(14).AddMinutes(30);

        controller.OnDateChosen(inThreeDays);

        Assert.Equal("In 3 days 14:30", dueDate.text);
        Assert.Equal(inThreeDays.ToLocalTime().ToString("HH:mm dd/MM/yy"), fullDate.text);
        Assert.Equal(new[] { inThreeDays }, saved);
    }

    [Fact]
    public void TaskDueDate_PastDateShowsOverDueUnsaved_UnsetDateShowsNotSetAndIsSaved()
    {
        var (controller, dueDate, fullDate, saved) = NewDueDateField();

        controller.OnDateChosen(DateTime.Now.AddDays(-2));
        Assert.Equal("Over Due", dueDate.text);
        Assert.Empty(saved);

        // A date shown on load (no callback) never saves, whatever it is.
        controller.SetDate(DateTime.Now.AddDays(5));
        Assert.Empty(saved);

        controller.OnDateChosen(DateTime.MinValue);
        Assert.Equal("Not Set", dueDate.text);
        Assert.Equal("", fullDate.text);
        Assert.Equal(new[] { DateTime.MinValue }, saved);
    }

    [Fact]
    public void UserListEntry_ShowsTheUserAndTheirIcon_AndAClickSendsTheUser()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();
        GameObject entry = Child("User Item", canvas.transform);
        var viewer = entry.AddComponent<UserItemViewer>();
        var button = Child("Button", entry.transform).AddComponent<FrontlineButton>();
        var title = Child("Title", entry.transform).AddComponent<FrontlineText>();
        var image = Child("Image", entry.transform).AddComponent<FrontlineCustomImage>();
        var clickedEvent = ScriptableObject.CreateInstance<ScriptableEvent<AppUserShort>>();
        SetField(viewer, "userButton", button);
        SetField(viewer, "titleText", title);
        SetField(viewer, "userImage", image);
        SetField(viewer, "onItemClickedEvent", new ScriptableEventInvoker<AppUserShort>(clickedEvent));
        var clicked = new List<AppUserShort>();
        clickedEvent.Event += clicked.Add;
        Player.Step();

        string iconPath = Path.Combine(Path.GetTempPath(), $"round4-user-icon-{Guid.NewGuid():N}.png");
        File.WriteAllBytes(iconPath, new Texture2D(4, 2).EncodeToPNG());
        try
        {
            var user = new AppUserShort { Name = "Dana Levi", UserIcon = iconPath };
            viewer.Initialize(user);
            Assert.Equal("Dana Levi", title.text);

            Assert.True(Player.RunUntil(() => image.sprite != null, 100));
            Assert.Equal(4, image.sprite.texture.width);

            Click(button.gameObject);
            Assert.Equal(new[] { user }, clicked);
        }
        finally
        {
            File.Delete(iconPath);
        }
    }
    [Fact]
    public void ObjectTargetPicker_ListsTheTargets_APickRequestsThatTarget_AndAnOpenProcedureHidesIt()
    {
        Player.Reset();
        var pump = new ObjectTargetItem { ObjectTargetName = "Pump" };
        var valve = new ObjectTargetItem { ObjectTargetName = "Valve" };
        var targets = ScriptableObject.CreateInstance<ScriptableListObjectTargetItemVariable>();
        targets.Value = new List<ObjectTargetItem> { pump, valve };
        var activeTarget = ScriptableObject.CreateInstance<ScriptableObjectTargetItemVariable>();
        var isEditorMode = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var selectRequest = ScriptableObject.CreateInstance<ScriptableEvent<ObjectTargetItemPropertyChangeData>>();
        var requested = new List<ObjectTargetItem>();
        selectRequest.Event += data => requested.Add(data.DataToChange);

        // The scene leaves the procedure flag empty: the viewer takes the global one by name.
        var pickerObject = new GameObject("Object Target Picker");
        pickerObject.SetActive(false);
        var dropdown = new GameObject("Dropdown", typeof(RectTransform)).AddComponent<TMP_Dropdown>();
        var viewer = pickerObject.AddComponent<PlayerObjectTargetViewer>();
        SetField(viewer, "objectTargetListDropdown", dropdown);
        SetField(viewer, "objectTargetItemList", targets);
        SetField(viewer, "activeObjectTargetItem", activeTarget);
        SetField(viewer, "isEditorMode", isEditorMode);
        SetField(viewer, "requestSelectObjectTargetItemEvent", new ScriptableEventInvoker<ObjectTargetItemPropertyChangeData>(selectRequest));
        pickerObject.SetActive(true);

        Assert.Equal(new[] { "Select Object Target", "Pump", "Valve" }, dropdown.options.ConvertAll(option => option.text));
        dropdown.value = 2;
        dropdown.value = 0;
        Assert.Equal(new[] { valve, null }, requested);

        // The chosen target comes back through the shared variable: shown, not requested again.
        activeTarget.Value = pump;
        Assert.Equal(1, dropdown.value);
        Assert.Equal(2, requested.Count);

        Assert.True(GlobalScriptableData.TryToGetScriptableVariable<bool>("Is Procedure Open Variable", out var isProcedureOpen));
        isProcedureOpen.Value = true;
        Assert.False(dropdown.gameObject.activeSelf);
        isProcedureOpen.Value = false;
        Assert.True(dropdown.gameObject.activeSelf);
    }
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
