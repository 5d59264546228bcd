/*
 * Server reply that pairs a support room with its linked procedure.
 */
using UnityEngine;
using SELVEVIK.Data;

public class SupportRoomResponseData
{
    public SupportRoomData room;
    public Procedure procedure;
}
