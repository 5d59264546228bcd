/*
 * Static helpers return promises for support rooms and virtual rooms, and each public wrapper
 * passes its API path to a shared helper (GetRoomData, GetRoomsByDate, DeleteRoom, CreateRoom,
 * UpdateRoom). GetRoom wraps the fetched result in its own deferred so it can attach the workspace
 * parsed from the id before callers see it. The context-menu methods run these calls from the
 * Unity inspector against dbgRoomName and log the results. TestGet stores the fetched room in
 * gotRoom, which TestUpdate then changes and sends back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SELVEVIK.Data;
using SELVEVIK.Static;
using uPromise;
using SELVEVIK.Data.Users;

public partial class SupportRoomNetworkManager : MonoBehaviour
{
    private const string SUPPORT_ROOM_API_PATH = "support-room";
    private const string VIRTUAL_ROOM_API_PATH = "room";

    /// <summary>
    /// Stays null until a TestGet succeeds; that fetch completes asynchronously, so a TestUpdate
    /// run straight after it can still find it null.
    /// </summary>
    SupportRoomData gotRoom = null;
    /// <summary>
    /// Used as both name and identifier, so the create, get and delete actions all target the same
    /// room.
    /// </summary>
    public string dbgRoomName = "roomtest1";


    #region Actions
    /// <summary>
    /// An id of the form "workspace@room" is split into the two; any other id is used whole with no
    /// workspace.
    /// </summary>
    public static Promise<SupportRoomResponseData> GetRoom(string id, string password = "")
    {
        // A separate deferred lets the room be changed before resolution, and a failure is passed
        // on unchanged through Reject.
        var promise = new Deferred<SupportRoomResponseData>();
        // Stays null when the id has no workspace part, so RoomIdWithWorkspace later falls back to
        // the active workspace.
        string workspaceFromId=null;

        // For example "ws1@room7" splits into "ws1" and "room7", while "room7" gives a single part
        // and keeps no workspace.
        var res = id.Split('@');
        // Exactly one '@' is needed; "a@b@c" gives three parts and is sent unchanged.
        if (res.Length == 2)
        {
            workspaceFromId = res[0];
            id = res[1];
        }

        GetRoomData(id,workspaceFromId, password).Then(data=> {
            // The workspace is stored on the room because it is not serialized and so never comes
            // back from the server.
            data.room.workspace = workspaceFromId;
            promise.Resolve(data);
        }).Fail(e =>
        {
            promise.Reject(e);
        });

        return promise.Promise;
    }

    /// <summary>
    /// Support rooms and virtual rooms share helpers and differ only in the API path.
    /// </summary>
    public static Promise<List<SupportRoomData>> GetSupportRoomByDate(DateTime date)
    {
        return GetRoomsByDate(date, SUPPORT_ROOM_API_PATH);
    }

    public static Promise<List<SupportRoomData>> GetVirtualRoomByDate(DateTime date)
    {
       return GetRoomsByDate(date, VIRTUAL_ROOM_API_PATH); 
    }

    public static Promise<System.Object> DeleteSupportRoom(string id)
    {
        return DeleteRoom(id, SUPPORT_ROOM_API_PATH);
    }

    public static Promise<System.Object> DeleteVirtualRoom(string id)
    {
        return DeleteRoom(id, VIRTUAL_ROOM_API_PATH);
    }

    public static Promise<SupportRoomData> CreateVirtualRoom(SupportRoomData roomData)
    {
        return CreateRoom(roomData, VIRTUAL_ROOM_API_PATH);
    }

    public static Promise<SupportRoomData> CreateSupportRoom(SupportRoomData roomData)
    {
        return CreateRoom(roomData, SUPPORT_ROOM_API_PATH);
    }

    public static Promise<SupportRoomData> UpdateVirtualRoom(SupportRoomData roomData)
    {
        return UpdateRoom(roomData, VIRTUAL_ROOM_API_PATH);
    }

    public static Promise<SupportRoomData> UpdateSupportRoom(SupportRoomData roomData)
    {
        return UpdateRoom(roomData, SUPPORT_ROOM_API_PATH);
    }
    #endregion



    #region Debugging
    [ContextMenu("TestCreate")]
    public void TestCreate()
    {
        // Reads identifiers from the loaded procedure and active project, so both must be set
        // before this runs.
        var promise = CreateSupportRoom(new SupportRoomData()
        {
            RoomName = dbgRoomName,
            RoomIdentifier = dbgRoomName,
            StartDate = DateTime.Now,
            AllowVideo = false,  ProcedureRef = ApplicationConfig.LoadedProcedure.ProcedureIdentifier, ProcedureWorkspace = ApplicationConfig.LoadedProcedure.importedFromWorkspace, ProjectRef = ApplicationConfig.ActiveProject.ProjectIdentifier
        });

        promise.Then(res =>
        {
            Debug.Log("OK");
            Debug.Log(res);
        }).Fail(res =>
        {
            Debug.Log("FAIL");
            Debug.Log(res);
        });
    }

    [ContextMenu("TestUpdate")]
    public void TestUpdate()
    {
        // gotRoom is set only by TestGet, so TestGet must run before TestUpdate.
        gotRoom.AllowVideo = true;

        var promise = UpdateSupportRoom(gotRoom);

        promise.Then(res =>
        {
            Debug.Log("OK");
            Debug.Log(res);
        }).Fail(res =>
        {
            Debug.Log("FAIL");
            Debug.Log(res);
        });
    }

    [ContextMenu("TestGet")]
    public void TestGet()
    {
        // dbgRoomName contains no '@', so the room is fetched without a workspace and with an
        // empty password.
        var promise = GetRoom(dbgRoomName, "");

        promise.Then(res =>
        {
            // Kept for TestUpdate, which changes AllowVideo on this same object and sends it back.
            this.gotRoom = res.room;
            Debug.Log("OK");
            Debug.Log(res);
        }).Fail(res =>
        {
            Debug.Log("FAIL");
            Debug.Log(res);
        });
    }

    [ContextMenu("TestGetDate")]
    public void TestGetDate()
    {
        // Queries from three hours before now.
        var promise = GetSupportRoomByDate(DateTime.Now - TimeSpan.FromHours(3));

        // Logs "OK" and the returned list, or "FAIL" and the error.
        promise.Then(res =>
        {
            Debug.Log("OK");
            Debug.Log(res);
        }).Fail(res =>
        {
            Debug.Log("FAIL");
            Debug.Log(res);
        });
    }

    [ContextMenu("TestDelete")]
    public void TestDelete()
    {
        // Deletes by identifier, which matches the room TestCreate made because it used
        // dbgRoomName for both fields.
        var promise = DeleteSupportRoom(dbgRoomName);

        promise.Then(res =>
        {
            Debug.Log("OK");
            Debug.Log(res);
        }).Fail(res =>
        {
            Debug.Log("FAIL");
            Debug.Log(res);
        });
    }
    #endregion


}
