/*
 * Spreads the selected objects and their child transforms away from a shared center, scaled per
 * axis by a multiplier, and can put them back. Sync message events drive it: a start records the
 * selection and center, and a max-level message changes how deep hierarchies are split. A view
 * message sets the multiplier, and an end message drops all state. Each rebuild first returns
 * parts to rest, records them into per-depth levels, then reapplies the current multiplier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Tools;

[ExecuteInEditMode]
public class ExpandParts : MonoBehaviour
{
    [SerializeField] 
    private ScriptableEventListener<List<InteractableObjectHolder>> onExplodePartsStart;
    [SerializeField] 
    private ScriptableEventListener onExplodePartsClose;
    [SerializeField] 
    private ScriptableVariable<Vector3> explodeMultiplier;
    [SerializeField] 
    private ScriptableVariable<int> maxExplodeLevel;
    [SerializeField] 
    private ScriptableVariable<bool> isPartsMoved;
    [SerializeField] 
    private ScriptableEventListener onResetEditedParts;
    [SerializeField] 
    private ScriptableEventListener onResetScene;
    [SerializeField] 
    private Vector3 center;

    private float prevPercent;

    private readonly float epsilon = Mathf.Epsilon;

    private List<InteractableObjectHolder> clickedItems = new List<InteractableObjectHolder>();
    private List<Level> levels = new List<Level>();

    /// <summary>
    /// The value isPartsMoved had when the levels were built, so MoveParts keeps reporting movement
    /// that was already present then.
    /// </summary>
    private bool isPartsMovedOriginalValue;

    private string lastSelectionGuid;
    
    private void Awake()
    {
        onResetEditedParts += OnResetEditedParts;
        onResetScene += ClearLevels;
        ExplodeViewSyncMessage.OnExplodeChangedReceived += OnExplodeChangeSyncMessageReceived;
        ExplodeStartSyncMessage.OnExplodeStartReceived += OnExplodeStartSyncMessageReceived;
        ExplodeEndSyncMessage.OnExplodeEndReceived += OnExplodeEndSyncMessageReceived;
        ExplodeMaxLevelSyncMessage.OnExplodeMaxLevelChangedReceived += OnExplodeMaxLevelSyncMessageReceived;
        ExplodeViewSynchronizer.ExplodeViewSyncMessage.OnExplodePartsStartReceived += OnExplodePartsStartReceivedBackwardsCompatability;
    }

    private void OnDestroy()
    {
        ClearLevels();
        onResetEditedParts -= OnResetEditedParts;
        onResetScene -= ClearLevels;
        ExplodeViewSyncMessage.OnExplodeChangedReceived -= OnExplodeChangeSyncMessageReceived;
        ExplodeStartSyncMessage.OnExplodeStartReceived -= OnExplodeStartSyncMessageReceived;
        ExplodeEndSyncMessage.OnExplodeEndReceived -= OnExplodeEndSyncMessageReceived;
        ExplodeMaxLevelSyncMessage.OnExplodeMaxLevelChangedReceived -= OnExplodeMaxLevelSyncMessageReceived;
        ExplodeViewSynchronizer.ExplodeViewSyncMessage.OnExplodePartsStartReceived -= OnExplodePartsStartReceivedBackwardsCompatability;
    }

    private void OnExplodeMaxLevelSyncMessageReceived(ExplodeMaxLevelSyncMessage message)
    {
        maxExplodeLevel.SetWithoutNotify(message.MaxExplodeLevel);
        InitLevelsInternal();
    }

    private void OnExplodeEndSyncMessageReceived(ExplodeEndSyncMessage obj)
    {
        ClearLevels();
    }

    private void OnExplodeStartSyncMessageReceived(ExplodeStartSyncMessage message)
    {
        InitLevels(message.SelectedItems);
    }


    private void OnExplodeChangeSyncMessageReceived(ExplodeViewSyncMessage message)
    {
        // Setting without notification keeps the settings controller, which sends a sync message
        // whenever this variable changes, from echoing the received value back out.
        explodeMultiplier.SetWithoutNotify(message.ExplodeMultiplier);
        MoveParts(message.ExplodeMultiplier);
    }
    
    
    void InitLevels(List<InteractableObjectHolder> holders)
    {
        clickedItems = new List<InteractableObjectHolder>(holders);

        // The center is the middle of the combined size of all selected objects; resetting the
        // multiplier makes a new selection start collapsed.
        center = clickedItems.Select(h => h.GameObjectRef).ToList().GetObjectsFullSize().center;

        explodeMultiplier.SetWithoutNotify(Vector3.zero);
        InitLevelsInternal();
    }

    void OnExplodePartsStartReceivedBackwardsCompatability(ExplodeViewSynchronizer.ExplodeViewSyncMessage data)
    {
        // Only a new identifier rebuilds the selection; repeated messages for the same one just
        // update the level and multiplier.
        if (lastSelectionGuid != data.SceneObjectIdentifier)
        {
            InitLevels(data.SelectedItems);
            lastSelectionGuid = data.SceneObjectIdentifier;
        }
        
        maxExplodeLevel.Value = data.MaxExplodeLevel;
        InitLevelsInternal();
        MoveParts(data.ExplodeMultiplier);
        // A closed message drops the levels after placing the parts, and clearing the identifier
        // makes the next open rebuild from scratch.
        if (!data.IsOpen)
        {
            ClearLevels();
            lastSelectionGuid = null;
        }
    }
    void InitLevelsInternal()
    {
        InitLevelsInternal(0);
    }

    void InitLevelsInternal(int level)
    {
        isPartsMovedOriginalValue = isPartsMoved.Value;
        // The flag is saved first because this call overwrites isPartsMoved; returning to rest
        // makes each new Part record rest positions rather than exploded ones.
        MoveParts(Vector3.zero);

        levels.Clear();
        
        clickedItems.ForEach(holder =>
        {
            SetLevels(holder.GameObjectRef.transform);
        });

        MoveParts(explodeMultiplier.Value);
    }

    void SetLevels(Transform transform, int level = 0)
    {
        // Depth-first order reaches each depth for the first time when Count equals it, so exactly
        // one Level is added per depth.
        if (levels.Count == level)
        {
            levels.Add(new Level());
        }
        
        levels[level].Add(transform);
        // With a maximum of 1, a root and its children get parts, and deeper descendants only
        // follow their parent.
        if (maxExplodeLevel != null && level >= maxExplodeLevel.Value)
        {
            return;
        }
        
        foreach (Transform child in transform)
        {
            SetLevels(child, level + 1);
        }
    }

    void OnResetEditedParts()
    {
        // Runs a frame later and skips the return to rest, so the parts' current, edited positions
        // become the new rest positions.
        Functions.instance.CallInXFrames(() =>
        {
            isPartsMovedOriginalValue = isPartsMoved.Value;

            levels.Clear();
            clickedItems.ForEach(holder =>
            {
                SetLevels(holder.GameObjectRef.transform);
            });

            MoveParts(explodeMultiplier.Value);
        }, 1);
    }
    
    class Part
    {
        Transform Transform;
        Vector3 OriginalPosition;
        private Vector3 offset;
        
        public Part(Transform transform)
        {
            Transform = transform;
            // Parts are placed by the center of their full size; if that center's x is NaN, the
            // pivot position is used instead, making the offset zero.
            OriginalPosition = transform.GetObjectFullSize().center;
            if (float.IsNaN(OriginalPosition.x))
            {
                OriginalPosition = transform.position;
            }
            offset = transform.position - OriginalPosition;
        }

        public void Move(Vector3 center, Vector3 multiplier)
        {
            // Example: an original position of (2,0,0), a center of (0,0,0) and a multiplier of
            // (0.5,0,0) give a diff of (1,0,0), one unit out on x; a zero multiplier restores
            // rest.
            var diff = new Vector3(multiplier.x * (OriginalPosition.x - center.x), multiplier.y * (OriginalPosition.y - center.y), multiplier.z * (OriginalPosition.z - center.z));
            Transform.position = offset + OriginalPosition + diff;
        }
    }

    class Level
    {
        List<Part> parts = new List<Part>();
        
        public void Add(Transform transform)
        {
            parts.Add(new Part(transform));
        }

        public void Move(Vector3 center, Vector3 multiplier)
        {
            parts.ForEach(part => part.Move(center, multiplier));
        }
    }

    void ClearLevels()
    {
        levels.Clear();
        clickedItems.Clear();
    }

    void MoveParts(Vector3 multiplier)
    {
        // Stays true if parts were already moved when the levels were built; otherwise it is true
        // only while the multiplier is non-zero.
        isPartsMoved.Value = isPartsMovedOriginalValue || multiplier != Vector3.zero;
        // Levels run from depth 0 down, so parents are placed before their children; placing a
        // parent later would drag children that were already placed off their targets.
        foreach (var level in levels)
        {
            level.Move(center, multiplier);
        }
    }
}
