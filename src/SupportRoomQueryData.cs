/*
 * Identifier and password used to look up one support room.
 */
using UnityEngine;

public class SupportRoomQueryData
{
    public string RoomIdentifier;
    public string Password;
}
