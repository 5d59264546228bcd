using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037's remote-call bridge as the main menu holds it: the app's requests (join, leave, mute,
/// audio) reach the media layer that listens on the next frame, through the dispatcher.
/// </summary>
public class Part037RemoteBridgeTests
{
    [Fact]
    public void TheAppsCallRequestsReachTheMediaLayerOnTheNextFrame_AnEmptyAudioMessageIsDropped()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        using var backend = StartBackend();
        SELVEVIK.Static.ApplicationConfig.ServerEndPoint = backend.Address;
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var bridge = RemoteConnectionInterface.Instance;
        Assert.NotNull(bridge);
        // A second bridge gives way to the first.
        var second = new GameObject("Another Bridge").AddComponent<RemoteConnectionInterface>();
        Player.RunFrames(2);
        Assert.True(second == null);
        Assert.Same(bridge, RemoteConnectionInterface.Instance);

        var heard = new List<string>();
        RemoteConnectionInterface.JoinRoomDelegate join = room => heard.Add("join " + room);
        RemoteConnectionInterface.LeaveRoomDelegate leave = () => heard.Add("leave");
        RemoteConnectionInterface.SetMuteStateDelegate mute = state => heard.Add("mute " + state);
        RemoteConnectionInterface.OnMuteStateChangedDelegate muted = state => heard.Add("muted " + state);
        RemoteConnectionInterface.SendRoomMsgDelegate audio = (message, reliable) => heard.Add($"audio {message.Length} {reliable}");
        RemoteConnectionInterface.JoinRoomEvent += join;
        RemoteConnectionInterface.LeaveRoomEvent += leave;
        RemoteConnectionInterface.SetMuteStateEvent += mute;
        RemoteConnectionInterface.OnMuteStateChangedEvent += muted;
        RemoteConnectionInterface.SendAudioMessage += audio;
        try
        {
            bridge.JoinRoom("acme@room-7");
            bridge.SetMuteState(true);
            bridge.SendByteMsg(new byte[0]);
            bridge.SendByteMsg(new byte[320], false);
            bridge.OnMuteStateChanged(true);
            bridge.LeaveRoom();
            Assert.Empty(heard);
            Player.Step();

            Assert.Equal(new[] { "join acme@room-7", "mute True", "audio 320 False", "muted True", "leave" }, heard);
        }
        finally
        {
            RemoteConnectionInterface.JoinRoomEvent -= join;
            RemoteConnectionInterface.LeaveRoomEvent -= leave;
            RemoteConnectionInterface.SetMuteStateEvent -= mute;
            RemoteConnectionInterface.OnMuteStateChangedEvent -= muted;
            RemoteConnectionInterface.SendAudioMessage -= audio;
        }
    }
}
