using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, the pieces around a remote-support call: the chat's message list (MessagesManager
/// with its bubbles), the photo notes gallery's items (NoteItem) and the meeting's info panel
/// (MeetingInfoPanelViewer) and scheduled meeting rows (MeetingItem).
/// </summary>
public class Part029RemoteSupportTests
{
    private static ChatMessageSchema Message(string id, AppUser sender, string text, DateTime sent) =>
        new ChatMessageSchema { _id = id, Sender = sender, MessageText = text, MessageSentTime = sent };

    /// <summary>The chat panel's message list with its bubble and day header prefabs.</summary>
    private static ChatManager NewChat()
    {
        Transform canvas = NewCanvas();
        GameObject chatObject = Widget<RectTransform>("Chat", canvas).gameObject;
        chatObject.SetActive(false);
        var chat = chatObject.AddComponent<ChatManager>();
        var messages = chatObject.AddComponent<MessagesManager>();
        chat.MessagesManager = messages;
        chat.Loading = Widget<RectTransform>("Loading", chatObject.transform).gameObject;
        chat.Status = Widget<TextMeshProUGUI>("Status", chatObject.transform).gameObject;
        chat.Messages = Widget<RectTransform>("Messages", chatObject.transform).gameObject;
        messages.ContentList = Widget<RectTransform>("Content", chatObject.transform);
        messages.Button = Widget<Button>("Older Messages", messages.ContentList).gameObject;
        messages.Button.SetActive(false);
        messages.Spinner = Widget<RectTransform>("Spinner", messages.ContentList).gameObject;

        var bubble = Widget<MessageData>("Message", null);
        bubble.tag = "ChatListContent";
        bubble.Text = Widget<TextMeshProUGUI>("Text", bubble.transform);
        bubble.Time = Widget<TextMeshProUGUI>("Time", bubble.transform);
        bubble.Backgrounds = new List<Image> { Widget<Image>("Background", bubble.transform) };
        bubble.Attachment = Widget<Image>("Attachment", bubble.transform);
        bubble.AttachmentContainer = bubble.Attachment.gameObject;
        bubble.TextBackground = Widget<RectTransform>("Text Background", bubble.transform).gameObject;
        bubble.VerticalLayoutGroup = bubble.gameObject.AddComponent<VerticalLayoutGroup>();
        bubble.BGTVerticalLayoutGroup = bubble.TextBackground.AddComponent<VerticalLayoutGroup>();
        messages.MessagePrefab = Player.AsPrefab(bubble.gameObject);
        var day = Widget<TextMeshProUGUI>("Day", null);
        day.tag = "ChatListContent";
        messages.DatePrefab = Player.AsPrefab(day.gameObject);
        chatObject.SetActive(true);
        return chat;
    }

    [Fact]
    public void MessagesManager_ListsTheChatNewestFirstUnderItsDaysWithoutRepeats()
    {
        using var session = new SignedInSession();
        ChatManager chat = NewChat();
        var ben = new AppUser { id = "u-ben", Name = "Ben" };
        var day1 = new DateTime(2024, 3, 4, 9, 0, 0);
        var day2 = new DateTime(2024, 3, 5, 9, 0, 0);

        chat.OnConnectedToChat(new List<ChatMessageSchema>
        {
            Message("m1", ben, "Seal is worn", day1),
            Message("m2", session.User, "Replace it", day1.AddHours(1))
        }, "c-ana-ben");
        Player.Step();
        chat.OnMessageAdded(Message("m3", ben, "Done", day2));
        chat.OnMessageAdded(Message("m3", ben, "Done", day2));
        Player.Step();

        Transform content = chat.MessagesManager.ContentList;
        string[] rows = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
            .Where(row => row.CompareTag("ChatListContent"))
            .Select(row => row.GetComponent<MessageData>() is MessageData bubble ? bubble.Message._id : "day " + row.GetComponent<TextMeshProUGUI>().text)
            .ToArray();
        Assert.Equal(new[] { "day " + SELVEVIK.Tools.Functions.GetDate(day2), "m3", "day " + SELVEVIK.Tools.Functions.GetDate(day1), "m2", "m1" }, rows);
        Assert.True(chat.MessagesManager.Button.activeSelf);
        Assert.Equal("m1", chat.MessagesManager.GetOldestMessageId());
    }

