/*
 * Holds one checklist entry that is serialized with Newtonsoft.Json and stores procedures and
 * responsible users as id lists. The two Populate methods resolve those ids through network
 * managers. Each caches the resolved objects on the instance and passes them to a callback. The
 * callback gets null when a lookup fails.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ChecklistItemData
{
    /// <summary>
    /// Written to JSON as "_id" and left out when null.
    /// </summary>
    [JsonProperty(NullValueHandling = NullValueHandling.Ignore,PropertyName = "_id")]
    public string id;
    public string title;
    public bool isDone;
    public DateTime? dueDate;
    
    public List<string> procedures = new List<string>();
    public List<string> responsibles = new List<string>();
    
    /// <summary>
    /// Runtime-only lists filled by the Populate methods, never serialized.
    /// </summary>
    [JsonIgnore]
    public List<Procedure> proceduresData = new List<Procedure>();
    [JsonIgnore]
    public List<AppUser> responsiblesData = new List<AppUser>();
    
    // for assigning a custom order
    [JsonIgnore]
    public int order = -1;
    /// <summary>
    /// With no procedure ids, the callback gets null at once and no request is made.
    /// </summary>
    public void PopulateProceduresFromIds(UnityAction<List<Procedure>> cb)
    {
        if (procedures.Count > 0)
        {
            TasksNetworkManager.GetProcedures(procedures).Then(data =>
            {
                proceduresData = data;
                Debug.Log($"Checklist {title} got {proceduresData.Count} procedures");
                cb.Invoke(data);
            }).Fail((e) =>
            {
                Debug.LogError($"Checklist {title} failed to get procedures {e}");
                // On failure proceduresData keeps its previous contents and the caller gets null,
                // the same value as the no-ids case.
                cb.Invoke(null);
            });
            return;
        }
        cb.Invoke(null);
    }
    
    /// <summary>
    /// Unlike the procedures path there is no empty check, so UserNetworkManager.GetMany is called
    /// even with no responsibles.
    /// </summary>
    public void PopulateUsersFromIds(UnityAction<List<AppUser>> cb)
    {
        UserNetworkManager.GetMany(responsibles).Then(users =>
        {
            responsiblesData = users;
            Debug.Log($"Checklist {title} got {responsiblesData.Count} users");
            cb.Invoke(users);
        }).Fail((e) =>
        {
            Debug.LogError($"Checklist {title} failed to get users {e}");
            cb.Invoke(null);
        });
    }
}
