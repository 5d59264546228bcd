using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Managers.Panelmanager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029TzSession;
using static TestHost;

/// <summary>
/// Part 029's smaller jobs: the procedure's photo notes (gallery and single note), the voice
/// commands panel, the time-zone list, the EXIF orientation check and the texture helpers.
/// </summary>
public class Part029MiscTests
{
    private sealed class NotesScene
    {
        public AddPicNoteMgr Manager;
        public ViewNotes Gallery;
        public ViewNote Single;
        public int Changes;
    }

    private static Panel NewPanel(string name, Transform parent)
    {
        GameObject panelObject = Child(name, parent, false);
        return panelObject.AddComponent<Panel>();
    }

    /// <summary>The photo notes of a procedure: the manager, the gallery (a note prefab) and the single-note panel.</summary>
    private static NotesScene BuildNotes()
    {
        var scene = new NotesScene();
        Canvas canvas = NewCanvas();
        GameObject note = Player.AsPrefab(new GameObject("Note", typeof(RectTransform)));
        var noteItem = note.AddComponent<NoteItem>();
        noteItem.pic = Child<Image>("Picture", note.transform);
        var checkbox = Child("Checkbox", note.transform, false).AddComponent<Toggle>();
        SetField(noteItem, "checkbox", checkbox);
        SetField(noteItem, "textSymbol", Child<Image>("Text Symbol", note.transform));
        checkbox.onValueChanged.AddListener(noteItem.OnCheckboxToggle);
        note.SetActive(true);

        GameObject managerObject = Child("Photo Notes", canvas.transform, false);
        scene.Manager = managerObject.AddComponent<AddPicNoteMgr>();
        scene.Manager.OnNotesChanged.AddListener(() => scene.Changes++);
        Panel galleryPanel = NewPanel("Gallery", managerObject.transform);
        scene.Gallery = galleryPanel.gameObject.AddComponent<ViewNotes>();
        SetField(scene.Gallery, "noteMgr", scene.Manager);
        SetField(scene.Gallery, "noteItemPrefab", noteItem);
        SetField(scene.Gallery, "notesHolder", Child("Notes", galleryPanel.transform).transform);
        SetField(scene.Gallery, "botPanel", Child("Bottom Panel", galleryPanel.transform, false));
        SetField(scene.Gallery, "titleText", Child<TextMeshProUGUI>("Title", galleryPanel.transform));
        Panel singlePanel = NewPanel("Note", managerObject.transform);
        scene.Single = singlePanel.gameObject.AddComponent<ViewNote>();
        SetField(scene.Single, "noteMgr", scene.Manager);
        SetField(scene.Single, "pic", Child<Image>("Picture", singlePanel.transform));
        SetField(scene.Single, "text", Child<TextMeshProUGUI>("Text", singlePanel.transform));
        scene.Manager.MediaGalleryPanel = scene.Gallery;
        scene.Manager.NoteViewPanel = scene.Single;
        galleryPanel.gameObject.SetActive(true);
        singlePanel.gameObject.SetActive(true);
        managerObject.SetActive(true);
        Player.Step();
        return scene;
    }

    private static Sprite Picture() => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

    private static void Tap(NoteItem note)
    {
        var pointer = new PointerEventData(EventSystem.current);
        note.OnPointerDown(pointer);
        note.OnPointerUp(pointer);
    }

    [Fact]
    public void PhotoNotes_AreKeptInTheGallery_OpenedOneAtATime_AndDeletedBySelection()
    {
        Player.Reset();
        NotesScene scene = BuildNotes();
        scene.Manager.OnApproveNote("Seal worn on the left", Picture());
        scene.Manager.OnApproveNote("", Picture());
        scene.Manager.OnApproveNote("Bolts replaced", Picture());
        Assert.Equal(3, scene.Changes);
        Assert.True(scene.Gallery.panel.IsPanelOpen);
        Assert.Equal(new[] { "Seal worn on the left", "", "Bolts replaced" }, scene.Manager.GetNotesList().Select(n => n.note));

        // A tap opens a note; its delete takes it out of the gallery.
        Tap(scene.Gallery.notes[2]);
        Assert.Equal("Bolts replaced", Get<TextMeshProUGUI>(scene.Single, "text").text);
        scene.Single.OnDeleteClick();
        Assert.Equal(2, scene.Gallery.notes.Count);

        // A long press starts selecting; select all, then delete.
        NoteItem first = scene.Gallery.notes[0];
        first.OnPointerDown(new PointerEventData(EventSystem.current));
        Player.RunFrames(70);
        Assert.True(first.GetCheckboxVal());
        Assert.Equal("1 Items selected", Get<TextMeshProUGUI>(scene.Gallery, "titleText").text);
        scene.Gallery.OnSelectAllClick();
        Assert.Equal("2 Items selected", Get<TextMeshProUGUI>(scene.Gallery, "titleText").text);
        scene.Gallery.OnDeleteClick();
        Assert.Empty(scene.Gallery.notes);
        Assert.Equal(4, scene.Changes);
        Assert.Equal("Back To Procedure", Get<TextMeshProUGUI>(scene.Gallery, "titleText").text);
    }

    [Fact]
    public void VoiceCommands_AreListedByCategory_SaidByAClick_AndFollowWhetherTheyApply()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        GameObject command = Player.AsPrefab(new GameObject("Command", typeof(RectTransform)));
        command.AddComponent<FrontlineButton>();
        Child<TextMeshProUGUI>("Label", command.transform);
        command.SetActive(true);

