using System.Collections.Generic;
using System.Reflection;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Modules.Popups;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 023: PopupsService checks a popup's options and hands it to the popup viewer through the
/// show-popup events, setting whether a click on the background may close it. The test wires the
/// service's event and variable assets as the scene does.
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

    private static void Set(object target, string field, object value)
    {
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
        info.SetValue(target, value);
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
        Set(wiring.Service, "showChoiceMessagePopupEvent", new ScriptableEventInvoker<PopupData>(wiring.ShowPopupEvent));
        Set(wiring.Service, "showInputPopupEvent", new ScriptableEventInvoker<InputPopupData>(wiring.ShowInputPopupEvent));
        Set(wiring.Service, "canClickOnPopupBackground", wiring.CanClickOnPopupBackground);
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

    [Fact]
    public void AMessageIsShownWithAnOkButtonThatRunsTheAction()
    {
        Wiring wiring = NewService();
        bool clicked = false;

        wiring.Service.ShowMessage("Saved", "The digital twin was saved.", false, null, () => clicked = true);

        PopupData shown = Assert.IsType<PopupData>(Assert.Single(wiring.Shown));
        Assert.Equal("Saved", shown.Title);
        Assert.Equal("The digital twin was saved.", shown.Description);
        Assert.False(wiring.CanClickOnPopupBackground.Value);
        PopupOption ok = Assert.IsType<PopupOption>(Assert.Single(shown.Options));
        Assert.Equal("Ok", ok.Option);
        ok.OnClick();
        Assert.True(clicked);
    }

    [Fact]
    public void APopupWithoutOptionsIsRefusedAndLeavesTheBackgroundSetting()
    {
        Wiring wiring = NewService();
        wiring.CanClickOnPopupBackground.Value = true;

        wiring.Service.ShowPopup(new PopupData { Title = "Empty", CanClickOnBackground = false });
        wiring.Service.ShowMultiChoiceMessage("Choose", "Nothing to choose.", false, null);
        wiring.Service.ShowInputPopup(new InputPopupData { Title = "Rename" });

        Assert.Empty(wiring.Shown);
        Assert.Equal(3, wiring.Errors.Count);
        Assert.True(wiring.CanClickOnPopupBackground.Value);

        string typed = null;
        wiring.Service.ShowInputPopup(new InputPopupData
        {
            Title = "Rename",
            Options = new List<PopupOptionBase> { new InputPopupOption("Rename", text => typed = text) }
        });
        InputPopupData input = Assert.IsType<InputPopupData>(Assert.Single(wiring.Shown));
        ((InputPopupOption)input.Options[0]).OnClick("Pump");
        Assert.Equal("Pump", typed);
    }
}
