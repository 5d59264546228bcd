/*
 * Defines virtual-room socket messages that carry remote device state and batched command
 * payloads. Messages deriving from the abstract base act on themselves through OnDataReceived.
 * That call works only after the receiver assigns their VirtualRoomManager reference.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.VirtualRooms;
using Newtonsoft.Json;
using UnityEngine;

public abstract class GeneralVirtualRoomMessage : VirtualSocketData
{
    public Type CommandType;
    public VirtualRoomManager VirtualRoomManager ;

    public  abstract void OnDataReceived();
}

[Serializable]
public class SubSystemChangedData : GeneralVirtualRoomMessage
{
    public readonly int DeviceId;
    public readonly bool IsDeviceActive;

    public SubSystemChangedData(int deviceId, bool isDeviceActive)
    {
        DeviceId = deviceId;
        IsDeviceActive = isDeviceActive;
    }

    public override void OnDataReceived()
    {
       
        // Forwards the constructor-set device id and active flag to the assigned manager. A
        // message whose VirtualRoomManager was never set throws here.
        VirtualRoomManager.OnDeviceActivatedRemote(DeviceId, IsDeviceActive);
    }
}

[Serializable]
public class URCommandSocketData : VirtualSocketData
{
    public Type URCommandType;
    public bool IsDo;
    public byte[] URCommandData;
    public List<string> URCommandStringList;
    public object URCommandObjectData;
}

[Serializable]
public class URCommandBufferSocketData : VirtualSocketData
{
    public List<URCommandSocketData> URCommandList;
}
