/*
 * Turns local explode actions into sync messages. A start builds four messages, each with a new
 * identifier and the session id made in Awake. Later multiplier, max-level and close changes
 * update and send the matching message. Each message goes to the sync event and is also applied
 * locally through OnDataReceived, so local and remote changes take the same path. Until a start
 * has happened, the other handlers return without doing anything.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using UnityEngine;

public class ExplodeSettingsController : MonoBehaviour
{
    [SerializeField]
    private ScriptableVariable<Vector3> explodeMultiplier;
    
    [SerializeField]
    private ScriptableVariable<int> maxExplodeLevel;
    
    [SerializeField]
    private ScriptableEventListener<List<InteractableObjectHolder>> explodeStartEvent;

    [SerializeField]
    private ScriptableEventListener onExplodePartsClose;
    
    [SerializeField]
    private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    
    
    
    private ExplodeViewSyncMessage explodeViewSyncMessage;
    private ExplodeStartSyncMessage explodeStartSyncMessage;
    private ExplodeEndSyncMessage explodeEndSyncMessage;
    private ExplodeMaxLevelSyncMessage explodeMaxLevelSyncMessage;
    
    /// <summary>
    /// Created once per component and stamped on every message this component builds.
    /// </summary>
    private string editingSessionId;

    private void Awake()
    {
        explodeMultiplier.OnValueChanged += OnExplodeMultiplierChanged;
        maxExplodeLevel.OnValueChanged += OnMaxExplodeLevelChanged;
        explodeStartEvent += OnExplodeStart;
        onExplodePartsClose += OnExplodeClose;
        editingSessionId = Guid.NewGuid().ToString();
    }

    private void OnDestroy()
    {
        explodeMultiplier.OnValueChanged -= OnExplodeMultiplierChanged;
        maxExplodeLevel.OnValueChanged -= OnMaxExplodeLevelChanged;
        explodeStartEvent -= OnExplodeStart;
        onExplodePartsClose -= OnExplodeClose;
    }

    private void OnExplodeClose()
    {
        // The end message is applied locally before it is sent, the reverse of the other handlers.
        if(explodeEndSyncMessage == null)
            return;
        
        explodeEndSyncMessage.LastUpdate = DateTime.UtcNow;
        explodeEndSyncMessage.OnDataReceived();
        syncLocalDataEvent.Invoke(explodeEndSyncMessage);
    }

    private void OnMaxExplodeLevelChanged(int newMaxExplodeLevel)
    {
        if(explodeMaxLevelSyncMessage == null)
            return;

        explodeMaxLevelSyncMessage.MaxExplodeLevel = newMaxExplodeLevel;
        explodeMaxLevelSyncMessage.LastUpdate = DateTime.UtcNow;
        syncLocalDataEvent.Invoke(explodeMaxLevelSyncMessage);
        explodeMaxLevelSyncMessage.OnDataReceived();
    }

    private void OnExplodeMultiplierChanged(Vector3 multiplier)
    {
        if(explodeViewSyncMessage == null)
            return;

        explodeViewSyncMessage.ExplodeMultiplier = multiplier;
        explodeViewSyncMessage.LastUpdate = DateTime.UtcNow;
        syncLocalDataEvent.Invoke(explodeViewSyncMessage);
        // Applying locally ends with the receiver setting the multiplier without notification, so
        // this handler is not re-entered.
        explodeViewSyncMessage.OnDataReceived();
    }

    private void OnExplodeStart(List<InteractableObjectHolder> intractableObjectHolders)
    {
        if (intractableObjectHolders == null || intractableObjectHolders.Count == 0)
            return;

        // Copied so the message keeps this selection even if the caller's list changes later.
        List<InteractableObjectHolder> list = new List<InteractableObjectHolder>(intractableObjectHolders);
        
        
        explodeStartSyncMessage = new ExplodeStartSyncMessage()
        {
            SceneObjectIdentifier = Guid.NewGuid().ToString(),
            SelectedItems = list,
            EditingSessionId = editingSessionId,
            LastUpdate = DateTime.UtcNow
        };
        
        // The view and max-level messages start from the current variable values, so settings
        // chosen before the start carry over.
        explodeViewSyncMessage = new ExplodeViewSyncMessage()
        {
            SceneObjectIdentifier = Guid.NewGuid().ToString(),
            ExplodeMultiplier = explodeMultiplier.Value,
            EditingSessionId = editingSessionId,
            LastUpdate = DateTime.UtcNow
        };
        
        explodeMaxLevelSyncMessage = new ExplodeMaxLevelSyncMessage()
        {
            SceneObjectIdentifier = Guid.NewGuid().ToString(),
            MaxExplodeLevel = maxExplodeLevel.Value,
            EditingSessionId = editingSessionId,
            LastUpdate = DateTime.UtcNow
        };
        
        explodeEndSyncMessage = new ExplodeEndSyncMessage()
        {
            SceneObjectIdentifier = Guid.NewGuid().ToString(),
            EditingSessionId = editingSessionId,
            LastUpdate = DateTime.UtcNow
        };

        
        // Only the start message is sent now; the others are sent when their value changes or the
        // view closes.
        syncLocalDataEvent.Invoke(explodeStartSyncMessage);
        explodeStartSyncMessage.OnDataReceived();
    }
}
