using System;
using System.Collections.Generic;
using System.Reflection;
using Frontline.Data;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.ImmersiveRoom;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Your.Namespace.Here.UniqueStringHereToAvoidNamespaceConflicts.Grids;
using Xunit;
using static TestHost;

/// <summary>
/// The immersive rooms (parts 029 and 035): their list kept on this device, who may join a room, the
/// platforms a room supports, and the rooms grid drawing each room and reporting the clicked one.
/// </summary>
public class ImmersiveRoomsTests
{
    #region Immersive rooms

    /// <summary>The active user asset the scene holds.</summary>
    private sealed class ActiveUserVariable : ScriptableVariable<AppUser>
    {
    }

    private static ImmersiveRoomPropertiesShortData ShortRoom(string id, DateTime start)
    {
        return new ImmersiveRoomPropertiesShortData
        {
            RoomId = id, RoomName = "Room " + id, MeetingStartDate = start,
            Owner = new AppUserShort { id = "owner-1", Name = "Dana" }
        };
    }

    [Fact]
    public void TheRoomsListKeptOnThisDevice_GivesBackARoomById()
    {
        Player.Reset();
        FreshDataFolder();
        DateTime start = new DateTime(2030, 5, 1, 9, 0, 0, DateTimeKind.Utc);

        ImmersiveRoomUtils.SaveRoomsLocally(new List<ImmersiveRoomPropertiesShortData>
        {
            ShortRoom("r-1", start), ShortRoom("r-2", start.AddHours(2))
        });

        ImmersiveRoomPropertiesShortData room = ImmersiveRoomUtils.GetLocalRoom("r-2").Reduce(() => null);
        Assert.NotNull(room);
        Assert.Equal("Room r-2", room.RoomName);
        Assert.Equal(start.AddHours(2), room.MeetingStartDate);
        Assert.Equal("Dana", room.Owner.Name);
        Assert.Equal(Option<ImmersiveRoomPropertiesShortData>.None, ImmersiveRoomUtils.GetLocalRoom("r-3"));
    }

    [Fact]
    public void WithNoRoomsKept_TheLocalListIsNone_AndTheFailureIsLogged()
    {
        Player.Reset();
        FreshDataFolder();
        List<string> errors = CollectErrors();

        Assert.Equal(Option<List<ImmersiveRoomPropertiesShortData>>.None, ImmersiveRoomUtils.LoadRoomsLocally());
        Assert.Equal(Option<ImmersiveRoomPropertiesShortData>.None, ImmersiveRoomUtils.GetLocalRoom("r-1"));
        Assert.NotEmpty(errors);
    }

    [Fact]
    public void TheOwnerJoinsAtAnyTime_OthersOnlyWhileTheMeetingRuns()
    {
        Player.Reset();
        var owner = Asset<ActiveUserVariable>("Active User");
        owner.Value = new AppUser { id = "owner-1" };
        var guest = Asset<ActiveUserVariable>("Active User");
        guest.Value = new AppUser { id = "guest-7" };
        DateTime now = DateTime.UtcNow;

        var later = new ImmersiveRoomProperties { Owner = new AppUserShort { id = "owner-1" }, MeetingStartDate = now.AddHours(1) };
        Assert.True(later.CanJoinRoom(owner));
        Assert.False(later.CanJoinRoom(guest));
        Assert.False(ImmersiveRoomUtils.IsMeetingInProgress(later));

        // Without an end date a started meeting runs on; with one it is over after it.
        var openEnded = new ImmersiveRoomProperties { Owner = new AppUserShort { id = "owner-1" }, MeetingStartDate = now.AddDays(-3) };
        Assert.True(openEnded.CanJoinRoom(guest));
        Assert.True(ImmersiveRoomUtils.IsMeetingInProgress(openEnded));
        openEnded.HasEndDate = true;
        openEnded.MeetingEndDate = now.AddDays(-2);
        Assert.False(openEnded.CanJoinRoom(guest));
        Assert.False(ImmersiveRoomUtils.IsMeetingInProgress(openEnded));

        // A room with no owner is nobody's.
        Assert.False(ImmersiveRoomUtils.ValidateOwnership(new ImmersiveRoomProperties(), owner));
    }

    [Fact]
    public void EachSupportedPlatformIsItsOwnBit()
    {
        var room = new ImmersiveRoomProperties();
        Assert.False(room.HasAnySupportedPlatform());

        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android);
        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens);
        room.AddSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Android);

        Assert.Equal((1 << 2) | (1 << 5), room.SupportedPlatforms);
        Assert.True(room.HasAnySupportedPlatform());
        Assert.True(room.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.HoloLens));
        Assert.False(room.HasSupportedPlatform(ImmersiveRoomProperties.SupportedPlatformsTypes.Windows));
    }

    #endregion
}
