using System;
using System.Collections.Generic;
using SELVEVIK.NetworkManagement.Core;
using SELVEVIK.Static;
using uPromise;

public partial class SupportRoomNetworkManager
{
    private const string ROOM_MANAGEMENT_PATH = "room-management";

    #region Requests
    /// <summary>
    /// A support room with its procedure. Without a workspace the room is looked up by its id alone.
    /// A failure rejects with the HTTPResponse, whose status code tells why (532 not found or host
    /// offline, 533 password needed, 413 full).
    /// </summary>
    private static Promise<SupportRoomResponseData> GetRoomData(string id, string workspace, string password)
    {
        var deferred = new Deferred<SupportRoomResponseData>();
        string workspaceSegment = string.IsNullOrEmpty(workspace) ? "" : $"/{workspace}";
        GenericNetwork<SupportRoomResponseData>.Get(data => deferred.Resolve(data), response => deferred.Reject(response),
            $"{ROOM_MANAGEMENT_PATH}/{SUPPORT_ROOM_API_PATH}{workspaceSegment}/{Uri.EscapeDataString(id)}?password={Uri.EscapeDataString(password ?? "")}");
        return deferred.Promise;
    }

    /// <summary>
    /// The active workspace's rooms from the given date on.
    /// </summary>
    private static Promise<List<SupportRoomData>> GetRoomsByDate(DateTime date, string apiPath)
    {
        var deferred = new Deferred<List<SupportRoomData>>();
        GenericNetwork<List<SupportRoomData>>.Get(rooms => deferred.Resolve(rooms), response => deferred.Reject(response),
            $"{ROOM_MANAGEMENT_PATH}/{apiPath}/{ApplicationConfig.ActiveWorkspace}/by-date?date={Uri.EscapeDataString(date.ToUniversalTime().ToString("o"))}");
        return deferred.Promise;
    }

    private static Promise<object> DeleteRoom(string id, string apiPath)
    {
        var deferred = new Deferred<object>();
        GenericNetwork<string>.Delete(answer => deferred.Resolve(answer), response => deferred.Reject(response),
            $"{ROOM_MANAGEMENT_PATH}/{apiPath}/{ApplicationConfig.ActiveWorkspace}/{Uri.EscapeDataString(id)}");
        return deferred.Promise;
    }

    /// <summary>
    /// Stores a new room; the answer is the room as the server holds it.
    /// </summary>
    private static Promise<SupportRoomData> CreateRoom(SupportRoomData roomData, string apiPath)
    {
        var deferred = new Deferred<SupportRoomData>();
        GenericNetwork<SupportRoomData>.Post(room => deferred.Resolve(room), response => deferred.Reject(response),
            $"{ROOM_MANAGEMENT_PATH}/{apiPath}/{ApplicationConfig.ActiveWorkspace}", roomData);
        return deferred.Promise;
    }

    private static Promise<SupportRoomData> UpdateRoom(SupportRoomData roomData, string apiPath)
    {
        var deferred = new Deferred<SupportRoomData>();
        GenericNetwork<SupportRoomData>.Put(room => deferred.Resolve(room), response => deferred.Reject(response),
            $"{ROOM_MANAGEMENT_PATH}/{apiPath}/{ApplicationConfig.ActiveWorkspace}", roomData);
        return deferred.Promise;
    }
    #endregion
}
