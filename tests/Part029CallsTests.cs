using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json.Linq;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using static Part029AdUi;
using static TestHost;

/// <summary>
/// Part 029, calling: the call-a-device popup (a 9-digit id), a user's row in the call list, the
/// invite list that leaves out who is already in the call, and the call notifications sent
/// through the backend.
/// </summary>
public class Part029CallsTests
{
    [Fact]
    public void CallDevicePopupViewer_ANineDigitIdCallsTheDeviceAndComesBackNextTime()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        GameObject popupObject = Child("Call Device", canvas, false);
        var popup = popupObject.AddComponent<CallDevicePopupViewer>();
        Dictionary<string, ScriptableObject> assets = Fill(popup);
        var input = Get<FrontlineInputField>(popup, "deviceIdInputField");
        input.textComponent = Widget<TextMeshProUGUI>("Text", input.transform);
        var called = new List<string>();
        ((ScriptableEvent<string>)assets["callDeviceEventObsolete"]).Event += called.Add;
        popupObject.SetActive(true);
        var panel = Get<GameObject>(popup, "panelHolder");
        var call = Get<FrontlineButton>(popup, "callButton");
        Assert.False(panel.activeSelf);

        Raise(assets["openCallDevicePopupEvent"]);
        Assert.True(panel.activeSelf);
        input.ActivateInputField();
        input.TypeKeys("12345");
        Player.RunFrames(2);
        Assert.False(call.interactable);
        input.TypeKeys("6789");
        Player.RunFrames(2);
        Assert.True(call.interactable);

        input.TypeKeys("\n");

        Assert.Equal(new[] { "123456789" }, called);
        Assert.False(panel.activeSelf);
        input.text = "";
        Raise(assets["openCallDevicePopupEvent"]);
        Assert.Equal("123456789", input.text);
    }

    [Fact]
    public void CallUserItemViewer_ShowsTheUserAndTheirWorkspaceAndCallsThemOnHover()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        SELVEVIK.Static.ApplicationConfig.ActiveDomain = "acme";
        GameObject rowObject = Child("Call User", canvas, false);
        var row = rowObject.AddComponent<CallUserItemViewer>();
        Fill(row);
        var icon = Widget<UserIconViewer>("Icon", rowObject.transform);
        Fill(icon);
        SetField(row, "userIcon", icon);
        rowObject.SetActive(true);
        Player.Step();
        var calls = new List<AppUser>();
        row.GetEvents().OnCallUserClicked += calls.Add;
        var dana = new AppUser { id = "u-dana", Name = "Dana", LastName = "Reyes", Email = "dana@demo.test", Workspace = "demo" };

        row.Draw(dana);

        Assert.Equal(dana.GetFullName(), Get<FrontlineText>(row, "userName").text);
        Assert.Equal("demo", Get<FrontlineText>(row, "userWorkspaceText").text);
        var call = Get<FrontlineButton>(row, "callButton");
        Assert.False(call.gameObject.activeSelf);
        row.OnPointerEnter(new PointerEventData(EventSystem.current));
        Assert.True(call.gameObject.activeSelf);
        Assert.False(Get<FrontlineButton>(row, "emailInvitationButton").gameObject.activeSelf);
        call.Click();
        Assert.Equal(new[] { dana }, calls);
    }

    [Fact]
    public void AddUsersList_LeavesOutWhoIsInTheCallAndFindsTheRestByName()
    {
        Player.Reset();
        Transform canvas = NewCanvas();
        var participants = ScriptableObject.CreateInstance<Variable<List<Participant>>>();
        participants.Value = new List<Participant>();
        new GameObject("Conference App").AddComponent<ConferenceApp>();
        GameObject meetingObject = new GameObject("Meeting Manager");
        meetingObject.SetActive(false);
        var meeting = meetingObject.AddComponent<SupportARMeetingManager>();
        Dictionary<string, ScriptableObject> meetingAssets = WireAssets(meeting);
        SetField(meeting, "participantsList", participants);
        meetingObject.SetActive(true);
        // The call starts, and the room's list tells who is in it.
        Raise(meetingAssets["startRemoteSupportCallEvent"]);
        participants.Value = new List<Participant> { new Participant { UserId = "u-ben", Name = "Ben", Email = "ben@acme.test" } };

        GameObject slot = Child("User Slot", null);
        var slotView = slot.AddComponent<UserSlot>();
        Fill(slotView);
        Player.AsPrefab(slot);
        GameObject listObject = Child("Add Users", canvas, false);
        var list = listObject.AddComponent<AddUsersList>();
        list.Parameters.Content = Widget<RectTransform>("Content", listObject.transform);
        SetField(list, "desktopPrefab", (RectTransform)slot.transform);
        SetField(list, "mobilePrefab", Widget<RectTransform>("Mobile Slot", listObject.transform));
        var search = Widget<TMP_InputField>("Search", listObject.transform);
        SetField(list, "searchField", search);
        SetField(list, "participantsList", participants);
        listObject.SetActive(true);
        Player.Step();
        list.users = new List<AppUser>
        {
            new AppUser { id = "u-ben", Name = "Ben", Email = "ben@acme.test" },
            new AppUser { id = "u-cara", Name = "Cara", Email = "cara@acme.test" },
            new AppUser { id = "u-carl", Name = "Carl", Email = "carl@acme.test" }
        };

        list.RefreshView();
        string[] Names() => list.Parameters.Content.GetComponentsInChildren<UserSlot>().Select(s => s.Name.Trim()).ToArray();
        Assert.Equal(new[] { "Cara", "Carl" }, Names());

        search.text = "CARL";
        Assert.Equal(new[] { "Carl" }, Names());
    }

    [Fact]
    public void CallNotificationService_TheCalledUserAndDeviceAreToldThroughTheBackend()
    {
        using var session = new Part029AdSession();
        var service = ScriptableObject.CreateInstance<CallNotificationService>();
        string benId = (string)session.Backend.Store.UserByEmail("ben@acme.test")["_id"];
        JObject[] Calls(string field, string receiver)
        {
            lock (session.Backend.Store)
            {
                return session.Backend.Store.All("notifications").Where(n => (string)n[field] == receiver && (string)n["Category"] == "remote_support").ToArray();
            }
        }

        service.SendUserCallNotification(benId);
        service.SendMissedCallNotification(benId, false);
        service.SendDeviceCallNotification("123456789");

        Assert.True(Player.RunUntil(() => Calls("UserId", benId).Length == 2 && Calls("DeviceId", "123456789").Length == 1, 3000));
        Assert.Equal(new[] { "Incoming call", "Missed call" }, Calls("UserId", benId).Select(n => (string)n["Header"]).OrderBy(h => h));
        Assert.StartsWith(session.User.GetFullNameOrGuest(), (string)Calls("UserId", benId)[0]["Description"]);
        Assert.Equal("call", (string)Calls("DeviceId", "123456789")[0]["Type"]);
    }
}