        GameObject panel = Child("Voice Commands", canvas.transform, false);
        var viewer = panel.AddComponent<VoiceCommandsViewer>();
        viewer.CommandPrefab = command;
        viewer.contentHolder = Child("Content", panel.transform);
        var close = Child<FrontlineButton>("Close", panel.transform);
        SetField(viewer, "closeButton", close);
        var categories = new[] { CommandCategory.General, CommandCategory.DigitalTwin }.Select(category =>
        {
            var holder = Child<VoiceCommandCategory>(category + " Commands", viewer.contentHolder.transform);
            SetField(holder, "<CommandCategory>k__BackingField", category);
            SetField(holder, "<Parent>k__BackingField", holder.transform);
            return holder;
        }).ToArray();
        SetField(viewer, "voiceCommandCategories", categories);
        Dictionary<string, ScriptableObject> variables = WireVariables(viewer);
        var keywords = (ScriptableVariable<Dictionary<string, KeyWordControl>>)variables["allVoiceCommandsKeywords"];
        keywords.Value = new Dictionary<string, KeyWordControl>();
        var said = new List<string>();
        ((ScriptableEvent<string>)WireEvents(viewer)["voiceCommandEvent"]).Event += said.Add;
        panel.SetActive(true);
        Player.Step();
        Assert.False(viewer.contentHolder.activeSelf);

        var open = (ScriptableVariable<bool>)variables["isVoiceCommandsPanelOpen"];
        open.Value = true;
        Assert.True(viewer.contentHolder.activeSelf);
        bool twinOpen = false;
        keywords.Value = new Dictionary<string, KeyWordControl>
        {
            ["go home"] = new KeyWordControl { KeywordText = "Go Home", Category = CommandCategory.General },
            ["explode"] = new KeyWordControl { KeywordText = "Explode", Category = CommandCategory.DigitalTwin, isActive = () => twinOpen },
        };
        FrontlineButton explode = categories[1].GetComponentInChildren<FrontlineButton>();
        Assert.Equal("Explode", explode.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal("Go Home", categories[0].GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(explode.interactable);

        twinOpen = true;
        Player.Step();
        Assert.True(explode.interactable);
        explode.Click();
        Assert.Equal(new[] { "Explode" }, said);

        close.Click();
        Assert.False(open.Value);
        Assert.False(viewer.contentHolder.activeSelf);
    }

    [Fact]
    public void TimeZoneList_ShowsEachZoneAsAButtonWhoseIdIsItsRow()
    {
        Player.Reset();
        Canvas canvas = NewCanvas();
        GameObject row = Player.AsPrefab(new GameObject("Time Zone", typeof(RectTransform)));
        var button = row.AddComponent<SELVEVIK.UI.UIButton>();
        button.ButtonHeader = Child<Text>("Header", row.transform);
        row.SetActive(true);
        var list = Child<TimeZoneListAdapter>("Time Zones", canvas.transform);
        Transform content = Child("Content", list.transform).transform;
        list.Parameters.Content = (RectTransform)content;
        list.Parameters.ItemPrefab = row.GetComponent<RectTransform>();
        Player.Step();

        list.SetData(new List<SupportRoomSchedualeSetup.TimeZoneOption>
        {
            new SupportRoomSchedualeSetup.TimeZoneOption { text = "(UTC+00:00) London" },
            new SupportRoomSchedualeSetup.TimeZoneOption { text = "(UTC+02:00) Jerusalem" },
        });
        var rows = content.GetComponentsInChildren<SELVEVIK.UI.UIButton>();
        Assert.Equal(new[] { "(UTC+00:00) London", "(UTC+02:00) Jerusalem" }, rows.Select(r => r.ButtonHeader.text));
        Assert.Equal(new[] { 0, 1 }, rows.Select(r => r.Id));

        list.RemoveItemsFrom(0, 1);
        SELVEVIK.UI.UIButton left = content.GetComponentsInChildren<SELVEVIK.UI.UIButton>().Single();
        Assert.Equal(("(UTC+02:00) Jerusalem", 0), (left.ButtonHeader.text, left.Id));
    }

    [Fact]
    public void ExifCheck_LogsAPhotosOrientationAndTheTurnItNeeds_AndTexturesComeFromPictures()
    {
        Player.Reset();
        string folder = FreshDataFolder();
        // A camera's JPEG: its start marker, an EXIF segment (orientation 6, the camera turned right), its end.
        byte[] exif =
        {
            0xFF, 0xD8, 0xFF, 0xE1, 0x00, 0x22, 0x45, 0x78, 0x69, 0x66, 0x00, 0x00,
            0x4D, 0x4D, 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08, 0x00, 0x01,
            0x01, 0x12, 0x00, 0x03, 0x00, 0x00, 0x00, 0x01, 0x00, 0x06, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0xFF, 0xD9
        };
        string path = Path.Combine(folder, "turned.jpg");
        File.WriteAllBytes(path, exif);
        var logged = new List<string>();
        Application.logMessageReceived += (condition, stack, type) => logged.Add(condition);
        var check = new GameObject("Rotate Test");
        check.SetActive(false);
        check.AddComponent<TestRotate>().Path = path;
        check.SetActive(true);
        Player.Step();
        Assert.Contains("RotateRight : -90", logged);

        Texture2D picture = TextureUtilities.toTexture2D(new Texture2D(6, 4).EncodeToPNG());
        Assert.Equal((6, 4), (picture.width, picture.height));
        var rendered = new RenderTexture(8, 2, 24);
        Texture2D copy = TextureUtilities.toTexture2D(rendered);
        Assert.Equal((8, 2, TextureFormat.RGB24), (copy.width, copy.height, copy.format));
    }
}
