/*
 * Holds the data for a move interaction: a list of segments, each with a target transform, an
 * animation time, a name and a hidden flag, plus a transform relative to the pivot. GetInteraction
 * builds an InteractionMove from this data. GetHideAtEnd reports hiding when the flag is set or
 * when the last segment is hidden. IsChangedInInteraction compares every segment with the first to
 * find out whether anything moves.
 */
using SELVEVIK.Tools;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InteractionMoveData : SELVEVIK.Interactions.InteractionBaseData
{
    public List<InteractionMoveSegment> moveSegments = new List<InteractionMoveSegment>();
    public bool hideAtEnd = false;

    public SerializedTransform pivotRelativeTransform = new SerializedTransform();

    public override SELVEVIK.Interactions.InteractionBase GetInteraction()
    {
        return new InteractionMove(this);
    }

    public override bool GetHideAtEnd()
    {
        if (!hideAtEnd)
        {
            // When the flag is off, hiding follows the last segment, and an empty list gives
            // false.
            return (moveSegments.Count > 0) && moveSegments[moveSegments.Count - 1].isHidden;
        }
        else
        {
            return hideAtEnd;
        }
    }

    public override IEnumerable<InteractionMoveData> GetAllMoveData()
    {
        yield return this;
    }

    /// <returns>Whether there are actually at least 2 distinct positions in this sequence.</returns>
    public bool IsChangedInInteraction()
    {
        if (moveSegments == null || moveSegments.Count < 2)
        { //length 0 or 1 -> can't have a change
            return false;
        }
        else
        {
            InteractionMoveSegment first = moveSegments[0];
            // The loop also compares the first segment with itself, which is always equal, so a
            // list of identical segments returns false.
            foreach (var seg in moveSegments)
            {
                if (!seg.Equals(first))
                {
                    return true;
                }
            }
            return false;
        }
    }
}

public class InteractionMoveSegment
{
    public SerializedTransform targetLocation;
    public float animationTime;
    public string name;
    public bool isHidden;

    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }
        else
        {
            InteractionMoveSegment otherSeg = (InteractionMoveSegment)obj;
            // Equality ignores euler, animationTime, name and isHidden, and Unity's Vector3 ==
            // treats vectors that are very close as equal.
            return targetLocation.position.getVector() == otherSeg.targetLocation.position.getVector()
                && targetLocation.angle == otherSeg.targetLocation.angle
                && targetLocation.axis.getVector() == otherSeg.targetLocation.axis.getVector()
                && targetLocation.scale.getVector() == otherSeg.targetLocation.scale.getVector();
        }
    }
}
