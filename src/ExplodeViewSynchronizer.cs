/*
 * Keeps an exploded-parts view in step across clients through a shared sync message. Local starts,
 * closes, level changes and multiplier changes become messages sent via syncLocalDataEvent, but
 * only when this instance holds a message that it created itself, which its editingSessionId
 * shows, and only while it is the host. Incoming messages arrive through a static event. They are
 * applied to the local scriptable variables and events unless they are this instance's own echo.
 * The held Option is the shared state that decides whether anything is sent.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Runtime.JsonUtils;
using UnityEngine;


public class ExplodeViewSynchronizer : MonoBehaviour
{
    /// <summary>
    /// This is the payload sent through syncLocalDataEvent. When one arrives, OnDataReceived raises
    /// a static event that each subscribed synchronizer handles.
    /// </summary>
    public class ExplodeViewSyncMessage : IPersistentSyncData
    {
        public static event Action<ExplodeViewSyncMessage> OnExplodePartsStartReceived;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 ExplodeMultiplier { get; set; }
        public int MaxExplodeLevel { get; set; }

        [JsonConverter(typeof(InteractableObjectHolderListConverter))]
        public List<InteractableObjectHolder> SelectedItems;
        public bool IsOpen;
        public string EditingSessionId;

        public void OnDataReceived()
        {
            OnExplodePartsStartReceived?.Invoke(this);
        }

        public string ImmersiveRoomId { get; set; }
        public string SceneObjectIdentifier { get; set; }
        public DateTime LastUpdate { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }
    }

    [Header("Scriptable Variables")]
    [SerializeField]
    private ScriptableVariable<bool> isHostInImmersiveRoom;
    [SerializeField]
    private ScriptableVariable<Vector3> explodeMultiplier;
    [SerializeField]
    private ScriptableVariable<int> maxExplodeLevel;
    [SerializeField]
    private ScriptableVariable<bool> isExplodePanelOpen;

    [Header("Scriptable Events")]
    [SerializeField]
    private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;

    [SerializeField]
    private ScriptableEventListener<List<InteractableObjectHolder>> onExplodePartsStart;
    [SerializeField]
    private ScriptableEventListener onExplodePartsClose;

    private ScriptableEventInvoker<List<InteractableObjectHolder>> onExplodePartsStartInvoker;
    private ScriptableEventInvoker onExplodePartsCloseInvoker;

    private Option<ExplodeViewSyncMessage> explodeViewSyncMessage;

    private string lastSelectionGuid;
    private string editingSessionId;

    private void Awake()
    {
        // A fresh id for each instance marks the messages this client created, which lets
        // CanSyncData tell them apart from messages sent by others.
        editingSessionId = Guid.NewGuid().ToString();

        onExplodePartsStartInvoker =
            new ScriptableEventInvoker<List<InteractableObjectHolder>>(onExplodePartsStart);
        onExplodePartsCloseInvoker =
            new ScriptableEventInvoker(onExplodePartsClose, false);

        // OnDestroy removes the same subscriptions. Otherwise the static event would keep calling
        // into a destroyed instance.
        ExplodeViewSyncMessage.OnExplodePartsStartReceived += OnExplodePartsStartReceived;
        explodeMultiplier.OnValueChanged += OnExplodeMultiplierChanged;
        maxExplodeLevel.OnValueChanged += OnMaxExplodeLevelChanged;

        onExplodePartsStart += OnExplodePartsStart;
        onExplodePartsClose += OnExplodePartsClose;
    }

    private void OnDestroy()
    {
        ExplodeViewSyncMessage.OnExplodePartsStartReceived -= OnExplodePartsStartReceived;
        explodeMultiplier.OnValueChanged -= OnExplodeMultiplierChanged;
        maxExplodeLevel.OnValueChanged -= OnMaxExplodeLevelChanged;

        onExplodePartsStart -= OnExplodePartsStart;
        onExplodePartsClose -= OnExplodePartsClose;
    }

    /// <summary>
    /// This is false when no message is held. Otherwise it is true only for a host holding a
    /// message stamped with this instance's session id.
    /// </summary>
    private bool CanSyncData =>
        explodeViewSyncMessage.Select(message =>
            isHostInImmersiveRoom.Value
            && message.EditingSessionId == editingSessionId
        ).Reduce(() => false);

    private void IfCanSendMessage(Action<ExplodeViewSyncMessage> action) => explodeViewSyncMessage
        .Where(_ => CanSyncData)
        .Do(action);

    /// <summary>
    /// An existing message is kept, including one just received. A new message stamped with this
    /// session is created only when none is held.
    /// </summary>
    private void ValidateExplodeViewMessage()
    {
        explodeViewSyncMessage = explodeViewSyncMessage.Reduce(
            () => new ExplodeViewSyncMessage
            {
                EditingSessionId = editingSessionId,
            });
    }

    private void OnExplodePartsStart(List<InteractableObjectHolder> data)
    {
        ValidateExplodeViewMessage();
        // The closure runs only if CanSyncData holds. For example, a host starting with no message
        // creates one here and sends it.
        IfCanSendMessage(SendExplodePartsStart(data));
    }

    /// <summary>
    /// Level and multiplier changes go out only while this instance owns the held message. When no
    /// message is held, nothing is sent.
    /// </summary>
    private void OnMaxExplodeLevelChanged(int level) => IfCanSendMessage(SendExplodeLevelChangedMessage(level));
    private void OnExplodeMultiplierChanged(Vector3 multiplier)
        => IfCanSendMessage(SendExplodeMultiplierChanged(multiplier));

    private void OnExplodePartsClose()
        => IfCanSendMessage(SendExplodePartsClose);

    private Action<ExplodeViewSyncMessage> SendExplodeLevelChangedMessage(int level) =>
        message =>
        {
            message.MaxExplodeLevel = level;
            syncLocalDataEvent.Invoke(message);
        };
    
    private Action<ExplodeViewSyncMessage> SendExplodeMultiplierChanged(Vector3 multiplier) =>
        message =>
        {
            message.ExplodeMultiplier = multiplier;
            syncLocalDataEvent.Invoke(message);
        };

    private Action<ExplodeViewSyncMessage> SendExplodePartsStart(List<InteractableObjectHolder> data) =>
        message =>
        {
            // Copying the list keeps later changes to the caller's list out of the message. The
            // new identifier lets receivers detect a new selection, and int.MaxValue is sent as
            // the starting level.
            message.SelectedItems = new List<InteractableObjectHolder>(data);
            message.SceneObjectIdentifier = Guid.NewGuid().ToString();
            message.IsOpen = true;
            message.MaxExplodeLevel = int.MaxValue;
            syncLocalDataEvent.Invoke(message);
        };

    private void SendExplodePartsClose(ExplodeViewSyncMessage message)
    {
        message.IsOpen = false;
        // The message is cleared before the invoke so the next start creates a new one. The
        // message object itself is still sent, with IsOpen false.
        explodeViewSyncMessage = Option.None;
        syncLocalDataEvent.Invoke(message);
    }

    private void OnExplodePartsStartReceived(ExplodeViewSyncMessage data)
    {
        // Assigning first means the variable changes below reach this class's change handlers with
        // a foreign session id. CanSyncData is then false, so they send nothing back.
        explodeViewSyncMessage = data;

        // This is this host's own message coming back. Nothing is applied, and the held message is
        // dropped only when it reports closed.
        if (CanSyncData)
        {
            if (!data.IsOpen)
                explodeViewSyncMessage = Option.None;
            return;
        }

        // The view starts only for a new identifier, so repeated level or multiplier updates for
        // the same selection do not restart it.
        if (lastSelectionGuid != data.SceneObjectIdentifier)
        {
            StartExplode(data);
            lastSelectionGuid = data.SceneObjectIdentifier;
        }

        maxExplodeLevel.Value = data.MaxExplodeLevel;
        explodeMultiplier.Value = data.ExplodeMultiplier;

        if (!data.IsOpen)
        {
            onExplodePartsCloseInvoker.Invoke();
            // Clearing the stored identifier lets a later message with the same identifier start
            // the view again.
            lastSelectionGuid = null;
        }

        // Receivers keep no message, so their own later changes are not broadcast.
        explodeViewSyncMessage = Option.None;
    }

    private void StartExplode(ExplodeViewSyncMessage data)
    {
        onExplodePartsStartInvoker.Invoke(data.SelectedItems);
        isExplodePanelOpen.Value = false;
    }
}