    [Fact]
    public void NoteItem_ALongPressStartsSelectingAndATapAddsToTheSelection()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject galleryObject = Widget<RectTransform>("Notes Gallery", canvas).gameObject;
        galleryObject.SetActive(false);
        var gallery = galleryObject.AddComponent<ViewNotes>();
        SetField(gallery, "notesHolder", Widget<RectTransform>("Notes", galleryObject.transform));
        SetField(gallery, "botPanel", Widget<RectTransform>("Bottom Panel", galleryObject.transform).gameObject);
        var title = Widget<TextMeshProUGUI>("Title", galleryObject.transform);
        SetField(gallery, "titleText", title);
        var note = Widget<NoteItem>("Note", null);
        note.pic = Widget<Image>("Picture", note.transform);
        SetField(note, "textSymbol", Widget<Image>("Text Symbol", note.transform));
        var checkbox = Widget<Toggle>("Checkbox", note.transform);
        checkbox.gameObject.SetActive(false);
        SetField(note, "checkbox", checkbox);
        SetField(gallery, "noteItemPrefab", Player.AsPrefab(note.gameObject).GetComponent<NoteItem>());
        galleryObject.SetActive(true);
        gallery.AddNote(null, "Seal is cracked");
        gallery.AddNote(null, "");
        foreach (NoteItem added in gallery.notes)
        {
            // The prefab's checkbox calls its own note, which the engine points at each copy's.
            added.transform.Find("Checkbox").GetComponent<Toggle>().onValueChanged.AddListener(added.OnCheckboxToggle);
        }
        Player.Step();
        NoteItem first = gallery.notes[0], second = gallery.notes[1];

        first.OnPointerDown(new PointerEventData(EventSystem.current));
        Player.RunFrames(90);
        first.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal("1 Items selected", title.text);
        Assert.True(second.transform.Find("Checkbox").gameObject.activeSelf);

        second.OnPointerDown(new PointerEventData(EventSystem.current));
        second.OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.Equal("2 Items selected", title.text);
        Assert.True(first.transform.Find("Text Symbol").gameObject.activeSelf);
        Assert.False(second.transform.Find("Text Symbol").gameObject.activeSelf);
    }

    [Fact]
    public void MeetingInfoPanelViewer_ShowsTheRoomAndCopiesItsLink()
    {
        using var session = new SignedInSession();
        Transform canvas = NewCanvas();
        GameObject panelObject = Widget<RectTransform>("Meeting Info", canvas).gameObject;
        panelObject.SetActive(false);
        var viewer = panelObject.AddComponent<MeetingInfoPanelViewer>();
        SetField(viewer, "panelHolder", Widget<RectTransform>("Panel", panelObject.transform).gameObject);
        foreach (string text in new[] { "meetingName", "meetingID", "meetingPassword", "meetingLink" })
        {
            SetField(viewer, text, Widget<FrontlineText>(text, panelObject.transform));
        }
        foreach (string button in new[] { "copyLinkButton", "copyMeetingIDButton", "copyMeetingPasswordButton", "closePanelButton" })
        {
            SetField(viewer, button, Button(button, panelObject.transform));
        }
        var assets = new Part029Assets();
        assets.Wire(viewer);
        var connectionObject = new GameObject("Remote Connection");
        connectionObject.SetActive(false);
        assets.Wire(connectionObject.AddComponent<RemoteConnectionManager>());
        connectionObject.SetActive(true);
        panelObject.SetActive(true);
        Player.Step();

        assets.Variable<SupportRoomData>("activeSupportRoomData").Value = new SupportRoomData { RoomName = "Pump line", RoomIdentifier = "482913", Password = "pw7" };
        assets.Variable<bool>("isRemoteSupportInfoPanelOpen").Value = true;
        Click(panelObject.transform.Find("copyLinkButton"));

        Assert.True(panelObject.transform.Find("Panel").gameObject.activeSelf);
        Assert.Equal("Pump line", panelObject.transform.Find("meetingName").GetComponent<FrontlineText>().text);
        Assert.Equal(session.Backend.Address + "/deep/meet/482913/pw7", GUIUtility.systemCopyBuffer);
        Assert.Equal("482913", ApplicationConfig.activeSupportRoom.RoomIdentifier);
    }

    [Fact]
    public void MeetingItem_ShowsAScheduledMeetingAndSharesItToTheCalendar()
    {
        using var session = new SignedInSession();
        var item = new GameObject("Meeting").AddComponent<MeetingItem>();
        item.MeetingName = Widget<RTLTMPro.RTLTextMeshPro>("Name", item.transform);
        item.MeetingDetails = Widget<Text>("Details", item.transform);
        item.Date = Widget<Text>("Date", item.transform);
        var start = new DateTime(2024, 5, 1, 10, 0, 0);

        item.Init(new SupportRoomData { RoomName = "Pump line", RoomIdentifier = "482913", Password = "pw7", StartDate = start, EndDate = start.AddHours(1), TimeZone = "UTC" });
        item.ShareGoogle();

        Assert.Equal("Meeting ID: 482913", item.MeetingDetails.text);
        Assert.StartsWith("May 01", item.Date.text);
        string calendar = Player.OpenedURLs.Last();
        Assert.StartsWith("https://calendar.google.com/calendar/u/0/r/eventedit?text=Pump line&dates=20240501T100000", calendar);
        Assert.EndsWith("&ctz=UTC&details=&location=" + session.Backend.Address + "/deep/meet/482913/pw7", calendar);
    }
}
