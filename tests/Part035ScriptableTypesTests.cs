using System;
using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using Newtonsoft.Json;
using OneSignalSDK;
using OneSignalSDK.Notifications;
using SELVEVIK.Data.Users;
using SELVEVIK.Scripts.Scriptable_Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 035: the event and variable assets for push notifications, participants, immersive rooms
/// and prefab data, carrying their payloads between the scripts that hold them, the test doing the
/// host's part (the OneSignal callbacks, the participants list, the room network service's JSON).
/// </summary>
public class Part035ScriptableTypesTests
{
    [Fact]
    public void PushNotifications_ReachTheListAsTheyArriveAndTheOpenedItemWhenClicked()
    {
        Player.Reset();
        var foregroundEvent = ScriptableObject.CreateInstance<ForegroundNotificationEvent>();
        var pushData = ScriptableObject.CreateInstance<PushNotificationDataVariable>();
        // The notification settings hand OneSignal's callbacks on: the foreground push as an event,
        // the clicked push as the data of the item to open.
        var onForegroundNotification = new ScriptableEventInvoker<NotificationWillDisplayEventArgs>(foregroundEvent);
        OneSignal.Notifications.ForegroundWillDisplay += (sender, args) => onForegroundNotification.Invoke(args);
        OneSignal.Notifications.Clicked += (sender, args) => pushData.Value = (NotificationData)args;
        // The notifications list and the item opener listen.
        var list = new List<NotificationData>();
        var listener = new ScriptableEventListener<NotificationWillDisplayEventArgs>(foregroundEvent);
        listener += args => list.Add((NotificationData)args);
        NotificationData opened = null;
        pushData.OnValueChanged += data => opened = data;

        OneSignal.Notifications.RaiseForegroundWillDisplay(new Notification
        {
            Title = "Procedure published",
            Body = "Pump service was published",
            AdditionalData = new Dictionary<string, object>
            {
                ["_id"] = "n1", ["category"] = "knowledge_base", ["action"] = "go_to_connected",
                ["connectedTo"] = "procedure-7", ["isUnread"] = true
            }
        });
        OneSignal.Notifications.RaiseClicked(new Notification
        {
            Title = "Incoming call",
            AdditionalData = new Dictionary<string, object>
            {
                ["_id"] = "n2", ["action"] = "go_to_call", ["createdIn"] = "2024-03-01T10:00:00Z"
            }
        });

        var arrived = Assert.Single(list);
        Assert.Equal(("n1", "Procedure published", "Pump service was published"), (arrived._id, arrived.Header, arrived.Description));
        Assert.Equal(("knowledge_base", "go_to_connected", "procedure-7"), (arrived.Category, arrived.Action, arrived.ConnectedTo));
        Assert.True(arrived.IsUnread);
        Assert.Equal(DateTime.UtcNow.Date, arrived.CreatedIn.Date);
        Assert.Equal(("n2", "go_to_call", false), (opened._id, opened.Action, opened.IsUnread));
        Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0, DateTimeKind.Utc), opened.CreatedIn.ToUniversalTime());
    }

    [Fact]
    public void Participants_JoinFromUsers_OnlyTheLocalOneCarriesThisDevicesType()
    {
        Player.Reset();
        var participantsList = ScriptableObject.CreateInstance<ScriptableParticipantsListVariable>();
        participantsList.Value = new List<Participant>();
        var endCallEvent = ScriptableObject.CreateInstance<ScriptableParticipantEvent>();
        var counts = new List<int>();
        participantsList.OnValueChanged += list => counts.Add(list.Count);
        Participant endedCall = null;
        var endCallListener = new ScriptableEventListener<Participant>(endCallEvent);
        endCallListener += participant => endedCall = participant;

        var activeUser = new AppUser { id = "u1", Name = "Ada", LastName = "Lovelace", Email = "ada@example.org", DeviceGuid = "device-1" };
        var joining = new AppUserShort { id = "u2", Name = "Jo Smith", IsGuest = true, DeviceGuid = "device-2" };
        participantsList.Value.Add(Participant.CopyFromUser(activeUser));
        participantsList.Value.Add((Participant)joining);
        participantsList.Notify();
        new ScriptableEventInvoker<Participant>(endCallEvent).Invoke(participantsList.Value[1]);

        Assert.Equal(new[] { 2 }, counts);
        var local = participantsList.Value[0];
        Assert.Equal(("u1", "device-1", SystemInfo.deviceType.ToString()), (local.UserId, local.DeviceID, local.DeviceType));
        Assert.Equal(("Ada Lovelace", "AL", "Ada Lovelace"), (local.FullName, local.GetInitials(), local.GetFullNameOrGuest()));
        Assert.Same(participantsList.Value[1], endedCall);
        Assert.Equal(("u2", "device-2", null, "Jo Smith"), (endedCall.UserId, endedCall.DeviceID, endedCall.DeviceType, endedCall.GuestName));
        Assert.Equal(("JS", "Guest"), (endedCall.GetInitials(), endedCall.GetFullNameOrGuest()));
    }

    [Fact]
    public void ImmersiveRoom_PropertiesTravelWithTheirTypeAndServeAsShortData()
    {
        Player.Reset();
        var currentRoom = ScriptableObject.CreateInstance<ScriptableImmersiveRoomPropertiesVariable>();
        var deleteRoomEvent = ScriptableObject.CreateInstance<ScriptableShortImmersiveRoomPropertiesEvent>();
        ImmersiveRoomPropertiesShortData deleted = null;
        var deleteListener = new ScriptableEventListener<ImmersiveRoomPropertiesShortData>(deleteRoomEvent);
        deleteListener += data => deleted = data;

        currentRoom.Value = new ImmersiveRoomProperties
        {
            RoomId = "room-1",
            RoomName = "Pump hall",
            Owner = new AppUser { id = "u1", Name = "Ada" },
            MeetingStartDate = new DateTime(2024, 3, 1, 9, 0, 0, DateTimeKind.Utc),
            SupportedPlatforms = 1 << (int)ImmersiveRoomProperties.SupportedPlatformsTypes.IOS
        };
        currentRoom.Value.InvitedUsers.Add("u2");
        currentRoom.Value.IsRoomRestrictedAccess = true;
        // The rooms network service writes the room list with the type of each entry.
        var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
        string json = JsonConvert.SerializeObject(new List<ImmersiveRoomPropertiesShortData> { currentRoom.Value }, settings);
        var read = JsonConvert.DeserializeObject<List<ImmersiveRoomPropertiesShortData>>(json, settings);
        new ScriptableEventInvoker<ImmersiveRoomPropertiesShortData>(deleteRoomEvent).Invoke(currentRoom.Value);

        var room = Assert.IsType<ImmersiveRoomProperties>(Assert.Single(read));
        Assert.Equal(("room-1", "Pump hall", "u1"), (room.RoomId, room.RoomName, room.Owner.id));
        Assert.Equal(new[] { "u2" }, room.InvitedUsers);
        Assert.True(room.IsRestrictedAccess);
        Assert.Equal(8, room.SupportedPlatforms);
        Assert.Equal(ImmersiveRoomProperties.SupportedPlatformsTypes.IOS, ImmersiveRoomProperties.SupportedPlatformsTypes.Ios);
        Assert.Same(currentRoom.Value, deleted);
    }

    [Fact]
    public void PrefabData_WithoutAnAssetInSettingsIsMadeOnceInMemory()
    {
        Player.Reset();

        var first = ScriptablePrefabData.LoadSettings();

        Assert.NotNull(first);
        Assert.Same(first, ScriptablePrefabData.LoadSettings());
        Assert.Equal("", ScriptablePrefabData.DisplayName);
    }
}
