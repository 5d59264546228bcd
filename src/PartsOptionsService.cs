/*
 * Bridges part options to the current interaction compound data, matching move and highlight
 * entries whose target guid equals the part guid. GetPartOptionData copies activator, breadcrumb
 * and highlight colour values from the matched entries into a new PartOptionData.
 * SetPartOptionData writes the values back to every matching entry. When no compound data is
 * current, GetPartOptionData returns an empty PartOptionData and SetPartOptionData changes
 * nothing.
 */
using System.Linq;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Services/Parts Options Service")]
public class PartsOptionsService : Frontline.ScriptableData.PartsOptionsService {

    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<InteractionCompoundData> currentInteractionCompoundData = default;

    public override PartOptionData GetPartOptionData(string partGuid) {
        // Without current data the result is an empty PartOptionData, so its PartGuid is not set
        // either.
        if (currentInteractionCompoundData.Value is null) {
            return new PartOptionData();
        }

        PartOptionData partOptionData = new PartOptionData {
            PartGuid = partGuid,
        };

        // A missing move entry is logged as an error, and the move fields keep their defaults.
        currentInteractionCompoundData.Value.GetAllMoveData().LookUp<InteractionMoveData>(IsPartExists(partGuid))
            .Match(PopulateMoveData(partOptionData),
            () => {
                Debug.LogError("No Move Data found for partGuid: " + partGuid);
            });

        // A missing highlight entry is skipped silently, leaving HighlightOverrideColor at its
        // default.
        currentInteractionCompoundData.Value.GetAllHighlightData().LookUp<InteractionHighlightData>(IsPartExists(partGuid))
            .Do(PopulateHighlightData(partOptionData));
        
        return partOptionData;
    }

    private System.Action<InteractionMoveData> PopulateMoveData(PartOptionData partOptionData) =>
        moveData => {
            partOptionData.CanBeActivator = moveData.canBeActivator;
            partOptionData.IsShowBreadcrumbs = moveData.isShowBreadcrumbs;
        };

    private System.Action<InteractionHighlightData> PopulateHighlightData(PartOptionData partOptionData) =>
        highlightData => {
            partOptionData.HighlightOverrideColor = highlightData.highlightColorOverride;
        };

    public override void SetPartOptionData(PartOptionData partOptionData) {
        if (currentInteractionCompoundData.Value is null) {
            return;
        }

        currentInteractionCompoundData.Value.GetAllMoveData().Where<InteractionMoveData>(IsPartExists(partOptionData.PartGuid))
            .ForEach(SetMoveData(partOptionData));
        
        // Highlight entries also receive CanBeActivator, although GetPartOptionData reads that
        // value only from move data.
        currentInteractionCompoundData.Value.GetAllHighlightData().Where<InteractionHighlightData>(IsPartExists(partOptionData.PartGuid))
            .ForEach(SetHighlightData(partOptionData));
    }

    private System.Action<InteractionMoveData> SetMoveData(PartOptionData partOptionData) =>
        moveData => {
            moveData.canBeActivator = partOptionData.CanBeActivator;
            moveData.isShowBreadcrumbs = partOptionData.IsShowBreadcrumbs;
        };

    private System.Action<InteractionHighlightData> SetHighlightData(PartOptionData partOptionData) =>
        highlightData => {
            highlightData.highlightColorOverride = partOptionData.HighlightOverrideColor;
            highlightData.canBeActivator = partOptionData.CanBeActivator;
        };

    /// <summary>
    /// Shared by both entry types; matching is exact string equality on the target guid.
    /// </summary>
    private System.Func<SELVEVIK.Interactions.InteractionBaseData, bool> IsPartExists(string partGuid) =>
        data => data.target.guid == partGuid;
}
