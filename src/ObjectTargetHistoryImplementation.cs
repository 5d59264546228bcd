/*
 * Keeps an undo stack of part poses taken when object targets are activated.
 * RecordObjectTargetItem pushes one snapshot with the local position and rotation of the parts
 * listed in the item's AffectedPartsId, looked up through the interactable objects service.
 * RevertLastObjectTarget pops the newest snapshot and writes those values back. ResetService drops
 * all history.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Object Target History Service")]
public class ObjectTargetHistoryImplementation : ObjectTargetHistoryService
{
    #region Inspector

    [SerializeField] private Frontline.ScriptableData.Services.InteractableObjectsIntegrationService interactableObjectsIntegrationService;

    #endregion
    
    public override void RecordObjectTargetItem(ObjectTargetItem objectTargetItem)
    {
        ObjectTargetHistoryData targetHistoryData = new ObjectTargetHistoryData();
        
        // The snapshot is pushed while still empty; parts are added afterwards to the same
        // instance, so the stack entry ends up holding them.
        objectTargetHistoryData.Push(targetHistoryData);
        
        objectTargetItem.AffectedPartsId.ForEach(partId => RecordPartsTransformData(partId, targetHistoryData));
    }

    private void RecordPartsTransformData(string partID, ObjectTargetHistoryData targetHistoryData)
    {
        interactableObjectsIntegrationService.GetGameObject(partID)
            .Do(target => targetHistoryData.AffectedPartsTransformData.Add(GetGameObjectTransformData(target, partID)));
    }

    private static PartTransformData GetGameObjectTransformData(GameObject target, string id)
    {
        return new PartTransformData
        {
            PartID = id,
            InitialTargetPosition = target.transform.localPosition,
            InitialTargetRotation = target.transform.localRotation
        };
    }

    public override void RevertLastObjectTarget()
    {
        // With an empty stack a revert request is ignored, so extra undo requests after the
        // history runs out do nothing.
        if (objectTargetHistoryData.Count == 0)
        {
            return;
        }
        
        // Popping removes the snapshot, so each recorded activation can be reverted once.
        objectTargetHistoryData.Pop().AffectedPartsTransformData.ForEach(RestorePartsTransformData);
    }

    private void RestorePartsTransformData(PartTransformData targetHistoryData)
    {
        interactableObjectsIntegrationService.GetGameObject(targetHistoryData.PartID)
            .Do(target => RestoreGameObjectTransformData(target, targetHistoryData));
    }

    private static void RestoreGameObjectTransformData(GameObject target, PartTransformData partTransformData)
    {
        // Local values are written back, matching how they were captured, so the pose is relative
        // to the part's current parent.
        target.transform.localPosition = partTransformData.InitialTargetPosition;
        target.transform.localRotation = partTransformData.InitialTargetRotation;
    }

    public override void ResetService()
    {
        objectTargetHistoryData.Clear();
    }

    private class ObjectTargetHistoryData
    {
        public string ObjectTargetItemId;
        public List<PartTransformData> AffectedPartsTransformData = new List<PartTransformData>();
    }

    private struct PartTransformData
    {
        public string PartID;
        public Vector3 InitialTargetPosition;
        public Quaternion InitialTargetRotation;
    }
    
    /// <summary>
    /// The newest snapshot is on top. For example, after recording A and then B, the first revert
    /// restores B's parts and the second restores A's.
    /// </summary>
    private Stack<ObjectTargetHistoryData> objectTargetHistoryData = new Stack<ObjectTargetHistoryData>();
}
