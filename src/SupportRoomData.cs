/*
 * Serializable record of a support room, exchanged as JSON except for the local workspace field.
 * The constructor fills defaults from the active user and the clock, and the helpers build a
 * workspace-qualified id, deep links and a host check.
 */
using SELVEVIK.Data.Users;
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Static;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SupportRoomData
{
    public string RoomIdentifier = "";
    public string RoomName = "";
    public bool PasswordRequired;
    public bool RequireAdmission;
    public bool IsScheduled=true;
    public AppUser CreatedBy;
    public List<string> Admins;
    public bool AllowVideo;
    public string Password;
    public string ProcedureRef;
    public string ProcedureWorkspace;
    public DateTime DateCreated;
    public DateTime StartDate;
    public DateTime EndDate;
    public string TimeZone;
    public string Data;
    public string ProjectRef;
    public string TranscriptionToken;
    public string TranscriptionRegion;
    public string TranscriptionLanguages;
    public string RoomToken;
    public bool AllowJoinWithoutHost;
    public DateTime LastUpdate;
    public bool IsDirty;
    public bool IsDeleted;
    public string RoomServerId;

    [JsonIgnore]
    public string workspace;

    /// <summary>
    /// PasswordRequired follows the password, so null or empty means none is needed. Created and
    /// last-update times are UTC, while start, end and time zone use local time.
    /// </summary>
    public SupportRoomData(string roomName = "", string roomIdentifier = "", string password = "",
        bool requireAdmission = false, string conversationId = "")
    {
        RoomName = roomName;
        RoomIdentifier = roomIdentifier;
        Password = password;
        PasswordRequired = !String.IsNullOrEmpty(password);
        RequireAdmission = requireAdmission;
        CreatedBy =  ApplicationConfig.ActiveUser;
        DateCreated = DateTime.UtcNow;
        LastUpdate = DateTime.UtcNow;
        StartDate = DateTime.Now;
        EndDate = DateTime.Now;
        TimeZone = TimeZoneInfo.Local.DisplayName;
    }

    /// <summary>
    /// Falls back to the active workspace when none is stored, so workspace ws1 and room r42 give
    /// ws1@r42.
    /// </summary>
    public string RoomIdWithWorkspace=> (workspace??ApplicationConfig.ActiveWorkspace) +"@" + RoomIdentifier;

    public string GetRoomDeepLink()
    {
        // The password goes into the path unchanged, so an empty one leaves a trailing slash.
        return ApplicationConfig.ServerEndPoint + "/deep/meet/" + RoomIdentifier + "/" + Password;
    }

    public string GetVirtualRoomDeepLink()
    {
        return ApplicationConfig.ServerEndPoint + "/deep/virtualroom/" + RoomIdentifier + "/" + Password;
    }

    public bool IsCurrentUserHost()
    {
        // Emails are compared in upper case, so letter case does not matter; CreatedBy and the
        // active user must both be set.
        return CreatedBy.Email.ToUpper()== ApplicationConfig.ActiveUser.Email.ToUpper();
    }
}
