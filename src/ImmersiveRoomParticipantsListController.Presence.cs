using System;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;

public partial class ImmersiveRoomParticipantsListController
{
    /// <summary>
    /// A user that leaves (or whose admission is decided) is dropped from the list; an unknown
    /// user changes nothing.
    /// </summary>
    private void OnUserLeaveImmersiveRoom(AppUserShort user)
    {
        var key = GetUserKey(user);
        participantsDictionary.LookUp(key).Do(participant => RemoveUser(key, participant));
    }

    /// <summary>
    /// A heartbeat keeps a known user listed for another 30 seconds; one from a user not listed
    /// yet adds them, as a join does.
    /// </summary>
    private void OnImmersiveRoomHeartBeat(AppUserShort user)
    {
        participantsDictionary.LookUp(GetUserKey(user)).Match(
            participant => participant.LastPingDate = DateTime.Now,
            () => OnUserJoinImmersiveRoomEventHandler(user));
    }
}
