using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using Xunit;
using static SELVEVIK.RuntimeManagment.InteractionModule;
using static TestHost;

/// <summary>
/// Part 037: pieces of a running procedure: the device's operations panel (its custom buttons, a
/// press sent to the room and a press from the room), the step's media counts, and the choice of
/// the mode a 3D procedure runs in.
/// </summary>
public class Part037ProcedurePiecesTests
{
    [Fact]
    public void OperationsPanel_ListsTheDevicesButtons_APressRunsItsActionAndGoesToTheRoom_AndARoomsPressSwitchesIt()
    {
        Player.Reset();
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        var prefab = SceneObject<OperationsCustomButtonViewer>("Custom Button", viewer =>
        {
            var button = Child("button", viewer.transform).AddComponent<FrontlineButton>();
            button.textRef = Child("text", button.transform).AddComponent<FrontlineText>();
            SetField(viewer, "button", button);
        });
        Player.AsPrefab(prefab.gameObject);
        var pumpOn = new List<bool>();
        var pump = new CustomButton { Name = "Pump", NameForOn = "Pump on", IsToggle = true, ToggleGroup = 1, ToggleEvents = new ToggleEvents { OnToggleOn = new UnityEvent(), OnToggleOff = new UnityEvent() } };
        pump.ToggleEvents.OnToggleOn.AddListener(() => pumpOn.Add(true));
        pump.ToggleEvents.OnToggleOff.AddListener(() => pumpOn.Add(false));
        int flushed = 0;
        var flush = new CustomButton { Name = "Flush", IsToggle = false, ButtonEvent = new ButtonEvent { OnPressed = new UnityEvent() } };
        flush.ButtonEvent.OnPressed.AddListener(() => flushed++);
        var device = new GameObject("Pump Station").AddComponent<SELVEVIK.RuntimeManagment.Device>();
        device.CustomButtons = new[] { pump, flush };
        Program.Asset<ScriptableVariable<List<SELVEVIK.RuntimeManagment.Device>>>("allDevices").Value = new List<SELVEVIK.RuntimeManagment.Device> { device };
        var panel = SceneObject<OperationsPanelViewer>("Operations Panel", viewer => SetField(viewer, "customButtonPrefab", prefab));
        var pressed = new List<(int, int, bool)>();
        Program.Asset<ScriptableEvent<int, int, bool>>("onCustomButtonPressedEvent").Event += (device, button, on) => pressed.Add((device, button, on));

        Program.Asset<ScriptableVariable<SELVEVIK.RuntimeManagment.Device>>("activeDevice").Value = device;
        Program.Asset<ScriptableVariable<bool>>("isOperationsPanelOpen").Value = true;
        Player.RunFrames(3);
        FrontlineButton[] buttons = panel.GetComponentsInChildren<FrontlineButton>();
        Assert.Equal(new[] { "Pump", "Flush" }, System.Array.ConvertAll(buttons, b => b.textRef.text));

        buttons[0].isOn = true;
        buttons[1].Click();

        Assert.Equal("Pump on", buttons[0].textRef.text);
        Assert.Equal(new[] { true }, pumpOn);
        Assert.Equal(1, flushed);
        Assert.Equal(new[] { (0, 0, true) }, pressed);
        Assert.True(Program.Asset<ScriptableVariable<bool>>("isOperationOn").Value);

        // The room's host turned the pump off.
        Program.Asset<ScriptableEvent<int, bool>>("onCustomButtonPressedServerEvent").Event.Invoke(0, false);
        Assert.Equal(("Pump", false), (buttons[0].textRef.text, buttons[0].isOn));
        Assert.Equal(new[] { true, false }, pumpOn);
        Program.Asset<ScriptableEvent<int, bool>>("onCustomButtonPressedServerEvent").Event.Invoke(0, true);
        Assert.Equal(("Pump on", true), (buttons[0].textRef.text, buttons[0].isOn));

        // Another device reuses the viewers: its ungrouped toggle is not switched off by group 1.
        var valve = new CustomButton { Name = "Valve", IsToggle = true, ToggleEvents = new ToggleEvents { OnToggleOn = new UnityEvent(), OnToggleOff = new UnityEvent() } };
        var fan = new CustomButton { Name = "Fan", IsToggle = true, ToggleGroup = 1, ToggleEvents = new ToggleEvents { OnToggleOn = new UnityEvent(), OnToggleOff = new UnityEvent() } };
        var mixer = new GameObject("Mixer").AddComponent<SELVEVIK.RuntimeManagment.Device>();
        mixer.CustomButtons = new[] { valve, fan };
        Program.Asset<ScriptableVariable<SELVEVIK.RuntimeManagment.Device>>("activeDevice").Value = mixer;
        buttons[0].isOn = true;
        buttons[1].isOn = true;
        Assert.Equal((true, true), (buttons[0].isOn, buttons[1].isOn));
    }

