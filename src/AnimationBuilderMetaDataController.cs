/*
 * Tracks editor state for an animation builder in a shared metadata object: which interactable
 * parts are hidden or isolated, and which parts form animation groups. Start subscribes the three
 * handlers and OnDestroy removes them. The two sample handlers overwrite the metadata from lists
 * they receive. The reset handler waits for interaction data, creates metadata if it is missing,
 * and replays any saved hidden-part state. If no groups are stored, it first derives them from the
 * interaction's movement data and then announces the groups.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Tools;
using UnityEngine;

public class AnimationBuilderMetaDataController : MonoBehaviour
{
    [SerializeField] private ScriptableVariable<CustomInteractionData> currentCustomInteractionData;
    [SerializeField] private ScriptableVariable<AnimationBuilderMetadata> animationBuilderEditorMetadata;
    [SerializeField] private ScriptableEventListener setEditorStartStateEvent;
    [SerializeField] private ScriptableEventListener<List<InteractableObjectHolder>> sampleHiddenPartsEvent;
    [SerializeField] private ScriptableEventListener<List<AnimationGroupData>> sampleGroupsEvent;
    [SerializeField] private ScriptableEventInvoker<AnimationBuilderMetadata> loadAnimationBuilderStateEvent;
    [SerializeField] private ScriptableEventInvoker<List<AnimationGroupData>> initGroupsEvent;

    /// <summary>
    /// A part counts as hidden when its GameObject sits on this layer.
    /// </summary>
    private const int HiddenPartsLayer = 29;

    private void Start()
    {
        sampleGroupsEvent += SampleGroups;
        sampleHiddenPartsEvent += SampleHiddenParts;
        setEditorStartStateEvent += ResetAnimationBuilderEditorState;
    }

    private void OnDestroy()
    {
        sampleGroupsEvent -= SampleGroups;
        sampleHiddenPartsEvent -= SampleHiddenParts;
        setEditorStartStateEvent -= ResetAnimationBuilderEditorState;
    }

    private void SampleHiddenParts(List<InteractableObjectHolder> rootHolders)
    {
        // Without metadata nothing is cleared, and CollectHiddenParts also returns at once, so
        // nothing is recorded.
        if (HasMetadata)
        {
            animationBuilderEditorMetadata.Value.HiddenParts?.Clear();
            animationBuilderEditorMetadata.Value.IsolatedParts?.Clear();
        }

        foreach (var rootHolder in rootHolders)
        {
            CollectHiddenParts(rootHolder, false);
        }
    }

    private void SampleGroups(List<AnimationGroupData> groups)
    {
        if (!HasMetadata) return;

        
        animationBuilderEditorMetadata.Value.AnimationGroups = new List<AnimationGroupData>();
        foreach (var animationGroupData in groups)
        {
            animationBuilderEditorMetadata.Value.AnimationGroups.Add(animationGroupData);
        }
    }
    
    /// <summary>
    /// Records only changes in visibility along the hierarchy. If a hidden root has a hidden child
    /// and a visible grandchild, the root goes into HiddenParts. The child adds nothing because it
    /// inherits hidden. The grandchild goes into IsolatedParts, and its own subtree is then treated
    /// as visible again.
    /// </summary>
    private void CollectHiddenParts(InteractableObjectHolder part, bool wasParentHidden = false)
    {
        if (!HasMetadata || part == null || part.GameObjectRef == null) return;

        var myHiddenStatus = wasParentHidden;
        if (part.GameObjectRef.layer == HiddenPartsLayer && !wasParentHidden)
        {
            AddHiddenPartToMetaData(part);
            myHiddenStatus = true;
        }
        else if (part.GameObjectRef.layer != HiddenPartsLayer && wasParentHidden)
        {
            AddIsolatedPartToMetaData(part);
            myHiddenStatus = false;
        }
        
        foreach (var partChild in part.InteractableObjectChildren)
        {
            CollectHiddenParts(partChild, myHiddenStatus);
        }
    }

    private void AddHiddenPartToMetaData(InteractableObjectHolder hiddenParts)
    {
        // The Contains check keeps each GUID at most once, even when a part is reached through
        // more than one root.
        if (HasMetadata && !animationBuilderEditorMetadata.Value.HiddenParts.Contains(hiddenParts.interactable.ObjectData.GameobjectGUID))
            animationBuilderEditorMetadata.Value.HiddenParts.Add(hiddenParts.interactable.ObjectData.GameobjectGUID);
    }

    private void AddIsolatedPartToMetaData(InteractableObjectHolder hiddenParts)
    {
        if (HasMetadata && !animationBuilderEditorMetadata.Value.IsolatedParts.Contains(hiddenParts.interactable.ObjectData.GameobjectGUID))
            animationBuilderEditorMetadata.Value.IsolatedParts.Add(hiddenParts.interactable.ObjectData.GameobjectGUID);
    }

    private bool HasMetadata => animationBuilderEditorMetadata.Value != null;

    private void ResetAnimationBuilderEditorState()
    {
        // Defers the reset until currentCustomInteractionData has a value, because ComputeGroups
        // reads that data.
        Functions.instance.ExecuteByCondition(
            () => currentCustomInteractionData.Value != null,
            ResetEditorState,
            60f);
    }

    private void ResetEditorState()
    {
        // Creating metadata here lets the later steps read its members without a null check on the
        // value itself.
        if (!HasMetadata)
        {
            animationBuilderEditorMetadata.Value = new AnimationBuilderMetadata();
        }

        // Saved state is replayed only when at least one hidden part was recorded.
        if (animationBuilderEditorMetadata.Value.HiddenParts != null &&
            animationBuilderEditorMetadata.Value.HiddenParts.Count > 0)
        {
            loadAnimationBuilderStateEvent.Invoke(animationBuilderEditorMetadata.Value);
        }

        // Stored groups take priority, so they are computed only when none exist. The init event
        // fires either way, with whatever list is now stored.
        if (animationBuilderEditorMetadata.Value.AnimationGroups == null ||
            animationBuilderEditorMetadata.Value.AnimationGroups.Count == 0)
        {
            ComputeGroups();
        }
        
        initGroupsEvent.Invoke(animationBuilderEditorMetadata.Value.AnimationGroups);
    }

    private void ComputeGroups()
    {
        if (currentCustomInteractionData.Value == null) return;

        List<AnimationGroupData> animationGroups = new List<AnimationGroupData>();
        // With TypeNameHandling.All, concrete types named in the JSON are resolved through
        // KnownTypesBinder.
        var currentInteraction = JsonConvert.DeserializeObject<InteractionCompoundData>(
            currentCustomInteractionData.Value.InteractionData,
            new JsonSerializerSettings() {TypeNameHandling = TypeNameHandling.All, SerializationBinder = SELVEVIK.Data.KnownTypesBinder.Instance});
        if (currentInteraction == null) return;

        var allMovement = currentInteraction.GetAllMoveData();
        Dictionary<SerializedGameobject, List<InteractionMoveSegment>> objectsToMoveInfo =
            new Dictionary<SerializedGameobject, List<InteractionMoveSegment>>();
        Dictionary<SerializedGameobject, SerializedTransform> allOffsets =
            new Dictionary<SerializedGameobject, SerializedTransform>();
        Dictionary<SerializedGameobject, GameObject> allPivots =
            new Dictionary<SerializedGameobject, GameObject>();
        // Targets that do not resolve to a GameObject are skipped. A later entry for the same
        // target overwrites an earlier one.
        foreach (var moveData in allMovement.Where(moveData => moveData.target.GetGameObject() != null))
        {
            objectsToMoveInfo[moveData.target] = moveData.moveSegments;
            allOffsets[moveData.target] = moveData.pivotRelativeTransform;
            allPivots[moveData.target] = moveData.target.GetGameObject();
        }

        int groupIndex = 0;
        var keys = objectsToMoveInfo.Keys.ToList();
        // Each pass takes the first remaining object and gathers every remaining object that
        // shares its pivot. That object matches itself, so each pass removes at least one entry
        // and the loop ends. For example, if A and B share a pivot and C does not, the result is
        // Group 0 {A, B} and Group 1 {C}.
        while (objectsToMoveInfo.Count > 0)
        {
            var gameObjectRef = keys[0];
            var targetSegments = objectsToMoveInfo[gameObjectRef];
            var targetPivot = allPivots[gameObjectRef];
            var myOffset = allOffsets[gameObjectRef];
            var samePivot = objectsToMoveInfo.Where(pair => IsSamePivot(
                targetPivot,
                targetSegments, 
                myOffset,
                allPivots[pair.Key], 
                pair.Value, 
                allOffsets[pair.Key]))
                .Select(pair => pair.Key).ToList();
            
            // Group names number the groups in the order they were formed.
            animationGroups.Add(new AnimationGroupData() {GroupName = $"Group {groupIndex}", Parts = samePivot.Select(part => part.guid).ToList()});
            
            foreach (var part in samePivot)
            {
                objectsToMoveInfo.Remove(part);
                keys.Remove(part);
            }

            groupIndex++;
        }

        animationBuilderEditorMetadata.Value.AnimationGroups = animationGroups;
        
        // Notifies listeners of the interaction data variable after the new groups are stored.
        currentCustomInteractionData.Notify();
    }

    private bool IsSamePivot(
        GameObject myGameObject,
        List<InteractionMoveSegment> mySegments, 
        SerializedTransform myOffset,
        GameObject otherGameObject, 
        List<InteractionMoveSegment> otherSegments, 
        SerializedTransform otherOffset)
    { 
        // Only the number of segments is compared, not their contents.
        if (mySegments.Count != otherSegments.Count || myGameObject == null || otherGameObject == null) return false;

        var myPosition = GetWorldPosition(myGameObject, myOffset);
        var myRotation = GetWorldRotation(myGameObject, myOffset);
        
        var otherPosition = GetWorldPosition(otherGameObject, otherOffset);
        var otherRotation = GetWorldRotation(otherGameObject, otherOffset);
        // Unity's == on Vector3 and Quaternion allows tiny floating-point differences, so pivots
        // computed from different transforms can still match.
        return myPosition == otherPosition && myRotation == otherRotation;
    }

    /// <summary>
    /// The offset position is read in the object's local space and converted to world space.
    /// </summary>
    private Vector3 GetWorldPosition(GameObject gameObject, SerializedTransform serializedTransform)
        => gameObject.transform.TransformPoint(serializedTransform.position);

    /// <summary>
    /// The offset rotation is applied after the object's world rotation.
    /// </summary>
    private Quaternion GetWorldRotation(GameObject gameObject, SerializedTransform serializedTransform)
        => gameObject.transform.rotation * serializedTransform.Rotation;
}
