using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029, notifications in the main menu the start builds: the list's rows (NotificationOSAItem)
/// show a day's heading (NotificationDateText) over its notifications (NotificationMessage), the top
/// bar's NotificationsButton shows the unread count, and marking one read from its row's menu hides
/// the badge and marks it read on the backend.
/// </summary>
public class Part029NotificationRowsTests
{
    [Fact]
    public void TheMainMenusRowsShowTheDayAndTheNotification_AndMarkingItReadClearsTheBadge()
    {
        // Ana (whom earlier tests signed in to the main menu already) has one unread notification.
        using var session = new SignedInSession();
        lock (session.Backend.Store)
        {
            session.Backend.Store.Add("notifications", new JObject
            {
                ["_id"] = "n-welcome", ["UserId"] = "u-ana", ["Workspace"] = "acme", ["Header"] = "Welcome", ["Description"] = "Ben joined Acme Field Service",
                ["Category"] = "workspace_management", ["Type"] = "domain_new_user", ["IsUnread"] = true, ["CreatedIn"] = "2024-01-09T08:00:00Z"
            });
        }
        Program.RegisterScenes();
        var errors = CollectErrors();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(1);
        var content = Object.FindObjectOfType<NotificationsListAdapted>(true).Parameters.Content;
        var badge = Object.FindObjectOfType<NotificationsButton>();
        NotificationOSAItem[] Rows() => content.GetComponentsInChildren<NotificationOSAItem>();

        Assert.True(Player.RunUntil(() => Rows().Length == 2, 3000));
        var heading = Rows()[0].GetComponentInChildren<NotificationDateText>();
        var message = Rows()[1].GetComponentInChildren<NotificationMessage>();
        Assert.Null(Rows()[0].GetComponentInChildren<NotificationMessage>());
        Assert.Equal("09/01/2024", heading.text.text);
        Assert.Equal(("Welcome", "Ben joined Acme Field Service", false), (message.titleText.text, message.text.text, message.isRead));
        Assert.True(Get<GameObject>(badge, "NotificationsIconIndicator").activeSelf);
        Assert.Equal("1", Get<TMPro.TextMeshProUGUI>(badge, "NotificationsIconNewNotificationsText").text);

        // The row's menu: its first option marks the notification read.
        Assert.Equal("Mark Read", message.dropDown.optionDataList.options[0].text);
        message.OnDropDown(0);

        Assert.False(Get<GameObject>(badge, "NotificationsIconIndicator").activeSelf);
        Assert.True(Player.RunUntil(() => !(bool)session.Find("notifications", "_id", "n-welcome")["IsUnread"], 3000));
        Assert.DoesNotContain(errors, error => error.Contains("Notification"));
    }
}