    [Fact]
    public void StepMediaInfo_CountsTheStepsImagesVideosAndDocuments_AndShowsTheMediaOnlyForAStepThatHasSome()
    {
        Player.Reset();
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        var viewer = SceneObject<SELVEVIK.RuntimeManagment.Managers.NodeMediaViewer>("Node Media Viewer");
        var info = SceneObject<NodeMediaInfo>("Node Media Info", media => SetField(media, "nodeMediaViewer", viewer));
        Player.RunFrames(1);
        var step = new Node { Identifier = "n-seal" };
        step.NodeMediaFilesRefs.Add(new FileSchema { FileType = fileTypeEnum.image });
        step.NodeMediaFilesRefs.Add(new FileSchema { FileType = fileTypeEnum.image });
        step.NodeMediaFilesRefs.Add(new FileSchema { FileType = fileTypeEnum.pdf });

        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = step;

        Assert.Equal(("2", true), (info.imageAmount.text, info.ImageIcon.activeSelf));
        Assert.Equal(("1", true), (info.pdfAmount.text, info.PDFIcon.activeSelf));
        Assert.False(info.VideoIcon.activeSelf || info.videoAmount.gameObject.activeSelf);
        Assert.True(viewer.gameObject.activeSelf);

        Program.Asset<ScriptableVariable<Node>>("activeProcedureNode").Value = new Node { Identifier = "n-off" };
        Assert.False(viewer.gameObject.activeSelf);
        Assert.False(info.ImageIcon.activeSelf);
    }

    [Fact]
    public void ModeSelection_ListsTheModes_APickedModeIsReportedAndClosesThePanel_AndClosingCancels()
    {
        Player.Reset();
        SceneObject<UIThemeManager>("UI Theme Manager", themes => SetField(themes, "themes", new List<Theme> { Program.Asset<Theme>(UIThemeManager.LightThemeName) }));
        var training = new ThreeDProceduresMod { Name = "Training" };
        var exam = new ThreeDProceduresMod { Name = "Exam" };
        SceneObject<ProcedureModsManager>("Procedure Mods Manager", mods => mods.CustomProceduresMods = new[] { training, exam });
        var item = SceneObject<ProcedureModeItemViewer>("Mode Item", viewer =>
        {
            var button = Child("button", viewer.transform).AddComponent<FrontlineButton>();
            button.textRef = Child("text", button.transform).AddComponent<FrontlineText>();
            SetField(viewer, "button", button);
        });
        Player.AsPrefab(item.gameObject);
        var panel = SceneObject<ModeSelectionPanelViewer>("Mode Selection Panel", viewer => SetField(viewer, "modeItemViewerPrefab", item));
        Player.RunFrames(1);
        var picked = new List<ThreeDProceduresMod>();
        Program.Asset<ScriptableEvent<ThreeDProceduresMod>>("onModeSelectedEvent").Event += picked.Add;
        int canceled = 0;
        Program.Asset<ScriptableEvent>("onModeSelectionCanceledEvent").Event += () => canceled++;
        var isOpen = Program.Asset<ScriptableVariable<bool>>("isModesPanelOpen");

        isOpen.Value = true;
        var content = Get<RectTransform>(panel, "content");
        Assert.True(Get<GameObject>(panel, "contentHolder").activeSelf);
        FrontlineButton examButton = content.GetComponentsInChildren<FrontlineButton>().Single(button => button.textRef.text == "Exam");
        examButton.Click();

        Assert.Same(exam, picked.Single());
        Assert.False(isOpen.Value || Get<GameObject>(panel, "contentHolder").activeSelf);

        isOpen.Value = true;
        Get<FrontlineButton>(panel, "closeButton").Click();
        Assert.Equal((1, 1, false), (picked.Count, canceled, isOpen.Value));
    }

    /// <summary>
    /// The inventory list: it lists the twin's enabled inventory items; picking the item whose
    /// activator is on plays the step and closes the list, picking another is noted as a wrong pick
    /// on the step the session records.
    /// </summary>
    [Fact]
    public void Inventory_ListsTheEnabledItems_ThePickOfTheStepsActivatorPlaysTheStep_AndAnotherIsNotedAsAWrongPick()
    {
        LoadTwinScene();
        Player.SetScreen(800, 600);
        Player.SetMouse(new Vector2(400, 300));
        // The twin file's inventory: the valve (this step's activator), a gauge, and a hidden spare.
        InventoryItemData Item(string name, bool listed, bool activator)
        {
            var item = new GameObject(name).AddComponent<InventoryItemData>();
            item.ObjectName = name;
            item.IsEnabled = listed;
            item.gameObject.AddComponent<SELVEVIK.InteractionObject>().IsEnabled = activator;
            return item;
        }
        SELVEVIK.UIDataUIManager.Instance.UIData.InventoryItems.AddRange(new[] { Item("Valve", true, true), Item("Spare", false, false), Item("Gauge", true, false) });
        InventoryListManager inventory = SceneRefs.instance.inventory;
        List<InventoryListItem> Rows() => inventory.AllInventoryListItemsgGameObjects.Select(row => row.GetComponent<InventoryListItem>()).ToList();
        int played = 0;
        // The event the flow controller plays the step on.
        Program.Asset<ScriptableEvent>("playActiveNodeStepEvent").Event += () => played++;
        var step = new ProcedureSessionNodeEntry();
        ProcedureSessionRuntimeManager.ActiveNode = step;
        inventory.OpenPanel();
        Assert.Equal(new[] { "Valve", "Gauge" }, Rows().Select(row => row.ObjectName.text));

        Rows()[1].OnPressed();
        Assert.Equal(0, played);
        Assert.True(step.NodeSubEvents.Single().IsError);
        Assert.Contains("Gauge", step.NodeSubEvents.Single().SubEventText);
        inventory.OpenPanel();
        Rows()[0].OnPressed();
        Assert.Equal(1, played);
        Assert.False(inventory.IsPanelOpen);
        ProcedureSessionRuntimeManager.ActiveNode = null;
    }
}
