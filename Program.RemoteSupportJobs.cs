using System.Collections.Generic;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The objects the remote-support jobs run on beyond the call's own: the marking surface
/// on a peer's video, the chat's openers, the picture notes' openers and camera, and the screen
/// share manager.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// The main menu's: the chat's openers, the picture notes' openers and camera, the screen share
    /// manager with the camera that renders the shared screen's annotations, and the audio and
    /// video settings' feed list (the cameras and the screens to share, kept in step with the
    /// manager's monitors).
    /// </summary>
    private static void AddRemoteSupportJobsMainMenuObjects()
    {
        ChatObjects();
        PictureNotesObjects();
        var screenShare = new GameObject("Screen Share Manager").AddComponent<ScreenShareManager>();
        screenShare.RenderCamer = Child("Render Camera", screenShare.transform).AddComponent<Camera>();
        new GameObject("Audio Video Settings").AddComponent<SettingsAudioVideoContentController>();
    }

    /// <summary>
    /// The one-to-one chat: the top bar's chat button lists the user's conversations (a row each,
    /// which opens it); the chat panel shows its connection as text and its messages as bubbles
    /// under a day's heading, sends what is typed into its comment field, and its knowledge base
    /// button opens the chat's knowledge base panel.
    /// </summary>
    private static void ChatObjects()
    {
        var contacts = Object.FindObjectOfType<ContactsManager>(true);
        contacts.ContactPrefab = Prefab<ConversationListItem>("Conversation Row", row =>
            UnityEventTools.AddPersistentListener(NewButton("Open", row.transform).onToggleOn, row.StartChat)).gameObject;
        UnityEventTools.AddPersistentListener(NewButton("Chat Button", GameObject.Find("Top Bar").transform).onToggleOn, contacts.GetConversationsFromServer);

        var chat = Object.FindObjectOfType<ChatManager>(true);
        chat.Status = NewText("Status", chat.transform).gameObject;
        chat.Messages = chat.MessagesManager.gameObject;
        chat.AddComment = Child("Add Comment", chat.transform);
        UnityEventTools.AddPersistentListener(NewInput("Comment", chat.AddComment.transform).onSubmit, chat.Send);
        UnityEventTools.AddPersistentListener(NewButton("Knowledge Base", chat.AddComment.transform).onToggleOn, Object.FindObjectOfType<ChatKnowledgeBaseController>(true).OpenPanel);
        chat.MessagesManager.MessagePrefab = Prefab<MessageData>("Message", bubble =>
        {
            bubble.tag = "ChatListContent";
            bubble.Backgrounds = new List<Image> { bubble.TextBackground.AddComponent<Image>() };
        }).gameObject;
        chat.MessagesManager.DatePrefab = Prefab<TextMeshProUGUI>("Date", date => date.tag = "ChatListContent").gameObject;
    }

    /// <summary>
    /// The picture notes of a procedure run: the procedure page's top bar opens the add panel and
    /// the gallery ("Back To Procedure"); the add panel takes its picture with its picture taker, the
    /// approval's OK adds the note (which the notes' change tells the session manager, freeing the OK
    /// for the next note) and its cancel drops it, and each panel's back closes them; the
    /// gallery copies its note row per note.
    /// </summary>
    private static void PictureNotesObjects()
    {
        var notes = Object.FindObjectOfType<AddPicNoteMgr>(true);
        Part<PictureTaker>(notes.AddNotePanel, "picTaker");
        Wire(notes.MediaGalleryPanel, "noteItemPrefab", Prefab<NoteItem>("Note"));
        var procedurePage = Object.FindObjectOfType<ProcedurePageViewer>(true);
        GameObject topBar = Child("topBarHolder", procedurePage.transform);
        Wire(procedurePage, "topBarHolder", topBar);
        UnityEventTools.AddPersistentListener(NewButton("Add Note", topBar.transform).onToggleOn, notes.AddNote);
        UnityEventTools.AddPersistentListener(NewButton("View Notes", topBar.transform).onToggleOn, notes.ViewNotes);
        UnityEventTools.AddPersistentListener(NewButton("OK", notes.NoteApprovePanel.transform).onToggleOn, notes.NoteApprovePanel.OnOkClick);
        UnityEventTools.AddPersistentListener(NewButton("Cancel", notes.NoteApprovePanel.transform).onToggleOn, notes.NoteApprovePanel.OnCancelClick);
        UnityEventTools.AddPersistentListener(notes.OnNotesChanged, Object.FindObjectOfType<ProcedureSessionRuntimeManager>(true).NoteApproved);
        UnityEventTools.AddPersistentListener(NewButton("Back", notes.AddNotePanel.transform).onToggleOn, notes.OnAddNoteBackClick);
        UnityEventTools.AddPersistentListener(NewButton("Back", notes.MediaGalleryPanel.transform).onToggleOn, notes.OnViewNotesBackClick);
    }

    /// <summary>
    /// A tile's marking surface: the raycaster on the video's raw image, which it reads its texture
    /// from, and the pointer events it handles through the video's event trigger (a press, a click,
    /// a drag's begin and end).
    /// </summary>
    private static ChalkBoardRaycaster ChalkBoardOnVideo(RemoteViewHolder tile)
    {
        GameObject video = tile.VideoHolderRef.gameObject;
        var raycaster = video.AddComponent<ChalkBoardRaycaster>();
        raycaster.ThisRawImage = tile.VideoHolderRef;
        UnityEventTools.AddPersistentListener(Trigger(video, EventTriggerType.PointerDown), raycaster.OnMouseD);
        UnityEventTools.AddPersistentListener(Trigger(video, EventTriggerType.PointerClick), raycaster.OnClick);
        UnityEventTools.AddPersistentListener(Trigger(video, EventTriggerType.BeginDrag), raycaster.OnBeginDrag);
        UnityEventTools.AddVoidPersistentListener(Trigger(video, EventTriggerType.EndDrag), raycaster.OnEndDrag);
        return raycaster;
    }

    /// <summary>
    /// The call's: the drawing the support AR manager copies for a freehand line (its line and the
    /// points it follows), drawn by a peer or on a peer's paused video; the feed manager's picture
    /// of the camera or screen shared, the virtual camera's background; the screen choice's group,
    /// whose screen or camera is switched off again by picking it twice; the contact rows' chat
    /// button, which opens a chat with the row's user.
    /// </summary>
    private static void AddRemoteSupportJobsCallObjects(GameObject root)
    {
        root.GetComponentInChildren<SupportARManager>(true).DrawMarkerPrefab = Prefab<DrawMarkerManager>("Draw Marker", drawing =>
        {
            drawing.LineRef = drawing.gameObject.AddComponent<LineRenderer>();
            drawing.LineRef.sharedMaterial = new Material(Shader.Find("Standard"));
            drawing.LinePoints = new List<Vector3>();
        }).gameObject;
        root.GetComponentInChildren<RemoteFeedManager>(true).CameraFeedHolder = root.GetComponentInChildren<VirtualCamera>(true).VirtualCameraBackground;
        Get<ToggleGroup>(root.GetComponentInChildren<RemoteSupportCallViewer>(true), "camerasToggleGroup").allowSwitchOff = true;
        ContactListItem contact = root.GetComponentInChildren<ContactList>(true).ContactPrefab;
        UnityEventTools.AddPersistentListener(NewButton("Chat", contact.transform).onToggleOn, contact.StartChat);
    }

    /// <summary>The entry for the event on the object's event trigger (added with the first), as the inspector sets it.</summary>
    private static EventTrigger.TriggerEvent Trigger(GameObject target, EventTriggerType type)
    {
        var trigger = target.GetComponent<EventTrigger>() ?? target.AddComponent<EventTrigger>();
        var entry = new EventTrigger.Entry { eventID = type };
        trigger.triggers.Add(entry);
        return entry.callback;
    }
}
