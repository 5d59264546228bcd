/*
 * Opens a room-specific GenericSocketRPC when InitiateSocket is called and registers this
 * component's functions on it.
 */
using BestHTTP.WebSocket;
using UnityEngine;

public class VirtualRoomRPC : MonoBehaviour
{
    private GenericSocketRPC funcSocket;
    private string roomId;

    public void InitiateSocket(string roomId)
    {
        this.roomId = roomId;
        funcSocket = new GenericSocketRPC(roomId, true);
        funcSocket.RegisterFunctions(this);
    }
}
