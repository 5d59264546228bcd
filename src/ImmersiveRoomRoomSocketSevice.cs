/*
 * Sends synchronisation data to a socket room and reports the active socket's id. The outgoing
 * SocketMessage is tagged SyncData, serialized to JSON, and raised through an emit-all event under
 * the "RoomMessage" name.
 */
using BestHTTP.SocketIO;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Services/Immersive Room Room Socket Service")]
public class ImmersiveRoomRoomSocketSevice : ScriptableObject
{
    [SerializeField] private ScriptableVariable<Socket> activeSocket;

    [SerializeField]
    private ScriptableEventInvoker<string, object[]> socketEmitAll;

    public Option<string> GetSocketId() =>
        Option.Some(activeSocket.Value)
            .Select(socket => socket.Id);

    public void EmitRoomMessage(ISyncData data, string sendToId)
    {
        // roomId takes sendToId, and data holds the result of ToJson, so the payload is nested
        // inside the outer message.
        var socketMessage = new SocketMessage
        {
            roomId = sendToId,
            MessageIdRef = MessageId.SyncData,
            data = data.ToJson()
        };

        // The whole message becomes a single JSON string and is the only element of the argument
        // array.
        socketEmitAll.Invoke("RoomMessage", new object[] { JsonConvert.SerializeObject(socketMessage) });
    }
}
