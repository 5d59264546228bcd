using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 023: PopupsService checks a popup's options and hands it through the show-popup events to
/// ChoiceMessagePopupViewer, which draws the title, the description and a button per option;
/// PopupsHolder shows the background behind an open popup, which may close it. The test builds the
/// popup scene and wires its assets as the scene does, then clicks as the user.
/// </summary>
public class Part023PopupsTests
{
    #region Assets the host wires

    private sealed class Wiring
    {
        public PopupsService Service;
        public ScriptablePopupDataEvent ShowPopupEvent;
        public ScriptableInputPopupDataEvent ShowInputPopupEvent;
        public ScriptableBoolVariable CanClickOnPopupBackground;
        public readonly List<PopupDataBase> Shown = new List<PopupDataBase>();
        public readonly List<string> Errors = new List<string>();
    }

    private static T Widget<T>(string name, Transform parent) where T : Component
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        gameObject.transform.SetParent(parent, false);
        return gameObject.AddComponent<T>();
    }

    private static FrontlineButton Button(string name, Transform parent)
    {
        FrontlineButton button = Widget<FrontlineButton>(name, parent);
        button.textRef = Widget<FrontlineText>("Label", button.transform);
        return button;
    }

    private static void Click(Component target)
    {
        ExecuteEvents.Execute(target.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>The popup canvas: the held background, and the viewer with its texts, input and button prefab.</summary>
    private static (ChoiceMessagePopupViewer viewer, FrontlineButton background) NewPopupScene(Wiring wiring)
    {
        new GameObject("EventSystem", typeof(EventSystem));
        NewThemeManager();

        ScriptableBoolVariable isPopupOpen = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        Transform canvas = new GameObject("Popups Canvas", typeof(RectTransform), typeof(Canvas)).transform;

        // Another run's holder is gone with its domain.
        typeof(PopupsHolder).GetField("hasInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        GameObject holderObject = new GameObject("Popups Holder");
        holderObject.transform.SetParent(canvas);
        holderObject.SetActive(false);
        PopupsHolder holder = holderObject.AddComponent<PopupsHolder>();
        FrontlineButton background = Button("Background", holderObject.transform);
        SetField(holder, "isPopupOpen", isPopupOpen);
        SetField(holder, "canClickOnPopupBackground", wiring.CanClickOnPopupBackground);
        SetField(holder, "popupBackground", background);
        holderObject.SetActive(true);

        GameObject buttonPrefab = Button("Option Button", null).gameObject;
        Player.AsPrefab(buttonPrefab);

        GameObject viewerObject = new GameObject("Choice Message Popup", typeof(RectTransform));
        viewerObject.transform.SetParent(canvas, false);
        viewerObject.SetActive(false);
        ChoiceMessagePopupViewer viewer = viewerObject.AddComponent<ChoiceMessagePopupViewer>();
        SetField(viewer, "showChoiceMessagePopupEvent", new ScriptableEventListener<PopupData>(wiring.ShowPopupEvent));
        SetField(viewer, "showInputPopupEvent", new ScriptableEventListener<InputPopupData>(wiring.ShowInputPopupEvent));
        SetField(viewer, "isPopupOpen", isPopupOpen);
        SetField(viewer, "title", Widget<FrontlineText>("Title", viewerObject.transform));
        SetField(viewer, "description", Widget<FrontlineText>("Description", viewerObject.transform));
        SetField(viewer, "buttonPrefab", buttonPrefab.GetComponent<FrontlineButton>());
        SetField(viewer, "buttonsHolder", Widget<CanvasGroup>("Buttons", viewerObject.transform).transform);
        FrontlineInputField inputField = Widget<FrontlineInputField>("Input", viewerObject.transform);
        inputField.textComponent = Widget<FrontlineText>("Text", inputField.transform);
        SetField(viewer, "inputField", inputField);
        SetField(viewer, "invalidInputText", Widget<FrontlineText>("Invalid Input", viewerObject.transform));
        SetField(viewer, "closeButton", Button("Close", viewerObject.transform));
        viewerObject.SetActive(true);
        Player.Step();
        return (viewer, background);
    }

    private static Wiring NewService()
    {
        Player.Reset();
        Wiring wiring = new Wiring
        {
            Service = ScriptableObject.CreateInstance<PopupsService>(),
            ShowPopupEvent = ScriptableObject.CreateInstance<ScriptablePopupDataEvent>(),
            ShowInputPopupEvent = ScriptableObject.CreateInstance<ScriptableInputPopupDataEvent>(),
            CanClickOnPopupBackground = ScriptableObject.CreateInstance<ScriptableBoolVariable>()
        };
        SetField(wiring.Service, "showChoiceMessagePopupEvent", new ScriptableEventInvoker<PopupData>(wiring.ShowPopupEvent));
        SetField(wiring.Service, "showInputPopupEvent", new ScriptableEventInvoker<InputPopupData>(wiring.ShowInputPopupEvent));
        SetField(wiring.Service, "canClickOnPopupBackground", wiring.CanClickOnPopupBackground);
        wiring.ShowPopupEvent.Event += wiring.Shown.Add;
        wiring.ShowInputPopupEvent.Event += wiring.Shown.Add;
        Application.logMessageReceived += (condition, _, type) =>
        {
            if (type == LogType.Error)
            {
                wiring.Errors.Add(condition);
            }
        };
        return wiring;
    }

    #endregion

    private static string Text(ChoiceMessagePopupViewer viewer, string name) =>
        viewer.transform.Find(name).GetComponent<FrontlineText>().text;

    private static FrontlineButton[] Options(ChoiceMessagePopupViewer viewer) =>
        viewer.transform.Find("Buttons").GetComponentsInChildren<FrontlineButton>();

    [Fact]
    public void AChoiceIsDrawnAndItsButtonRunsTheChoiceAndClosesThePopup()
    {
        Wiring wiring = NewService();
        (ChoiceMessagePopupViewer viewer, FrontlineButton background) = NewPopupScene(wiring);
        Assert.False(viewer.gameObject.activeSelf);
        bool deleted = false;
        bool exited = false;

        wiring.Service.ShowMultiChoiceMessage("Delete part", "Delete the selected part?", () => exited = true,
            new PopupOption("Cancel", () => { }), new PopupOption("Delete", () => deleted = true));

        Assert.True(viewer.gameObject.activeSelf);
        Assert.Equal("Delete part", Text(viewer, "Title"));
        Assert.Equal("Delete the selected part?", Text(viewer, "Description"));
        Assert.Equal(new[] { "Cancel", "Delete" }, Options(viewer).Select(b => b.textRef.text));
        Assert.True(background.gameObject.activeSelf);
        Assert.True(background.interactable);

        Click(Options(viewer)[1]);
        Assert.True(deleted);
        Assert.False(exited);
        Assert.False(viewer.gameObject.activeSelf);
        Assert.False(background.gameObject.activeSelf);
        Player.Step();
        Assert.Empty(Options(viewer));

        // A message that the background may close: clicking it closes the popup, not its action.
        bool acknowledged = false;
        wiring.Service.ShowMessage("Saved", "The digital twin was saved.", true, null, () => acknowledged = true);
        Assert.Equal("Ok", Assert.Single(Options(viewer)).textRef.text);
        Click(background);
        Assert.False(acknowledged);
        Assert.False(viewer.gameObject.activeSelf);

        // An option that asks for confirmation: the confirmation popup stays shown with its own buttons.
        Player.Step();
        bool removed = false;
        wiring.Service.ShowMultiChoiceMessage("Remove step", "Remove this step?", null,
            new PopupOption("Cancel", () => { }),
            new PopupOption("Remove", () => wiring.Service.ShowMultiChoiceMessage("Are you sure?", "The step cannot be restored.", null,
                new PopupOption("No", () => { }), new PopupOption("Yes", () => removed = true))));
        Click(Options(viewer)[1]);
        Assert.True(viewer.gameObject.activeSelf);
        Assert.True(background.gameObject.activeSelf);
        Assert.Equal("Are you sure?", Text(viewer, "Title"));
        Player.Step();
        Assert.Equal(new[] { "No", "Yes" }, Options(viewer).Select(b => b.textRef.text));
        Click(Options(viewer)[1]);
        Assert.True(removed);
        Assert.False(viewer.gameObject.activeSelf);

        // The holder left its canvas and outlives a scene load; the canvas does not.
        Player.RegisterScene("Next", () => { });
        SceneManager.LoadScene("Next");
        Player.Step();
        Assert.True(viewer == null);
        Assert.False(background == null);
    }

    [Fact]
    public void APopupWithoutOptionsIsRefusedAndInputIsCheckedAsItIsTyped()
    {
        Wiring wiring = NewService();
        (ChoiceMessagePopupViewer viewer, FrontlineButton background) = NewPopupScene(wiring);
        wiring.CanClickOnPopupBackground.Value = true;

        wiring.Service.ShowPopup(new PopupData { Title = "Empty", CanClickOnBackground = false });
        wiring.Service.ShowMultiChoiceMessage("Choose", "Nothing to choose.", false, null);
        wiring.Service.ShowInputPopup(new InputPopupData { Title = "Rename" });

        Assert.Empty(wiring.Shown);
        Assert.Equal(3, wiring.Errors.Count);
        Assert.True(wiring.CanClickOnPopupBackground.Value);
        Assert.False(viewer.gameObject.activeSelf);

        string renamed = null;
        wiring.Service.ShowInputPopup(new InputPopupData
        {
            Title = "Rename",
            CancelText = "Cancel",
            Options = new List<PopupOptionBase> { new InputPopupOption("Rename", text => renamed = text) },
            ValidateInput = text => text.Any(char.IsDigit) ? (false, "Letters only") : (true, string.Empty)
        });
        FrontlineInputField input = viewer.transform.Find("Input").GetComponent<FrontlineInputField>();
        FrontlineButton rename = Options(viewer)[0];
        Assert.Equal(new[] { "Rename", "Cancel" }, Options(viewer).Select(b => b.textRef.text));
        Assert.True(input.gameObject.activeSelf);

        Click(input);
        input.TypeKeys("Pump7");
        Assert.Equal("Pump", input.text);
        Assert.Equal("Letters only", Text(viewer, "Invalid Input"));
        Assert.False(rename.interactable);
        input.TypeKeys("s");
        Assert.True(rename.interactable);

        Click(rename);
        Assert.Equal("Pumps", renamed);
        Assert.False(viewer.gameObject.activeSelf);

        // The next input popup starts with an empty field.
        wiring.Service.ShowInputPopup(new InputPopupData
        {
            Title = "Rename",
            CancelText = "Cancel",
            Options = new List<PopupOptionBase> { new InputPopupOption("Rename", text => renamed = text) }
        });
        Assert.True(viewer.gameObject.activeSelf);
        Assert.Equal(string.Empty, input.text);
    }
}
