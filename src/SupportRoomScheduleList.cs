/*
 * Keeps the current user's scheduled support rooms in AllMeetings, caches them with ES3 under the
 * user id plus saveId, and shows each unended, undeleted room as a MeetingItem cloned from Prefab.
 * Server calls go through replaceable delegates that default to SupportRoomNetworkManager and can
 * be swapped with Set. Changes are made locally first and marked IsDirty until the server confirms
 * them. On Start the cache is loaded, SyncInfo resends the dirty entries, and RefreshList later
 * merges the server's list while keeping entries still dirty. A meeting counter is refreshed every
 * 60 seconds and after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SELVEVIK;
using SELVEVIK.Static;
using TMPro;
using uPromise;
using UnityEngine;
using Object = UnityEngine.Object;
using SELVEVIK.Managers.Panelmanager;

public class SupportRoomScheduleList : Panel
{
    /// <summary>
    /// Must be assigned in the Inspector; Awake gives it a back-reference to this list.
    /// </summary>
    public SupportRoomSchedualeSetup scheduleSetup;
    public MeetingItem Prefab;
    public Transform ItemsHolder;
    public GameObject TodayNotificationPanel;
    public TextMeshProUGUI NumberOfMeetingsToday;

    /// <summary>
    /// Items currently on screen; entries may point at destroyed objects until ResetList clears
    /// them.
    /// </summary>
    [HideInInspector] public List<MeetingItem> AllMeetingItems = new List<MeetingItem>();
    /// <summary>
    /// Includes ended meetings and meetings waiting to be deleted; this whole list is what gets
    /// saved.
    /// </summary>
    [HideInInspector] public List<SupportRoomData> AllMeetings = new List<SupportRoomData>();

    public bool isVirtualRoom = true;

    /// <summary>
    /// These defaults are all replaced by Set.
    /// </summary>
    public Action<SupportRoomData> JoinRoomFunc =
        data => Singleton<RemoteConnectionManager>.Instance.JoinRoom(data);

    public Func<SupportRoomData, Promise<SupportRoomData>> CreateRoomFunc = SupportRoomNetworkManager.CreateSupportRoom;

    public Func<SupportRoomData, Promise<SupportRoomData>> UpdateRoomFunc = SupportRoomNetworkManager.UpdateSupportRoom;

    public Func<string, Promise<object>> DeleteRoomFunc = SupportRoomNetworkManager.DeleteSupportRoom;

    public Func<DateTime, Promise<List<SupportRoomData>>> GetRoomsByDateFunc =
        SupportRoomNetworkManager.GetSupportRoomByDate;

    /// <summary>
    /// Joined with the active user's id to form the ES3 key, so each user and each saveId has its
    /// own cache.
    /// </summary>
    private string saveId = "Scheduale";

    /// <summary>
    /// Rebuilds every item from AllMeetings sorted by start date. Meetings already ended or pending
    /// deletion are not shown but stay in AllMeetings and are still saved.
    /// </summary>
    public void CreateList()
    {
        ResetList();
        // Sorting before the save also keeps the cache in start order.
        AllMeetings = AllMeetings.OrderBy(data => data.StartDate).ToList();
        var ts = DateTime.UtcNow;
        foreach (var allMeeting in AllMeetings)
        {
            // A meeting is shown while now is at or before EndDate: one that ended a minute ago is
            // hidden but still kept and saved.
            if (ts <= allMeeting.EndDate && !allMeeting.IsDeleted)
            {
                AddNewMeeting(allMeeting);
            }
        }

        ES3.Save($"{ApplicationConfig.ActiveUser.id}{saveId}", JsonConvert.SerializeObject(AllMeetings));
    }

    public void DeleteMeeting(MeetingItem m)
    {
        // The flags are set before the request and saved below, so if the request fails the entry
        // stays dirty and SyncInfo retries the delete on the next Start.
        m.RoomDataRef.IsDirty = true;
        m.RoomDataRef.IsDeleted = true;

        // The item stays in AllMeetingItems as a destroyed reference, which the null check in
        // ResetList skips.
        Destroy(m.gameObject);

        var s = $"{ApplicationConfig.ActiveUser.id}{saveId}";
        DeleteRoomFunc(m.RoomDataRef.RoomIdentifier)
            .Then(() =>
            {
                m.RoomDataRef.IsDirty = false;
                // The entry is removed by RoomIdentifier only once the server confirms, and the
                // shorter list is saved again.
                AllMeetings.Remove(AllMeetings.FirstOrDefault(e => e.RoomIdentifier == m.RoomDataRef.RoomIdentifier));
                ES3.Save(s, JsonConvert.SerializeObject(AllMeetings));
            });

        // Saved now so the pending-delete flags survive a restart before the server answers; an
        // empty list deletes the key instead.
        if (AllMeetings.Count > 0)
            ES3.Save(s, JsonConvert.SerializeObject(AllMeetings));
        else if (ES3.KeyExists(s))
            ES3.DeleteKey(s);

        // The count drops at once, because UpdateMeetings skips IsDeleted entries.
        UpdateMeetings();
    }

    public void AddNewMeeting(SupportRoomData m, bool isNew = false)
    {
        var newObject = Instantiate(Prefab.gameObject, ItemsHolder);
        var item = newObject.GetComponent<MeetingItem>();
        newObject.name = "MeetingItem " + m.RoomName;
        item.scheduleList = this;
        item.JoinRoomFunc = JoinRoomFunc;
        item.isVirtualRoom = isVirtualRoom;
        // Resets the local transform so each item starts at the holder's origin with no rotation
        // and unit scale.
        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = Vector3.zero;
        item.transform.localPosition = Vector3.zero;
        item.gameObject.SetActive(true);
        item.Init(m);
        AllMeetingItems.Add(item);

        // A new meeting is also added to AllMeetings and the list is rebuilt, which destroys the
        // item just made and recreates every item, this one included.
        if (isNew)
        {
            AllMeetings.Add(m);
            CreateList();
        }

        UpdateMeetings();
    }

    public void AddNewMeetingToList(SupportRoomData m)
    {
        // Null is ignored. Otherwise this adds and rebuilds like AddNewMeeting with isNew set, but
        // without the extra item.
        if (m == null) return;
        AllMeetings.Add(m);
        CreateList();
    }

    public void ResetList()
    {
        foreach (var m in AllMeetingItems)
        {
            // Unity's overloaded bool check skips items already destroyed, such as those removed
            // by DeleteMeeting.
            if (m)
                Destroy(m.gameObject);
        }

        AllMeetingItems.Clear();
    }

    public void RefreshList()
    {
        // Replaces the local list with the server's, dropping any local entries the server did not
        // return unless they still hold pending changes, which are kept in place of the server copy.
        GetRoomsByDateFunc(DateTime.UtcNow).Then(list =>
        {
            // Example: local A is dirty and the server returns A and B, so the result is the
            // server's B followed by local A. A clean local C that the server does not return is
            // dropped.
            var pending = AllMeetings.Where(e => e.IsDirty).ToList();
            AllMeetings = list.Where(e => pending.All(p => p.RoomIdentifier != e.RoomIdentifier))
                .Concat(pending).ToList();
            CreateList();
        });
    }

    public void CheckIsHost(string roomId, Action<bool> cb)
    {
        // True only if the room is in the list fetched for the current time and its
        // IsCurrentUserHost returns true; a missing room or a failed request gives false.
        GetRoomsByDateFunc(DateTime.UtcNow).Then(list =>
        {
            var result = false;
            foreach (var i in list)
            {
                if (i.RoomIdentifier == roomId)
                {
                    result = i.IsCurrentUserHost();
                    break;
                }
            }

            cb?.Invoke(result);
        }).Fail(() => { cb?.Invoke(false); });
    }

    void Awake()
    {
        scheduleSetup.scheduleList = this;
    }

    public override void Start()
    {
        base.Start();
        var key = $"{ApplicationConfig.ActiveUser.id}{saveId}";
        // Without a cache nothing is loaded, and neither SyncInfo nor RefreshList runs from here.
        if (ES3.KeyExists(key))
        {
            AllMeetings = JsonConvert.DeserializeObject<List<SupportRoomData>>(ES3.Load<string>(key));
            SyncInfo();
            CreateList();
        }

        // Refreshes the counter at once and then every 60 seconds.
        InvokeRepeating(nameof(UpdateMeetings), 0, 60);
    }

    public void SyncInfo()
    {
        foreach (var m in AllMeetings)
        {
            // Only dirty entries are sent. IsDirty is cleared when a request succeeds, so failed
            // entries stay dirty for the next sync. These flag changes reach the cache at the next
            // save, such as in CreateList.
            if (!m.IsDirty)
                continue;
            if (!m.IsDeleted)
            {
                UpdateRoomFunc(m)
                    .Then(() => { m.IsDirty = false; });
            }
            else
            {
                DeleteRoomFunc(m.RoomIdentifier)
                    .Then(() => { m.IsDirty = false; });
            }
        }

        // Five seconds later the server list is merged; entries whose requests have not succeeded
        // by then are still dirty and win over the server copy.
        Invoke(nameof(RefreshList), 5);
    }


    /// <summary>
    /// Counts every entry in AllMeetings not pending deletion, ended or not, unlike UpdateTodayMeetings.
    /// </summary>
    public void UpdateMeetings()
    {
        if (NumberOfMeetingsToday)
        {
            int nm = 0;

            foreach (var allMeeting in AllMeetings)
            {
                if (!allMeeting.IsDeleted)
                    nm++;
            }

            NumberOfMeetingsToday.text = nm.ToString();
            TodayNotificationPanel.SetActive(nm > 0);
        }
    }

    public void UpdateTodayMeetings()
    {
        if (NumberOfMeetingsToday)
        {
            int nm = 0;

            foreach (var d in AllMeetings)
            {
                // Counts meetings that start less than 24 hours from now, including ones already
                // started: a start 2 hours ago gives -2 and counts, while a start 30 hours ahead
                // does not.
                if (!d.IsDeleted && (d.StartDate - DateTime.UtcNow).TotalHours < 24)
                {
                    nm++;
                }
            }

            NumberOfMeetingsToday.text = nm.ToString();
            TodayNotificationPanel.SetActive(nm > 0);
        }
    }

    public void Set(Action<SupportRoomData> JoinRoomFunc,
        Func<SupportRoomData, Promise<SupportRoomData>> CreateRoomFunc,
        Func<SupportRoomData, Promise<SupportRoomData>> UpdateRoomFunc,
        Func<string, Promise<object>> DeleteRoomFunc,
        Func<DateTime, Promise<List<SupportRoomData>>> GetRoomsByDateFunc,
        string saveId, bool procedureChoose)
    {
        this.JoinRoomFunc = JoinRoomFunc;
        this.CreateRoomFunc = CreateRoomFunc;
        this.UpdateRoomFunc = UpdateRoomFunc;
        this.DeleteRoomFunc = DeleteRoomFunc;
        this.GetRoomsByDateFunc = GetRoomsByDateFunc;
        // Later saves use the new key; AllMeetings is not reloaded from it here.
        this.saveId = saveId;
        // Always forces isVirtualRoom to true; items already built keep the value they were given.
        isVirtualRoom = true;
        // Shows or hides the procedure chooser in the setup panel.
        scheduleSetup.procedureChooseField.SetActive(procedureChoose);
    }
}
