/*
 * Serializable description of a parallel compound interaction: the child data list, editor
 * metadata and the compound's custom tool list. GetInteraction turns it into an
 * InteractionCompound, which builds a runtime child from each entry. Most query overrides fold
 * over the children. Boolean flags are true if the compound itself or any child says so.
 * Single-valued lookups take the first child with a non-null result, and list queries concatenate
 * all children in order.
 */
using System.Collections.Generic;
using System.Linq;

public class InteractionCompoundData : SELVEVIK.Interactions.InteractionBaseData
{
    public AnimationBuilderMetadata EditorMetadata;
    
    public List<SELVEVIK.Interactions.InteractionBaseData> interactionsData = new List<SELVEVIK.Interactions.InteractionBaseData>();
    public List<CustomInteractionToolsData> customInteractionTools = new List<CustomInteractionToolsData>();
    
    public override SELVEVIK.Interactions.InteractionBase GetInteraction()
    {
        return new InteractionCompound(this);
    }
    
    public override List<UnityEngine.GameObject> GetSelected()
    {
        // Each child's selection is added, in list order, to the list the base returns.
        List<UnityEngine.GameObject> res = base.GetSelected();
        foreach (SELVEVIK.Interactions.InteractionBaseData item in interactionsData)
        {
            res.AddRangeSingle(item.GetSelected());
        }
        return res;
    }
    
    public override bool GetIsActivator()
    {
        // Short-circuits: the compound's own flag wins; otherwise the first child reporting true
        // ends the scan. With an empty child list the base result stands.
        if (base.GetIsActivator())
        {
            return true;
        }
        foreach (SELVEVIK.Interactions.InteractionBaseData childData in interactionsData)
        {
            if (childData.GetIsActivator())
            {
                return true;
            }
        }
        return false;
    }

    public override bool GetHideAtEnd()
    {
        // The target is hidden at the end if the compound or any child asks for it; the scan stops
        // at the first true.
        if(base.GetHideAtEnd())
        {
            return true;
        }
        foreach (SELVEVIK.Interactions.InteractionBaseData childData in interactionsData)
        {
            if (childData.GetHideAtEnd())
            {
                return true;
            }
        }
        return false;
    }

    public override (SELVEVIK.Tools.SerializedTransform, float) GetCameraStartLocation()
    {
        // Uses the same first-non-null rule as InteractionCompound.GetCameraStartLocation, but
        // asks the data objects, so no runtime children are needed.
        foreach (SELVEVIK.Interactions.InteractionBaseData item in interactionsData)
        {
            (SELVEVIK.Tools.SerializedTransform, float) tempStartLocation = item.GetCameraStartLocation();
            var(tempStartLocationTransform, interactionZDistance) = tempStartLocation;
            if (tempStartLocationTransform != null)
            {
                return (tempStartLocationTransform, interactionZDistance);
            }
        }

        return (null, 0);
    }
    
    public override InteractionCameraData GetCameraData()
    {
        // Select is lazy, so children after the first match are not queried; FirstOrDefault yields
        // null when no child has camera data.
        return interactionsData.Select(child => child.GetCameraData()).FirstOrDefault(data => data != null);
    }

    public override InteractionHighlightData GetHighlights()
    {
        foreach (SELVEVIK.Interactions.InteractionBaseData childData in interactionsData)
        {
            // Only the first child highlight found is returned; GetAllHighlightData collects all
            // of them.
            InteractionHighlightData childHighlightData = childData.GetHighlights();
            if (childHighlightData != null)
            {
                return childHighlightData;
            }
        }
        return null;
    }
    
    public override IEnumerable<InteractionMoveData> GetAllMoveData()
    {
        // Flattens each child's moves into one lazy sequence in child order; nested compounds
        // recurse through their own override.
        return interactionsData.SelectMany(data => data.GetAllMoveData());
    }
    
    public override IEnumerable<InteractionHighlightData> GetAllHighlightData()
    {
        return interactionsData.SelectMany(data => data.GetAllHighlightData());
    }
    
    public override void SetReverse(bool reverse)
    {
        // Children receive isReverse as it stands after base.SetReverse has run, so the base call
        // must come first.
        base.SetReverse(reverse);
        foreach (SELVEVIK.Interactions.InteractionBaseData child in interactionsData)
        {
            child.SetReverse(isReverse);
        }
    }
}
