/*
 * Animates one target object along a list of timed move segments by driving the MoveablePivot that
 * carries it. Init copies the segments and hide flag, then attaches the pivot through the target's
 * MovedByPivot component and, outside edit mode, places it from a stored relative transform.
 * StartInteraction records the pivot's pose as a fallback start. ProcessTime clamps and optionally
 * reverses t, finds the segment covering it, interpolates from the previous segment's target to
 * this one's, writes the result to the pivot, then hides or shows the target. Segment 0 is the
 * start pose with zero duration; each later animationTime is the time to reach that segment's
 * target.
 */
using System.Collections.Generic;
using SELVEVIK;
using SELVEVIK.Interactions;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Lists.SceneObjects;
using UnityEngine;
using Debug = UnityEngine.Debug;
using static SELVEVIK.Static.ApplicationConfig;



// Moves interactable objects along a defined path, also known as a waypoint system, using a specific moving mechanism. 
// This mechanism utilises position, rotation, and scale of the interactable objects defined at specific moments in time.

// The pivot approach for moving interactable objects ensures proper functioning of the tool interaction mechanism at every stage. 
// Additionally, this method enables smooth animation without relying on frequent events from the Unity update loop.


public class InteractionMove : InteractionBase
{
    // ***** public functions ****** //
    public InteractionMove(InteractionMoveData data) => Init(data);

    #region InteractionBase overrides <- ***** ***** ****** ****** ***** *****

    public override void Init(InteractionBaseData baseData)
    {
        base.Init(baseData);

        var data = (InteractionMoveData)baseData;
        moveSegments = data.moveSegments;
        hideAtEnd = data.hideAtEnd;
        
        // ActiveCustomInteraction holds this interaction's name only while the pivot is set up,
        // and is cleared right after.
        ApplicationConfig.ActiveCustomInteraction = baseData.interactionName;
            InitPivot();
        ApplicationConfig.ActiveCustomInteraction = null;

        // Segment 0 should be a zero-time start pose; a non-zero time is logged as an error, but
        // Init carries on.
        if (moveSegments.Count > 0 && moveSegments[0].animationTime != 0)
        {
            Debug.LogError("Missing move segments start position");
        }
    }

    private void InitPivot()
    {
        // A MovedByPivot is added if the target lacks one; a null target leaves movable null.
        if (target && !target.TryGetComponent(out movable))
        {
            movable = target.GetOrAddComponent<MovedByPivot>();
        }
        if (movable)
        {
            pivot = movable.Pivot;
            var relativeTransform = ((InteractionMoveData)data).pivotRelativeTransform;
        
            if (!IsEditInteractionMode())
            {
                movable.SetPivotFromRelativePos(relativeTransform); // <- Sets pivot from previouslt defined relative position on object (at the start of animation)
                // Outside edit mode the pivot stays inactive until StartInteraction, and a tool
                // target stays hidden until then as well.
                pivot.gameObject.SetActive(false);
            
                if (isTool)
                { 
                    target.SetActive(false);
                }
            }
        }
        else if (!isTool)
        {
            // Without a pivot, ProcessTime skips movement because pivot is null.
            Debug.LogWarning("Missing MovedByPivot component");
        }
    }
    
    public override void StartInteraction()
    {
        base.StartInteraction();

        // Retries pivot setup if Init could not find one.
        if (pivot == null)
            InitPivot();
        
        if (pivot != null)
        {
            if(!IsEditInteractionMode())
                pivot.gameObject.SetActive(true);
            
            // startLocation serves as segment 1's start when segment 0 has no target location.
            startLocation.SetFromTransform(pivot.transform);
        }
    }

    public override void EndInteraction()
    {
        if (!IsEditInteractionMode() && pivot != null)
        {
            pivot.gameObject.SetActive(false);
            if (isTool)
                target.SetActive(false);
        }
    }

    public override void ForceRender()
    {
        pivot.Controller.ForceMoveObjects(); // <- This replicates the "update" method and ensures the proper movement of interactable objects.
    }
    
    private bool IsEditInteractionMode()
    {
        return interactionEditMode;
    }

