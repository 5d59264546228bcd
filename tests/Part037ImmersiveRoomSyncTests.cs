using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037, root files G-R: the mobile microphone recorder (the microphone is the engine stand-in's,
/// the test writes what the device would hear), the immersive room's persistent scene sync of custom
/// buttons and scene resets (the test delivers the records as the room's sync layer would), and the
/// hierarchical list the parts and procedure lists draw from.
/// </summary>
public class Part037ImmersiveRoomSyncTests
{
    #region Host

    /// <summary>A scene object whose component gets its serialized fields before it wakes.</summary>
    private static T AddConfigured<T>(string name, Action<T> configure) where T : MonoBehaviour
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        configure(component);
        gameObject.SetActive(true);
        return component;
    }

    #endregion

    #region Microphone

    [Fact]
    public void MobileMicRecorder_HandsOnTheMicrophoneInFramesOfChunkTime_AsSixteenBitPcm()
    {
        Player.Reset();
        Player.MicrophoneDevices.Add("Built-in Microphone");
        Player.MicrophoneDevices.Add("Headset Microphone");
        var listener = new GameObject("Main Camera").AddComponent<AudioListener>();
        var recorder = new GameObject("Microphone").AddComponent<MobileMicRecorder>();
        var frames = new List<byte[]>();
        recorder.OnDataAvailable += frames.Add;

        recorder.StartRecording();
        Assert.Equal("Headset Microphone", recorder.DeviceName);
        Assert.True(Microphone.IsRecording("Headset Microphone"));
        Assert.NotNull(listener.GetComponent<AudioListnerExtender>());

        // The device hears a steady half-scale signal for the second the looping clip holds.
        recorder._workingClip.SetData(Enumerable.Repeat(0.5f, recorder._workingClip.samples).ToArray(), 0);
        Player.RunFrames(20);

        // A third of a second at 16 kHz: one 200 ms frame of 3200 samples, the rest waits.
        Assert.Single(frames);
        Assert.Equal(3200 * 2, frames[0].Length);
        Assert.Equal(16384, BitConverter.ToInt16(frames[0], 0));
        Assert.Equal(16384, BitConverter.ToInt16(frames[0], frames[0].Length - 2));

        recorder.StopRecording();
        Assert.False(Microphone.IsRecording("Headset Microphone"));
        Player.RunFrames(20);
        Assert.Single(frames);
    }

    #endregion

    #region Immersive room sync

    [Fact]
    public void OperationsSynchronizer_TheHostsCustomButtonIsOneRecordPerButton_AndAReceivedRecordPressesTheButton()
    {
        Player.Reset();
        var isHost = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var pressedLocally = ScriptableObject.CreateInstance<ScriptableEvent<int, int, bool>>();
        var pressedRemote = ScriptableObject.CreateInstance<ScriptableIntBoolEvent>();
        var syncLocalData = ScriptableObject.CreateInstance<ScriptableEvent<ISyncData>>();
        AddConfigured<OperationsSynchronizer>("Operations Synchronizer", synchronizer =>
        {
            SetField(synchronizer, "isHostInImmersiveRoom", isHost);
            SetField(synchronizer, "customButtonPressedLocallyEvent", new ScriptableEventListener<int, int, bool>(pressedLocally));
            SetField(synchronizer, "customButtonPressedRemoteEvent", new ScriptableEventInvoker<int, bool>(pressedRemote));
            SetField(synchronizer, "syncLocalDataEvent", new ScriptableEventInvoker<ISyncData>(syncLocalData));
        });
        var sent = new List<ISyncData>();
        var syncListener = new ScriptableEventListener<ISyncData>(syncLocalData);
        syncListener += sent.Add;
        var pressed = new List<string>();
        var remoteListener = new ScriptableEventListener<int, bool>(pressedRemote);
        remoteListener += (button, isOn) => pressed.Add($"{button} {isOn}");
        var press = new ScriptableEventInvoker<int, int, bool>(pressedLocally);

        // A guest's presses stay local.
        press.Invoke(3, 1, true);
        Assert.Empty(sent);

        isHost.Value = true;
        press.Invoke(3, 1, true);
        press.Invoke(3, 2, true);
        press.Invoke(3, 1, false);
        Assert.Equal(3, sent.Count);
        Assert.Same(sent[0], sent[2]);
        Assert.NotSame(sent[0], sent[1]);
        var record = Assert.IsAssignableFrom<IPersistentSyncData>(sent[2]);
        Assert.True(record.IsDeleted, "a toggle turned off marks its record deleted");

        // The room delivers the host's record to a participant.
        record.OnDataReceived();
        Assert.Equal(new[] { "1 False" }, pressed);
    }

    [Fact]
    public void ResetSceneSynchronizer_TheHostsResetIsSent_AndAReceivedResetKeepsTheCamera()
    {
        Player.Reset();
        var isHost = ScriptableObject.CreateInstance<ScriptableBoolVariable>();
        var resetScene = ScriptableObject.CreateInstance<ScriptableEvent>();
        var syncLocalData = ScriptableObject.CreateInstance<ScriptableEvent<ISyncData>>();
        var requestReset = ScriptableObject.CreateInstance<ScriptableEvent<ResetSceneConfig>>();
        AddConfigured<ResetSceneSynchronizer>("Reset Scene Synchronizer", synchronizer =>
        {
            SetField(synchronizer, "isHostInImmersiveRoom", isHost);
            SetField(synchronizer, "resetSceneEvent", new ScriptableEventListener(resetScene));
            SetField(synchronizer, "syncLocalDataEvent", new ScriptableEventInvoker<ISyncData>(syncLocalData));
            SetField(synchronizer, "requestResetSceneEvent", new ScriptableEventInvoker<ResetSceneConfig>(requestReset));
        });
        var sent = new List<ISyncData>();
        var syncListener = new ScriptableEventListener<ISyncData>(syncLocalData);
        syncListener += sent.Add;
        var requests = new List<ResetSceneConfig>();
        var requestListener = new ScriptableEventListener<ResetSceneConfig>(requestReset);
        requestListener += requests.Add;

        new ScriptableEventInvoker(resetScene).Invoke();
        Assert.Empty(sent);

        isHost.Value = true;
        new ScriptableEventInvoker(resetScene).Invoke();
        var record = Assert.IsAssignableFrom<IPersistentSyncData>(Assert.Single(sent));
        Assert.Equal("ResetSceneSyncMessage", record.SceneObjectIdentifier);

        record.OnDataReceived();
        var config = Assert.Single(requests);
        Assert.False(config.ResetCamera);
        Assert.False(config.InvokeOnReset);
        Assert.True(config.ResetAR);
        Assert.True(config.ResetUndoRedo);
    }

    #endregion

    #region Hierarchical list

    private static DigitalTwinProcedureItemData Item(string identifier, bool isFolder = false) =>
        new DigitalTwinProcedureItemData { Identifier = identifier, Name = identifier, IsFolder = isFolder };

    private static string Visible(OrderedHierarchicalList<DigitalTwinProcedureItemData> list) =>
        string.Join(" ", list.Select(item => new string('-', item.Indent) + item.Identifier));

    [Fact]
    public void OrderedHierarchicalList_KeepsEachItemUnderItsParent_CollapsesSubtrees_AndOpensThePathToAnItem()
    {
        var list = new OrderedHierarchicalList<DigitalTwinProcedureItemData>();
        list.Add(Item("engine", true), "");
        // A child may arrive before its parent: it waits at root level until the parent comes.
        list.Add(Item("fuel pump"), "fuel");
        list.Add(Item("pistons"), "engine");
        list.Add(Item("fuel", true), "engine");
        list.Add(Item("filter"), "fuel");
        list.Add(Item("brakes", true), "");

        Assert.Equal("engine -pistons -fuel --fuel pump --filter brakes", Visible(list));
        Assert.True(list.Find(item => item.Identifier == "fuel").CanCollapsed);
        Assert.False(list.Find(item => item.Identifier == "brakes").CanCollapsed);

        list.CollapseItem("fuel");
        list.CollapseItem("engine");
        Assert.Equal("engine brakes", Visible(list));
        Assert.Equal(6, list.TotalCount);

        // Opening the path to a deep item opens each ancestor from the root down.
        list.OpenItemPath("filter");
        Assert.Equal("engine -pistons -fuel --fuel pump --filter brakes", Visible(list));

        // A folder that loses its last item stops being collapsible; removing a folder takes its subtree.
        DigitalTwinProcedureItemData fuel = list.Find(item => item.Identifier == "fuel");
        Assert.True(list.Remove(list.Find(item => item.Identifier == "fuel pump")));
        Assert.True(fuel.CanCollapsed);
        Assert.True(list.Remove(list.Find(item => item.Identifier == "filter")));
        Assert.False(fuel.CanCollapsed);
        Assert.Equal("engine -pistons -fuel brakes", Visible(list));

        Assert.True(list.Remove(list.Find(item => item.Identifier == "engine")));
        Assert.Equal("brakes", Visible(list));
        Assert.Equal(1, list.TotalCount);
        Assert.False(list.Remove(fuel));
    }

    #endregion
}
