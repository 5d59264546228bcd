/*
 * Envelope for one room message: sender, room, payload and intended recipient ids.
 */
using System.Collections.Generic;

public class GenericSocketData
{
    public string senderId;
    public string roomId;

    public object data;

    public List<string> sendToIds=new List<string>();
}
