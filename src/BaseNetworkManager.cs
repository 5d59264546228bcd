/*
 * Plain data holders: a response code and message, credentials with a device index, and a poll's
 * update id and disconnect flag.
 */
using BestHTTP;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using UnityEngine;

public class NetworkResponce
{

    public int ResponceCode = 0;
    public string Msg = "";
}

public class DisconnectDeviceInfo
{
    public string email;
    public string password;
    public int deviceIndex;
}

public class DataPollInfo
{
    public string dataUpdateId;
    public bool forceDisconnect;
}
