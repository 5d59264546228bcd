using System;
using System.Collections.Generic;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static TestHost;

/// <summary>
/// Part 037: the immersive room's persistent scene sync of custom buttons and scene resets (the
/// test delivers the records as the room's sync layer would).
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
}
