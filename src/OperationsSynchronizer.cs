using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;

/// <summary>
/// Handles synchronization of operations between players in a networked immersive room.
/// </summary>
public class OperationsSynchronizer : MonoBehaviour
{
    /// <summary>
    /// Only the host broadcasts local presses; other participants receive changes but never send
    /// their own.
    /// </summary>
    [Header("Scriptable Variables")] [SerializeField]
    private ScriptableVariable<bool> isHostInImmersiveRoom;

    [Header("Scriptable Events")] [SerializeField]
    private ScriptableEventListener<int, int, bool> customButtonPressedLocallyEvent;

    [SerializeField] private ScriptableEventInvoker<int, bool> customButtonPressedRemoteEvent;
    [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;

    /// <summary>
    /// One reused message per (device, button) pair, so later presses overwrite the same synced
    /// record instead of adding new ones.
    /// </summary>
    private readonly Dictionary<(int deviceId, int customBtnId), OnCustomButtonClickedMessage>
        customButtonClickedMessages = new();

    // An instance of a message is unique by the pair of device ID and button ID

    private void Awake()
    {
        // Subscriptions are paired with the removals in OnDestroy; the static event would
        // otherwise keep this instance alive and fire into it after destruction.
        customButtonPressedLocallyEvent += OnCustomButtonPressedLocally;
        OnCustomButtonClickedMessage.OnCustomButtonClicked += OnCustomButtonPressedRemote;
    }

    private void OnDestroy()
    {
        customButtonPressedLocallyEvent -= OnCustomButtonPressedLocally;
        OnCustomButtonClickedMessage.OnCustomButtonClicked -= OnCustomButtonPressedRemote;
    }

    /// <summary>
    /// Called when a custom button is clicked locally. Sends a clicked message.
    /// </summary>
    /// <param name="deviceId">Device ID of the button clicked</param>
    /// <param name="customBtnId">Button ID clicked</param>
    /// <param name="state">The current state of the button (true is pressed, or toggle is on)</param>
    private void OnCustomButtonPressedLocally(int deviceId, int customBtnId, bool state)
    {
        if (!isHostInImmersiveRoom.Value)
        {
            return;
        }

        // Entries are created on first press and never removed, so the dictionary grows with the
        // number of distinct buttons pressed.
        if (!customButtonClickedMessages.TryGetValue((deviceId, customBtnId), out var message))
        {
            customButtonClickedMessages[(deviceId, customBtnId)] = message = new OnCustomButtonClickedMessage();
        }

        message.DeviceId = deviceId;
        message.CustomButtonId = customBtnId;
        message.IsOn = state;
        // Turning a toggle off marks the record deleted rather than removing it, so participants
        // see the off state through the same record.
        message.IsDeleted = !state;
        syncLocalDataEvent.Invoke(message);
    }

    /// <summary>
    /// Invokes a remote custom button pressed event to update the local UI for remote clicks.
    /// </summary>
    /// <param name="deviceId">Device ID of the button clicked</param>
    /// <param name="buttonId">Button ID clicked</param>
    /// <param name="isOn">The current state of the button (true is pressed, or toggle is on)</param>
    private void OnCustomButtonPressedRemote(int deviceId, int buttonId, bool isOn)
    {
        // The device ID is dropped here; listeners receive only the button index within the
        // current device.
        customButtonPressedRemoteEvent.Invoke(buttonId, isOn);
    }

    /// <summary>
    /// When user clicks a custom button, this network class keeps a single message instance based on deviceId and
    /// customButtonId and it is never removed as data may change. When the data is sent afterwards, the assets will
    /// appear/disappear accordingly.
    /// </summary>
    private class OnCustomButtonClickedMessage : IPersistentSyncData
    {
        public int DeviceId;
        public int CustomButtonId;
        public bool IsOn;

        /// <summary>
        /// Static so every message instance reports through one event regardless of which record
        /// arrived.
        /// </summary>
        public static event Action<int, int, bool> OnCustomButtonClicked;

        public void OnDataReceived() => OnCustomButtonClicked?.Invoke(DeviceId, CustomButtonId, IsOn);

        public string ImmersiveRoomId { get; set; }
        public string SceneObjectIdentifier { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }
    }
}
