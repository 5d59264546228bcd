using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Part 029, the support rooms' schedule list (SupportRoomScheduleList): the meetings kept on this
/// device for the user, the changes made offline sent, the ended ones not listed, and the server's
/// list taking their place a few seconds later.
/// </summary>
public class Part029SupportRoomScheduleListTests
{
    [Fact]
    public void TheKeptMeetingsAreListedButTheEndedOnes_TheOfflineChangeIsSent_AndTheServersListFollows()
    {
        using var host = new Part029Host();
        var ana = host.SignIn("ana@acme.test");
        DateTime start = DateTime.UtcNow.AddDays(1);
        host.Backend.Store.Add("rooms", new JObject
        {
            ["Kind"] = "support-room", ["Workspace"] = "acme", ["RoomIdentifier"] = "482913", ["RoomName"] = "Pump review",
            ["StartDate"] = start.ToString("o"), ["EndDate"] = start.AddHours(1).ToString("o"), ["CreatedBy"] = new JObject { ["_id"] = ana.id }
        });
        var kept = new List<SupportRoomData>
        {
            new SupportRoomData { RoomName = "Pump review (moved)", RoomIdentifier = "482913", Password = "pw7", StartDate = start.AddHours(2), EndDate = start.AddHours(3), IsDirty = true },
            new SupportRoomData { RoomName = "Old check", RoomIdentifier = "100200", Password = "pw1", StartDate = start.AddDays(-3), EndDate = start.AddDays(-3).AddHours(1) }
        };
        ES3.Save(ana.id + "Scheduale", JsonConvert.SerializeObject(kept));

        host.Add<UICoreIntegrationLayer>("UI Core Integration Layer");
        var item = Player.AsPrefab(new GameObject("Meeting Item", typeof(RectTransform))).AddComponent<MeetingItem>();
        item.MeetingName = TestHost.Child("Name", item.transform).AddComponent<RTLTMPro.RTLTextMeshPro>();
        item.MeetingDetails = TestHost.Child("Details", item.transform).AddComponent<Text>();
        item.Date = TestHost.Child("Date", item.transform).AddComponent<Text>();
        var list = host.Add<SupportRoomScheduleList>("Scheduled Support Rooms", schedule =>
        {
            schedule.scheduleSetup = TestHost.Child("Setup", schedule.transform, false).AddComponent<SupportRoomSchedualeSetup>();
            schedule.Prefab = item;
            schedule.ItemsHolder = TestHost.Child("Items", schedule.transform).transform;
            schedule.TodayNotificationPanel = TestHost.Child("Today", schedule.transform);
            schedule.NumberOfMeetingsToday = TestHost.Child("Count", schedule.transform).AddComponent<TextMeshProUGUI>();
        });
        Player.Step();

        MeetingItem[] Items() => list.ItemsHolder.GetComponentsInChildren<MeetingItem>();
        Assert.Equal(new[] { "MeetingItem Pump review (moved)" }, Items().Select(row => row.name));
        Assert.True(Player.RunUntil(() => (string)host.Backend.Store.Find("rooms", room => (string)room["RoomIdentifier"] == "482913")["RoomName"] == "Pump review (moved)", 3000));

        // Five seconds on, the server's list: the moved meeting, not the ended one kept here.
        Assert.True(Player.RunUntil(() => list.AllMeetings.Count == 1, 3000));
        Assert.Equal(new[] { "MeetingItem Pump review (moved)" }, Items().Select(row => row.name));
        Assert.Equal("1", list.NumberOfMeetingsToday.text);

        // The meeting deleted from its row stays kept here, marked, until the server has deleted it.
        Items().Single().DeleteMeeting();
        MaterialUI.DialogManager.Showing<MaterialUI.DialogAlert>().AffirmativeButtonClicked();
        Assert.True((bool)JArray.Parse(ES3.Load<string>(ana.id + "Scheduale")).Single()["IsDeleted"]);
        Assert.True(Player.RunUntil(() => host.Backend.Store.Find("rooms", room => (string)room["RoomIdentifier"] == "482913") == null
            && !JArray.Parse(ES3.Load<string>(ana.id + "Scheduale")).Any(), 3000));
        host.AssertNoErrors();
    }
}
