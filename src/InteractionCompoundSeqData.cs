/*
 * Data for a sequential compound: the ordered child data list and the seconds used for animated
 * camera moves; it builds an InteractionCompoundSeq.
 */
using System.Collections.Generic;

public class InteractionCompoundSeqData : SELVEVIK.Interactions.InteractionBaseData
{
    public List<SELVEVIK.Interactions.InteractionBaseData> interactionsData = new List<SELVEVIK.Interactions.InteractionBaseData>();
    public float camMoveTime = 2;
    
    public override SELVEVIK.Interactions.InteractionBase GetInteraction()
    {
        return new InteractionCompoundSeq(this);
    }
}
