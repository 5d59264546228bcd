/*
 * Passes scene resets between the participants of an immersive room. When the local reset event
 * fires and this client is the host, it sends a fixed sync message. When such a message arrives,
 * its static event makes each subscribed synchronizer request a local reset. That reset uses a
 * fixed config that resets AR and undo/redo but not the camera. Handlers are attached in Awake and
 * detached in OnDestroy.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using UnityEngine;

public class ResetSceneSynchronizer : MonoBehaviour
{
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isHostInImmersiveRoom;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventListener resetSceneEvent;
    [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    [SerializeField] private ScriptableEventInvoker<ResetSceneConfig> requestResetSceneEvent;

    /// <summary>
    /// The identifier set on the outgoing message's SceneObjectIdentifier.
    /// </summary>
    private const string ResetSceneSyncMessageIdentifier = "ResetSceneSyncMessage";
    private ResetSceneSyncMessage resetSceneSyncMessage;
    private ResetSceneConfig resetSceneConfig;
    
    private void Awake()
    {
        resetSceneSyncMessage = new ResetSceneSyncMessage();
        resetSceneSyncMessage.SceneObjectIdentifier = ResetSceneSyncMessageIdentifier;
        ResetSceneSyncMessage.OnResetSceneReceived += OnResetSceneReceived;
        resetSceneEvent += OnResetSceneEvent;
        resetSceneConfig = new ResetSceneConfig
        {
            InvokeOnReset = false,
            ResetCamera = false,
            ResetAR = true,
            ResetUndoRedo = true
        };
    }

    private void OnDestroy()
    {
        ResetSceneSyncMessage.OnResetSceneReceived -= OnResetSceneReceived;
        resetSceneEvent -= OnResetSceneEvent;
    }

    private void OnResetSceneReceived()
    {
        requestResetSceneEvent.Invoke(resetSceneConfig);
    }

    private void OnResetSceneEvent()
    {
        // Only the host sends the reset message, so other clients do not rebroadcast their own
        // resets.
        if (!isHostInImmersiveRoom.Value)
        {
            return;
        }

        syncLocalDataEvent.Invoke(resetSceneSyncMessage);
    }

    private class ResetSceneSyncMessage : IPersistentSyncData
    {
        public string ImmersiveRoomId { get; set; }
        public string SceneObjectIdentifier { get; set; }
        public System.DateTime LastUpdate { get; set; }
        public bool IsLocked { get; set; }
        public bool IsExtracting { get; set; }
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Static, so OnDataReceived on any message instance reaches every subscribed synchronizer.
        /// </summary>
        public static event System.Action OnResetSceneReceived;

        public void OnDataReceived()
        {
            OnResetSceneReceived?.Invoke();
        }
    }
}
