/*
 * Log record of one support session, given a fresh GUID and UTC start time on creation; AddUser
 * records each device ID once, as a named participant or as a guest.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class SupportSessionInfo
{
    public string SupportSessionId;
    public string RoomIdentifier;
    public DateTime? StartTimeStamp;
    public DateTime? EndTimeStamp;
    public List<string> Participants = new List<string>();
    public string User;
    public string DeviceType;
    public int Guests;
    public List<string> ProceduresViewed = new List<string>();
    /// <summary>
    /// Kept out of the JSON; only the count in Guests is sent.
    /// </summary>
    [JsonIgnore]
    public List<string> guestIDs = new List<string>();

    public SupportSessionInfo()
    {
        SupportSessionId = Guid.NewGuid().ToString();
        StartTimeStamp = DateTime.UtcNow;
        guestIDs.Clear();
    }

    /// <summary>
    /// Returns true only when an ID was added, which SupportSessionsManager uses to decide whether
    /// to resend the session.
    /// </summary>
    public bool AddUser(string DeviceID, bool isGouest)
    {
        if (isGouest)
        {
            if (!guestIDs.Contains(DeviceID))
            {
                guestIDs.Add(DeviceID);
                Guests = guestIDs.Count;
                return true;
            }
        }
        else
        {
            if (!Participants.Contains(DeviceID))
            {
                Participants.Add(DeviceID);
                return true;
            }
        }

        return false;
    }
}