    #region process interaction <- ***** ***** ****** ****** ***** *****
    
    private void Hide(bool hideAtEndBool, bool hideInWaypoint)
    {
        // A hidden flag on the segment before the current one hides the target, and it takes
        // priority over the end rule.
        if (hideInWaypoint)
        {
            if (target.activeSelf)
            {
                target.SetActive(false);
            }
            return;
        }
        
        // Played in reverse, the target is always shown.
        if(isReverse)
        {
            target.SetActive(true);
            return;
        }

        bool newActiveState = !hideAtEndBool;

        // This is a workaround to have the same hide/show function path for both objects and parts
        SceneObjectsListManager.Instance.holders.LookUp(target).Match(holder =>{
            // Nothing is done when the holder and the GameObject already match the wanted state.
            if (newActiveState == holder.IsVisible && newActiveState == target.activeSelf) return;

            // In edit mode only the GameObject is toggled; otherwise the parts list manager hides
            // or shows the holder.
            if (SELVEVIK.Static.ApplicationConfig.interactionEditMode)
                target.SetActive(newActiveState);
            else
                ShowInPartsListManager.instance.HideSelectedPart(new HashSet<InteractableObjectHolder> { holder },
                    newActiveState);
       }, () =>
       {
           // Objects without a holder are toggled directly.
           if(newActiveState != target.activeSelf) target.SetActive(newActiveState);
       });
    }

    public override void ProcessTime(float t, bool isReset = false)
    {
        var maxTime = GetInteractionTime();

        // Clamp: with segments totalling 6 s, t = 8 becomes 6 and t = -1 becomes 0.
        t = Mathf.Clamp(t, 0, maxTime);

        //Necessary for properly restoring state at the beginning of the interaction
        if (t == 0)
        {
            // At t = 0 the target is shown both through its holder and directly, so a previously
            // hidden object is visible before any hide rule runs.
            SceneObjectsListManager.Instance.holders.LookUp(target).Do(holder =>
            {
                ShowInPartsListManager.instance.HideSelectedPart(new HashSet<InteractableObjectHolder>{holder}, true);
            });
            
            if (target != null && !target.activeSelf)
                target.SetActive(true);
        }
        
        if (isReverse)
        {
            // Reverse mirrors time: with 6 s in total, t = 1 plays the pose at 5.
            t = maxTime - t;
        }

        if (moveSegments != null && target != null && pivot != null)
        {
            (int segmentIndex, float timeElapsed) = FindSegment(t);
            
            // The target hides once t reaches 0.996 of the duration, never at t = 0, and only if
            // hideAtEnd is set or the last segment is flagged hidden. With 10 s, hiding starts at
            // t = 9.96.
            bool shouldHide = t >= maxTime * 0.996f && t > 0 && (hideAtEnd || moveSegments[^1].isHidden);

            bool hiddenBeforeFinish = false;
            if (segmentIndex > 0)
            {
                var startLoc = moveSegments[segmentIndex - 1].targetLocation;
                // Segment 1 falls back to the pivot pose captured in StartInteraction when segment
                // 0 has no target location.
                if (startLoc == null && segmentIndex == 1)
                    startLoc = startLocation;
                
                var finishLoc = moveSegments[segmentIndex].targetLocation;
                float segmentAnimTime = moveSegments[segmentIndex].animationTime;

                if (startLoc != null && finishLoc != null)
                {
                    // The segment's elapsed time is divided by its animationTime; a zero-time
                    // segment goes straight to its finish.
                    var lerpedLoc = SerializedTransform.Lerp(startLoc, finishLoc, segmentAnimTime > 0 ? timeElapsed / segmentAnimTime : 1f);
                    // The final rotation is the start Euler rotation times an angle-axis rotation
                    // from the interpolated transform, so the lerped angle is measured from the
                    // segment's start orientation.
                    var startRotation = Quaternion.Euler(startLoc.euler);
                    
                    // An immediate render is forced only at the two ends of the timeline.
                    MoveTransform(lerpedLoc, startRotation, t >= maxTime || t <= 0);
                }

                if (moveSegments[segmentIndex - 1].isHidden)
                {
                    hiddenBeforeFinish = true;
                }
            }
            else
            {
                // This branch is reached only with fewer than two segments, where FindSegment
                // returns -1; at t = 0 the single segment's pose is applied.
                if (t == 0 && moveSegments.Count > 0)
                {
                    MoveTransform(moveSegments[0].targetLocation, 
                        Quaternion.Euler(moveSegments[0].targetLocation.euler), true);
                }
            }
            
            Hide(shouldHide, hiddenBeforeFinish); // <- This method selectively hides (setting active to false) interactable objects.
        }
    }

