using System.Linq;
using Newtonsoft.Json;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Scheduled remote-support meetings: made with the page's form, kept on this device per user and
/// on the backend, listed, and started from the list.
/// </summary>
public class Part029SchedulingTests
{
    private static void SettleNetwork()
    {
        int frames = 0;
        Player.RunUntil(() => frames++ == 60);
    }

    [Fact]
    public void AMeetingScheduledWithTheFormIsKeptListedAndStartedFromTheList()
    {
        using (var host = new Part029Host())
        {
            var ana = host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());
            // The list's first sync with the backend is over (its answer taken a few frames later).
            Assert.True(Player.RunUntil(() => host.Answered("/by-date -> 200"), 3000));
            SettleNetwork();

            scene.ScheduleButton.Click();
            Player.Step();
            var form = Object.FindObjectOfType<ScheduleCreationFormViewer>();
            Assert.NotNull(form);
            var topic = TestHost.Get<FrontlineInputField>(form, "meetingTopicInputField");
            topic.Select();
            topic.TypeKeys("Pump review");
            Player.Step();
            // The invitation carries the meeting's link, id and password.
            TestHost.Get<FrontlineButton>(form, "copyMeetingLinkButton").Click();
            string invitation = GUIUtility.systemCopyBuffer;
            TestHost.Get<FrontlineButton>(form, "createButton").Click();

            // Kept for the user on this device and on the backend.
            string saved = ES3.Load<string>(ana.id + "Scheduale");
            SupportRoomData meeting = JsonConvert.DeserializeObject<SupportRoomData[]>(saved).Single();
            Assert.Equal("Pump review", meeting.RoomName);
            Assert.Contains($" Link : {host.Backend.Address}/deep/meet/{meeting.RoomIdentifier}/{meeting.Password}", invitation);
            Assert.StartsWith("Pump review Start : ", invitation);
            Assert.True(Player.RunUntil(() => host.Backend.Store.Find("rooms", room => (string)room["RoomIdentifier"] == meeting.RoomIdentifier) != null, 3000));
            Assert.True(Player.RunUntil(() => !JsonConvert.DeserializeObject<SupportRoomData[]>(ES3.Load<string>(ana.id + "Scheduale")).Single().IsScheduled, 3000));

            // Listed; its start joins it.
            var item = Object.FindObjectsOfType<ScheduledMeetingItemViewer>().Single();
            Assert.Equal("Meeting ID: " + meeting.RoomIdentifier, TestHost.Get<FrontlineText>(item, "meetingID").text);
            TestHost.Get<FrontlineButton>(item, "StartButton").Click();
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(meeting.RoomIdentifier).Count == 1, 3000));
            host.AssertNoErrors();
        }
    }

    [Fact]
    public void AMeetingScheduledOfflineIsKeptAsUnsentAndSentWhenTheListIsOpenedOnline()
    {
        using (var host = new Part029Host())
        {
            var ana = host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());
            Assert.True(Player.RunUntil(() => host.Answered("/by-date -> 200"), 3000));
            SettleNetwork();
            int port = host.Backend.Port;
            host.Backend.Stop();

            scene.ScheduleButton.Click();
            Player.Step();
            TestHost.Get<FrontlineButton>(Object.FindObjectOfType<ScheduleCreationFormViewer>(), "createButton").Click();
            SupportRoomData[] SavedAll() => JsonConvert.DeserializeObject<SupportRoomData[]>(ES3.Load<string>(ana.id + "Scheduale"));
            SupportRoomData Saved() => SavedAll().Single();
            Assert.True(Player.RunUntil(() => Saved().IsDirty, 3000));
            Assert.True(Saved().IsScheduled);

            // Online again: opening the list sends what was left unsent.
            host.Backend.Start(port);
            scene.SchedulesPanel.gameObject.SetActive(false);
            scene.SchedulesPanel.gameObject.SetActive(true);
            string id = Saved().RoomIdentifier;
            Assert.True(Player.RunUntil(() => host.Backend.Store.Find("rooms", room => (string)room["RoomIdentifier"] == id) != null, 3000));
            // Kept as sent; the list the server answered meanwhile may already stand in its place.
            Assert.True(Player.RunUntil(() => SavedAll().All(meeting => !meeting.IsDirty && !meeting.IsScheduled), 3000));
            SettleNetwork();
            // Opened again, the list shows it from the server whichever answer came first.
            scene.SchedulesPanel.gameObject.SetActive(false);
            scene.SchedulesPanel.gameObject.SetActive(true);
            Assert.True(Player.RunUntil(() => Object.FindObjectsOfType<ScheduledMeetingItemViewer>().Length == 1, 3000));
            SettleNetwork();

            // Renamed offline from its row's menu: the edit is kept as unsent, and the list opened
            // again shows it.
            host.Backend.Stop();
            TestHost.Get<FrontlineButton>(Object.FindObjectsOfType<ScheduledMeetingItemViewer>().Single(), "moreOptionsButton").Click();
            Player.Step();
            Object.FindObjectsOfType<ContextMenuItemViewer>().Single(option => option.name == "View \\ Edit Option").GetComponentInChildren<FrontlineButton>().Click();
            Player.Step();
            var form = Object.FindObjectOfType<ScheduleCreationFormViewer>();
            var topic = TestHost.Get<FrontlineInputField>(form, "meetingTopicInputField");
            topic.Select();
            topic.TypeKeys("Pump review");
            Player.Step();
            TestHost.Get<FrontlineButton>(form, "createButton").Click();
            Assert.True(Player.RunUntil(() => SavedAll().Any(meeting => meeting.IsDirty), 3000));
            Assert.Equal("Pump review", Saved().RoomName);
            scene.SchedulesPanel.gameObject.SetActive(false);
            scene.SchedulesPanel.gameObject.SetActive(true);
            Player.Step();
            var item = Object.FindObjectsOfType<ScheduledMeetingItemViewer>().Single();
            Assert.Equal("Pump review", TestHost.Get<FrontlineText>(item, "meetingTitle").text);
        }
    }
}
