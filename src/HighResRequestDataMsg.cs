/*
 * Serializable message whose MessageId defaults to SupportARMessageType.HighResFeedSnap.
 */
using System;

[Serializable]
public class HighResRequestDataMsg
{
    public SupportARMessageType MessageId = SupportARMessageType.HighResFeedSnap;
}
