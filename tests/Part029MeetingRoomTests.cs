using System.Collections.Generic;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 029's immersive room manager in the room scene the start builds over its main menu: while
/// the room is open it keeps AR support off, hands the mute to the call and puts the room's
/// environment under the room's root (hidden in AR); leaving the room gives them back.
/// </summary>
public class Part029MeetingRoomTests
{
    [Fact]
    public void TheOpenRoom_TurnsArSupportOff_HandsTheMuteToTheCall_PlacesItsEnvironment_AndLeavingRestoresThem()
    {
        Player.Reset();
        FreshDataFolder();
        Program.RegisterScenes();
        SceneManager.LoadScene(SELVEVIK.Static.ApplicationConfig.MainMenuSceneName);
        Player.RunFrames(3);
        var supportAr = Program.Asset<ScriptableVariable<bool>>("supportAr");
        supportAr.Value = true;
        Program.Asset<ScriptableVariable<ImmersiveRoomProperties>>("currentImmersiveRoomProperties").Value = new ImmersiveRoomProperties { RoomId = "room-1" };
        var muted = new List<bool>();
        RemoteConnectionInterface.SetMuteStateDelegate onMute = muted.Add;
        RemoteConnectionInterface.SetMuteStateEvent += onMute;
        try
        {
            SceneManager.LoadScene(Program.ImmersiveRoomSceneName, LoadSceneMode.Additive);
            Player.RunFrames(3);
            var room = Object.FindObjectOfType<VirtualMeetingRoomManager>();
            Assert.True(room.IsConnected);
            Assert.False(supportAr.Value);
            Assert.True(Program.Asset<ScriptableVariable<bool>>("supportShowDigitalTwinEnvironment").Value);

            Program.Asset<ScriptableVariable<bool>>("isMicMuted").Value = true;
            Player.RunFrames(2);
            Assert.Equal(new[] { true }, muted);

            Transform environment = new GameObject("Plant Hall").transform;
            Program.Asset<ScriptableVariable<Transform>>("immersiveRoomEnvironmentTransform").Value = environment;
            Assert.Same(room.SceneRoot, environment.parent);
            Program.Asset<ScriptableVariable<bool>>("isArOpen").Value = true;
            Assert.False(environment.gameObject.activeSelf);

            SceneManager.UnloadSceneAsync(Program.ImmersiveRoomSceneName);
            Player.RunFrames(3);
            Assert.True(supportAr.Value);
            Assert.False(Program.Asset<ScriptableVariable<bool>>("isImmersiveRoomOpen").Value);
        }
        finally
        {
            RemoteConnectionInterface.SetMuteStateEvent -= onMute;
        }
    }
}
