using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;
using SocketServer;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, chat: the contacts list from the backend with its search, and a chat opened with a
/// contact over the socket (ChatManager, ChatSocketManager, MessagesManager), the test answering
/// as the chat server does; a knowledge-base item a room's chat carries is added to the favourites
/// on the backend (ChatProjectItemsController).
/// </summary>
public class Part029ChatTests
{
    private sealed class ChatScene
    {
        public ContactsManager Contacts;
        public ChatManager Chat;
        public readonly List<(string Client, string Event, JArray Args)> Received = new List<(string, string, JArray)>();
    }

    private static ContactListItem NewContactRow()
    {
        GameObject row = TestHost.Child("Contact", null);
        ContactListItem item = row.AddComponent<ContactListItem>();
        item.Initials = Widget<TextMeshProUGUI>("Initials", row.transform);
        item.UserName = Widget<TextMeshProUGUI>("Name", row.transform);
        item.UserEmail = Widget<TextMeshProUGUI>("Email", row.transform);
        item.Avatar = Widget<Image>("Avatar", row.transform);
        Player.AsPrefab(row);
        return item;
    }

    private static MessagesManager NewMessages(Transform parent)
    {
        MessagesManager messages = Widget<MessagesManager>("Messages", parent);
        messages.ContentList = Widget<RectTransform>("Content", messages.transform);
        messages.Button = TestHost.Child("Older", messages.ContentList);
        messages.Spinner = TestHost.Child("Spinner", messages.ContentList);
        GameObject bubble = TestHost.Child("Message", null);
        bubble.tag = "ChatListContent";
        MessageData data = bubble.AddComponent<MessageData>();
        data.Text = Widget<TextMeshProUGUI>("Text", bubble.transform);
        data.Time = Widget<TextMeshProUGUI>("Time", bubble.transform);
        data.Backgrounds = new List<Image> { Widget<Image>("Background", bubble.transform) };
        data.Attachment = Widget<Image>("Attachment", bubble.transform);
        data.AttachmentContainer = data.Attachment.gameObject;
        data.TextBackground = data.Backgrounds[0].gameObject;
        data.VerticalLayoutGroup = bubble.AddComponent<VerticalLayoutGroup>();
        data.BGTVerticalLayoutGroup = data.TextBackground.AddComponent<VerticalLayoutGroup>();
        Player.AsPrefab(bubble);
        messages.MessagePrefab = bubble;
        GameObject date = TestHost.Child("Date", null);
        date.tag = "ChatListContent";
        date.AddComponent<TextMeshProUGUI>();
        Player.AsPrefab(date);
        messages.DatePrefab = date;
        return messages;
    }

    /// <summary>The chat page as the main menu holds it: the contacts panel and the chat panel.</summary>
    private static ChatScene NewChatScene()
    {
        Transform canvas = NewCanvas();
        var scene = new ChatScene();
        GameObject chatObject = TestHost.Child("Chat", canvas, false);
        chatObject.AddComponent<Panel>();
        scene.Chat = chatObject.AddComponent<ChatManager>();
        scene.Chat.Name = Widget<TextMeshProUGUI>("Name", chatObject.transform);
        scene.Chat.Initials = Widget<TextMeshProUGUI>("Initials", chatObject.transform);
        scene.Chat.Avatar = Widget<Image>("Avatar", chatObject.transform);
        scene.Chat.Loading = TestHost.Child("Loading", chatObject.transform);
        scene.Chat.Status = Widget<TextMeshProUGUI>("Status", chatObject.transform).gameObject;
        scene.Chat.Error = TestHost.Child("Error", chatObject.transform);
        scene.Chat.AddComment = TestHost.Child("Add Comment", chatObject.transform);
        scene.Chat.MessagesManager = NewMessages(chatObject.transform);
        scene.Chat.Messages = scene.Chat.MessagesManager.gameObject;
        scene.Chat.ChatSocketManager = chatObject.AddComponent<ChatSocketManager>();
        chatObject.SetActive(true);

        GameObject contactsObject = TestHost.Child("Contacts", canvas, false);
        scene.Contacts = contactsObject.AddComponent<ContactsManager>();
        scene.Contacts.ContactPrefab = NewContactRow().gameObject;
        scene.Contacts.ContentList = Widget<RectTransform>("Content", contactsObject.transform);
        scene.Contacts.Loading = TestHost.Child("Loading", contactsObject.transform);
        scene.Contacts.Chat = scene.Chat;
        contactsObject.SetActive(true);
        return scene;
    }

