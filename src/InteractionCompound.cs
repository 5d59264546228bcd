/*
 * Runs a group of child interactions side by side as one interaction. Init builds a runtime child
 * from each entry of the compound data's interactionsData, gives it the compound's display name
 * and makes this object its parent. Every later lifecycle call (start, time processing, render,
 * end) is forwarded to all children in list order. Time-driven calls wrap each child in try/catch,
 * so a failing child is logged and the rest still run. Queries combine the children's answers:
 * duration is the longest child, object sets are unioned, and camera start and activator status
 * take the first child that supplies one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Static;

public class InteractionCompound : SELVEVIK.Interactions.InteractionBase
{
    // ***** public functions ****** //
    public InteractionCompound(InteractionCompoundData data)
    {
        // Init runs from the constructor, so the children exist as soon as the object is built;
        // the list field initializer has already run by this point.
        Init(data);
    }
    public override (SELVEVIK.Tools.SerializedTransform, float) GetCameraStartLocation()
    {
        // Children are scanned in list order, and the first one with a non-null transform wins;
        // later children are not queried. With no children, or none supplying a transform, (null,
        // 0) is returned.
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            (SELVEVIK.Tools.SerializedTransform, float) camLoc = interaction.GetCameraStartLocation();
            if (camLoc.Item1 != null)
            {
                return camLoc;
            }
        }

        return (null, 0);
    }

    // ***** InteractionBase overrides ****** //
    public override void Init(SELVEVIK.Interactions.InteractionBaseData baseData)
    {
        base.Init(baseData);
        // The cast throws InvalidCastException for any other data type; the constructor only ever
        // passes InteractionCompoundData.
        InteractionCompoundData data = (InteractionCompoundData)baseData;

        foreach (SELVEVIK.Interactions.InteractionBaseData interactionData in data.interactionsData)
        {
            //set current name to show
            interactionData.interactionName = data.interactionName;

            // Each data object creates its own runtime type; a nested InteractionCompoundData
            // recurses into its own Init here.
            SELVEVIK.Interactions.InteractionBase newInteraction = interactionData.GetInteraction();
            newInteraction.parent = this;
            interactions.Add(newInteraction);
        }
    }

    public override void StartInteraction()
    {
        // The base start runs first, then every child is started; an exception from one child is
        // logged and does not stop the loop.
        base.StartInteraction();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.StartInteraction();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"Failed to start interaction {interaction} {ex}");
            }
        }
    }

    public override List<CustomInteractionToolsData> GetInteractionToolsData()
    {
        // Returns the compound's own tool list, not a merge of the children's lists, unlike the
        // sequential variant.
        return ((InteractionCompoundData)data).customInteractionTools;
    }
    
    public override bool IsActivator()
    {
        // isActivator is the compound's own flag; when it is false, the result is true if any
        // child reports being an activator.
        if (isActivator)
        {
            return true;
        }

        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            if (interaction.IsActivator())
            {
                return true;
            }
        }

        return false;
    }

    public override HashSet<UnityEngine.GameObject> GetObjects()
    {
        // The HashSet drops duplicates when several children report the same object. Null sets and
        // null entries are skipped; InteractionHighlight.GetObjects returns null, so highlight
        // children rely on this check.
        HashSet<UnityEngine.GameObject> objects = new HashSet<UnityEngine.GameObject>();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            var obj = interaction.GetObjects();
            if (obj != null)
            {
                foreach (var go in obj)
                {
                    if (go != null)
                        objects.Add(go);
                }
            }
        }

        return objects;
    }

    public override IEnumerable<UnityEngine.GameObject> GetMrObjects()
    {
        // Lazy: children are queried only when the result is enumerated, and again on each
        // enumeration.
        return interactions.SelectMany(interaction => interaction.GetMrObjects());
    }

    public override void InitActivators()
    {
        base.InitActivators();
        InteractionObject.ClearActivators();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            interaction.InitActivators();
        }
    }
    
    public override void ForceRender()
    {
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.ForceRender();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"Failed to start interaction {interaction} {ex}");
            }
        }
    }

    /// <summary>
    /// Every child receives the same t, so all children run from time 0 together. A child shorter
    /// than t gets a time past its own end; InteractionMove clamps such a t.
    /// </summary>
    public override void ProcessTime(float t, bool isReset = false)
    {
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.ProcessTime(t, isReset);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"Error running interaction {interaction} {ex}");
            }
        }
    }

    public override void EndInteraction()
    {
        // The base end runs before the children are ended, in the same order as StartInteraction.
        base.EndInteraction();
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            try
            {
                interaction.EndInteraction();
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError($"Error ending interaction {interaction} {ex}");
            }
        }
    }

    /// <summary>
    /// Same as GetInteractionTime, but skips the child whose data object matches exclude with !=.
    /// Example: children of 2 s, 5 s and 3 s with the 5 s child excluded give 3 s. With no
    /// children, or all of them excluded, the result is 0.
    /// </summary>
    public override float GetInteractionTimeExcluding(SELVEVIK.Interactions.InteractionBaseData exclude)
    {
        float maxTime = 0f;
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            if (interaction.data != exclude)
            {
                float time = interaction.GetInteractionTime();
                if (time > maxTime)
                {
                    maxTime = time;
                }
            }
 
        }
        return maxTime;
    }
    /// <summary>
    /// Children run concurrently, so the compound lasts as long as its longest child: 2 s, 5 s and
    /// 3 s give 5 s. Because maxTime starts at 0, negative durations count as 0.
    /// </summary>
    public override float GetInteractionTime()
    {
        float maxTime = 0f;
        foreach (SELVEVIK.Interactions.InteractionBase interaction in interactions)
        {
            float time = interaction.GetInteractionTime();
            if (time > maxTime)
            {
                maxTime = time;
            }
        }
        return maxTime;
    }
    
    // ***** Private fields ****** //
    private readonly List<SELVEVIK.Interactions.InteractionBase> interactions = new List<SELVEVIK.Interactions.InteractionBase>();
}
