using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using OneSignalSDK.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static Part029Ui;
using static TestHost;

/// <summary>
/// Part 029, notifications: NotificationsManager fetches the user's notifications, lists them by
/// day through NotificationsListAdapted's desktop cards (NotificationCardViewer) and keeps the
/// unread count; a press on a card marks it read here and on the backend; a push shown while the
/// app is in front joins the list.
/// </summary>
public class Part029NotificationsTests
{
    private sealed class Scene
    {
        public NotificationsManager Manager;
        public NotificationsListAdapted List;
        public Dictionary<string, ScriptableObject> Events;
        public readonly List<int> Badge = new List<int>();
    }

    /// <summary>The desktop card prefab with its texts, icons and buttons.</summary>
    private static RectTransform NewCardPrefab()
    {
        GameObject card = new GameObject("Notification Card", typeof(RectTransform));
        card.SetActive(false);
        NotificationCardViewer viewer = card.AddComponent<NotificationCardViewer>();
        Transform texts = Widget<RectTransform>("Texts", card.transform);
        SetField(viewer, "textsHolder", texts.gameObject);
        SetField(viewer, "title", Widget<FrontlineText>("Title", texts));
        SetField(viewer, "message", Widget<FrontlineText>("Message", texts));
        SetField(viewer, "date", Widget<FrontlineText>("Date", texts));
        Transform toggles = Widget<RectTransform>("Toggles", card.transform);
        SetField(viewer, "togglesHolder", toggles.gameObject);
        SetField(viewer, "unreadButton", Button("Unread", toggles));
        SetField(viewer, "deleteButton", Button("Delete", toggles));
        SetField(viewer, "unreadButtonIcon", Widget<FrontlineIcon>("Unread Icon", toggles));
        Transform unread = Widget<RectTransform>("Unread Dot", card.transform);
        SetField(viewer, "unreadIconHolder", unread.gameObject);
        SetField(viewer, "unreadIcon", Widget<FrontlineIcon>("Dot", unread));
        FrontlineButton background = Button("Background", card.transform);
        background.targetGraphic = Widget<FrontlineImage>("Image", background.transform);
        SetField(viewer, "background", background);
        SetField(viewer, "timeGroup", Widget<FrontlineText>("Day", card.transform));
        card.SetActive(true);
        Player.AsPrefab(card);
        return (RectTransform)card.transform;
    }

    /// <summary>The notifications panel: the manager and its list, as the main menu scene holds them.</summary>
    private static Scene NewScene()
    {
        Transform canvas = NewCanvas();
        var scene = new Scene();
        GameObject panel = new GameObject("Notifications Panel", typeof(RectTransform));
        panel.transform.SetParent(canvas, false);
        panel.SetActive(false);
        scene.List = panel.AddComponent<NotificationsListAdapted>();
        scene.List.newSystem = true;
        scene.List.Parameters.Content = Widget<RectTransform>("Content", panel.transform);
        SetField(scene.List.Parameters, "DesktopItemPrefab", NewCardPrefab());
        scene.Manager = panel.AddComponent<NotificationsManager>();
        SetField(scene.Manager, "osaList", scene.List);
        scene.Manager.onNotificationsUnreadCountChange = new UnityEventInt();
        scene.Manager.onNotificationsUnreadCountChange.AddListener(scene.Badge.Add);
        scene.Events = WireEvents(scene.Manager);
        SetField(scene.Manager, "pushNotificationDataVariable", ScriptableObject.CreateInstance<PushNotificationDataVariable>());
        SetField(scene.Manager, "currentIncomingCallSocketMessage", ScriptableObject.CreateInstance<ScriptableSocketMessageVariable>());
        panel.SetActive(true);
        return scene;
    }

    private static NotificationCardViewer[] Cards(Scene scene) =>
        scene.List.Parameters.Content.GetComponentsInChildren<NotificationCardViewer>();

    private static string Title(NotificationCardViewer card) =>
        card.transform.Find("Texts/Title").GetComponent<FrontlineText>().text;

    private static string Day(NotificationCardViewer card) =>
        card.transform.Find("Day").GetComponent<FrontlineText>().text;

    [Fact]
    public void NotificationsManager_ListsTheUsersNotificationsByDayAndAPressMarksOneRead()
    {
        using var session = new SignedInSession("ben@acme.test");
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("notifications", new JObject
            {
                ["_id"] = "n-kit", ["UserId"] = "u-ben", ["Workspace"] = "acme", ["Header"] = "Seal kit arrived",
                ["Category"] = "knowledge_base", ["IsUnread"] = false, ["CreatedIn"] = "2024-01-10T09:00:00Z"
            });
        }
        Scene scene = NewScene();

        Assert.True(Player.RunUntil(() => Cards(scene).Length == 4, 3000));
        NotificationCardViewer[] cards = Cards(scene);
        Assert.Equal(new[] { "Jan 10, 2024", "", "Jan 09, 2024", "" }, cards.Select(Day).Select(d => d ?? "").ToArray());
        Assert.Equal(("Seal kit arrived", "Welcome"), (Title(cards[1]), Title(cards[3])));
        Assert.Equal(1, scene.Badge.Last());

        Click(cards[3].transform.Find("Background"));

        Assert.Equal(0, scene.Badge.Last());
        string welcome = session.Find("notifications", "Header", "Welcome")["_id"].ToString();
        Assert.True(Player.RunUntil(() => !(bool)session.Find("notifications", "_id", welcome)["IsUnread"], 3000));
    }

    [Fact]
    public void NotificationsManager_APushShownInFrontJoinsTheListAsUnread()
    {
        using var session = new SignedInSession("ben@acme.test");
        Scene scene = NewScene();
        Assert.True(Player.RunUntil(() => Cards(scene).Length == 2, 3000));

        var push = new Notification
        {
            Title = "Task assigned",
            Body = "Check the seal",
            AdditionalData = new Dictionary<string, object> { ["_id"] = "n-push", ["IsUnread"] = true, ["Category"] = "tasks" }
        };
        Raise(scene.Events["onForegroundNotification"], new NotificationWillDisplayEventArgs(push));
        Player.Step();

        NotificationCardViewer[] cards = Cards(scene);
        Assert.Equal(3, cards.Length);
        Assert.Equal("Task assigned", Title(cards[1]));
        Assert.Equal(2, scene.Badge.Last());
    }
}