    private static ContactListItem[] Rows(ChatScene scene) => scene.Contacts.ContentList.GetComponentsInChildren<ContactListItem>();

    private static string[] Bubbles(ChatScene scene) => scene.Chat.MessagesManager.ContentList.GetComponentsInChildren<MessageData>().Select(m => m.Text.text).ToArray();

    private static string Message(string id, string text, string senderId, string time) => JsonConvert.SerializeObject(new JObject
    {
        ["_id"] = id, ["ConversationGuid"] = "c-1", ["MessageText"] = text, ["MessageSentTime"] = time,
        ["Sender"] = new JObject { ["_id"] = senderId }
    });

    [Fact]
    public void Chat_AContactFromTheListIsChattedWithOverTheSocket()
    {
        using var session = new Part029AdSession();
        using var socketServer = new SocketServerHost();
        socketServer.Start(TestHost.FreePort());
        ApplicationConfig.SocketServerEndPoint = socketServer.Address + "socket.io/";
        ChatScene scene = NewChatScene();
        socketServer.EventReceived += (client, name, args) =>
        {
            lock (scene.Received)
            {
                scene.Received.Add((client, name, args));
            }
        };
        // The sign-in opens the app's socket.
        new GameObject("Socket").AddComponent<SocketIONetworkManager>().InitiateSocket();
        Assert.True(Player.RunUntil(() => SocketIONetworkManager.SocketManager.Socket.IsOpen, 3000));

        scene.Contacts.GetContactsFromServer();
        Assert.True(Player.RunUntil(() => Rows(scene).Length == 1, 3000));
        ContactListItem ben = Rows(scene)[0];
        Assert.Equal("ben@acme.test", ben.UserEmail.text);
        scene.Contacts.SearchContacts("zed");
        Assert.False(ben.gameObject.activeSelf);
        scene.Contacts.SearchContacts("");
        Assert.True(ben.gameObject.activeSelf);

        ben.StartChat();
        Assert.True(Player.RunUntil(() => scene.Received.Any(e => e.Event == "toServer/initiateConversation"), 3000));
        var (client, _, args) = scene.Received.First(e => e.Event == "toServer/initiateConversation");
        JObject request = JObject.Parse((string)args[0]);
        Assert.Equal("acme", (string)request["db"]);
        Assert.Equal(ben.Contact.id, (string)request["recipients"][0]);
        Assert.True(scene.Chat.Loading.activeSelf);

        string benId = ben.Contact.id;
        socketServer.Emit(client, "fromServer/initiateConversation", JsonConvert.SerializeObject(new JObject
        {
            ["ConversationGuid"] = "c-1",
            ["lastMessages"] = new JArray(JObject.Parse(Message("m-1", "Is the pump off?", benId, "2024-01-10T09:00:00"))),
            ["userStates"] = new JObject { [benId] = new JObject { ["connected"] = true } }
        }));
        Assert.True(Player.RunUntil(() => !scene.Chat.Loading.activeSelf, 3000));
        Assert.Equal("Connected", scene.Chat.Status.GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(new[] { "Is the pump off?" }, Bubbles(scene));

        scene.Chat.Send("It is off");
        Assert.True(Player.RunUntil(() => scene.Received.Any(e => e.Event == "toServer/AddMessage"), 3000));
        JObject added = JObject.Parse((string)scene.Received.First(e => e.Event == "toServer/AddMessage").Args[0]);
        Assert.Equal("c-1", (string)added["message"]["ConversationGuid"]);
        Assert.Equal("It is off", (string)added["message"]["MessageText"]);

        socketServer.Emit(client, "fromServer/addMessage", JsonConvert.SerializeObject(new JObject
        {
            ["Message"] = JObject.Parse(Message("m-2", "It is off", session.User.id, "2024-01-10T09:01:00")),
            ["userStates"] = new JObject { [benId] = new JObject { ["connected"] = false } }
        }));
        Assert.True(Player.RunUntil(() => Bubbles(scene).Length == 2, 3000));
        Assert.Equal(new[] { "It is off", "Is the pump off?" }, Bubbles(scene));
        Assert.Equal("Not Connected", scene.Chat.Status.GetComponent<TextMeshProUGUI>().text);
        scene.Chat.ChatSocketManager.LeaveChat();
        SocketIONetworkManager.SocketManager.Close();
    }

    [Fact]
    public void Chat_WithoutAnAnswerTheChatSaysItFailedAndHidesTheCommentBox()
    {
        using var session = new Part029AdSession();
        using var socketServer = new SocketServerHost();
        socketServer.Start(TestHost.FreePort());
        ApplicationConfig.SocketServerEndPoint = socketServer.Address + "socket.io/";
        ChatScene scene = NewChatScene();
        new GameObject("Socket").AddComponent<SocketIONetworkManager>().InitiateSocket();
        Assert.True(Player.RunUntil(() => SocketIONetworkManager.SocketManager.Socket.IsOpen, 3000));

        scene.Chat.StartChatWith(new SELVEVIK.Data.Users.AppUser { id = "u-ben", Name = "Ben", Email = "ben@acme.test" });

        Assert.True(Player.RunUntil(() => scene.Chat.Error.activeSelf, 3000));
        Assert.False(scene.Chat.Loading.activeSelf);
        Assert.False(scene.Chat.AddComment.activeSelf);
        SocketIONetworkManager.SocketManager.Close();
    }

    [Fact]
    public void ChatProjectItemsController_AnItemSentInTheRoomsChatIsAddedToTheFavourites()
    {
        using var session = new Part029AdSession();
        Transform canvas = NewCanvas();
        GameObject chatObject = TestHost.Child("Room Chat", canvas, false);
        var roomChat = chatObject.AddComponent<RoomChatManager>();
        Fill(roomChat);
        chatObject.SetActive(true);
        GameObject controllers = new GameObject("Controllers");
        controllers.SetActive(false);
        var items = controllers.AddComponent<ChatProjectItemsController>();
        WireAssets(items);
        var favourites = controllers.AddComponent<FavoritsAndRecentlyViewdController>();
        WireAssets(favourites);
        controllers.SetActive(true);
        GameObject uiObject = new GameObject("Scene UI Manager");
        uiObject.SetActive(false);
        var sceneUI = uiObject.AddComponent<SceneUIManager>();
        SetField(sceneUI, "controllers", new List<FrontlineUIController> { items, favourites });
        uiObject.SetActive(true);
        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        SetField(viewers, "prefabs", new List<Viewer>());
        SetField(viewers, "sceneViewers", new List<Viewer>());
        viewersObject.SetActive(true);
        Player.RunFrames(3);

        // The chat's message list hands on the star clicked on the item a peer sent.
        roomChat.OnAddItemToFavorites(new ChatProjectItemData { Identifier = "i-manual", Name = "Pump manual", ProjectRef = "p-pumps", ProjectName = "Pump maintenance", Workspace = "acme", ItemType = ProcedureTypeEnum.MEDIA });

        Assert.True(Player.RunUntil(() => session.Find("favorites", "ProcedureIdentifier", "i-manual") != null, 3000));
        Assert.Equal("p-pumps", (string)session.Find("favorites", "ProcedureIdentifier", "i-manual")["ProjectRef"]);
    }
}