    private void MoveTransform(SerializedTransform newTransform, Quaternion startRotation, bool forceRender)
    {
        pivot.Controller.SetControl(true, true);
        // Position, scale and rotation are written as local values of the pivot, so segment
        // targets are relative to the pivot's parent.
        pivot.transform.localPosition = newTransform.position;
        // Scale is applied only to targets tagged Tool.
        if (isTool)
            pivot.Controller.Scale = newTransform.scale;
        pivot.transform.localRotation = startRotation * Quaternion.AngleAxis(newTransform.angle, newTransform.axis);

        if (forceRender)
        {
            ForceRender();
        }
    }

    #endregion

    #region Work with data <- ***** ***** ****** ****** ***** *****

    /// <summary>
    /// Walks cumulative segment times and returns the first segment i ≥ 1 whose end time is at
    /// least t, with elapsed time measured from that segment's start. Example: times 0, 2, 3 and t
    /// = 4 skip segment 1 (4 &gt; 2), then pick segment 2 with 2 s elapsed. The last segment also
    /// catches any t beyond the total, with elapsed clamped to its duration. Fewer than two
    /// segments give (-1, 0).
    /// </summary>
    private (int, float) FindSegment(float t)
    {
        int segmentIndex = -1;
        float maxTime = 0;
        float timeElapsed = 0;
        for (int i = 0; i < moveSegments.Count; i++)
        {
            InteractionMoveSegment segment = moveSegments[i];
            if (i > 0 && t <= maxTime + segment.animationTime)
            {
                segmentIndex = i;
                timeElapsed = t - maxTime;
                break;
            }

            if (i == moveSegments.Count - 1 && moveSegments.Count > 1)
            {
                segmentIndex = i;
                timeElapsed = Mathf.Clamp(t - maxTime, 0, segment.animationTime);
                break;
            }

            maxTime += segment.animationTime;
        }

        return (segmentIndex, timeElapsed);
    }
    
    /// <summary>
    /// The sum of every segment's animationTime, segment 0 included; it is 0 when there are no
    /// segments.
    /// </summary>
    public override float GetInteractionTime()
    {
        float maxTime = 0;
        if (moveSegments != null)
        {
            foreach (var segment in moveSegments)
            {
                maxTime += segment.animationTime;
            }
        }

        return maxTime;
    }
    
    public override HashSet<GameObject> GetObjects()
    {
        var objects = new HashSet<GameObject> { target }; // <- Attention! GetObjects return interactable objects that need to be hidden after some time
        return objects;
    }
    
    public override IEnumerable<GameObject> GetMrObjects()
    {
        // Yields the target only when breadcrumbs are enabled in the data; otherwise the sequence
        // is empty.
        if(data.isShowBreadcrumbs)
            yield return target;
    }
    
    #endregion
    #endregion

    #region Private fields (variables) <- ***** ***** ****** ****** ***** *****

    private List<InteractionMoveSegment> moveSegments;
    private bool hideAtEnd = false;

    /// <summary>
    /// Evaluated on each access: true only when a MovedByPivot exists and its GameObject has the
    /// Tool tag.
    /// </summary>
    private bool isTool => 
        movable && 
        movable.gameObject.CompareTag("Tool");
    
    private MovedByPivot movable;

    private MoveablePivot pivot;

    #endregion
    
    /// <summary>
    /// Fallback start pose, filled from the pivot in StartInteraction.
    /// </summary>
    private SELVEVIK.Tools.SerializedTransform startLocation = new SELVEVIK.Tools.SerializedTransform();
}
