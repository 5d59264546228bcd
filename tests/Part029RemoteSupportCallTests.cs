using System.Linq;
using SELVEVIK;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Remote-support calls from the remote-support page, against the backend and the socket server
/// on this machine (the socket server is the media server too): the other party of a call is a
/// socket of the test's own.
/// </summary>
public class Part029RemoteSupportCallTests
{
    [Fact]
    public void CreateMeetingStoresTheRoomJoinsItsMediaRoomAndStartsTheCall()
    {
        using (var host = new Part029Host())
        {
            var ana = host.SignIn("ana@acme.test");
            var scene = new Part029CallScene(host);
            Assert.True(scene.Connect());

            scene.CreateMeetingButton.Click();

            Assert.True(Player.RunUntil(() => scene.Connection != null && scene.Connection.IsInMeeting && RemoteSupportManager.Instance != null && RemoteSupportManager.Instance.IsConnected, 3000));
            string roomId = scene.Connection.ActiveCallRoom.RoomIdentifier;
            Assert.Equal(9, roomId.Length);
            Assert.True(Player.RunUntil(() => host.Sockets.MembersOf(roomId).Count == 1, 3000));
            var stored = host.Backend.Store.Find("rooms", room => (string)room["RoomIdentifier"] == roomId);
            Assert.Equal(ana.id, (string)stored["CreatedBy"]["_id"]);

            // The call started: its session is logged and the meeting pings the room as a participant.
            Assert.Equal(roomId, (string)host.Backend.Store.Find("supportSessions", session => true)["RoomIdentifier"]);
            Assert.True(Player.RunUntil(() => stored["Participants"].HasValues, 3000));
            Assert.Equal(ana.Email, (string)stored["Participants"].First.First["Email"]);
            host.AssertNoErrors();
        }
    }
}
