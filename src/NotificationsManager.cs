/*
 * Keeps the notifications in memory keyed by id and rebuilds the list view from them whenever the
 * data, the filters or read states change. Data comes from the server at start and each time the
 * app regains focus, from foreground push events, and from row callbacks for read and delete
 * changes. After each change the unread count is recomputed, sent to the menu badge and used for
 * the bulk dropdown label. The shared push data variable is routed to OpenItem, which opens a
 * procedure or a web page, or joins a remote support call. Guest sessions destroy the component at
 * Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.Static;
using OneSignalSDK.Notifications;
using TMPro;
using Object = System.Object;
using SELVEVIK.Modules.Popups;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using SELVEVIK.Managers.Panelmanager;


public class NotificationsManager : MonoBehaviour
{
    [Header("Connections")]
    public GameObject NotificationsContainer;
    public NotificationMessage notificationPrefab;
    public NotificationDateText dateTitlePrefab;
    public MaterialDropdown dropDown;
    /// <summary>
    /// Recomputed in UpdateReadUnreadDisplay by counting the unread entries in data.
    /// </summary>
    public int NUnreadMessages { get; private set; } 

    // menu bar events
    public UnityEventInt onNotificationsUnreadCountChange;
    
    [SerializeField]
    NotificationsListAdapted osaList;
    [SerializeField]
    private KnowledgeBaseController knowledgeBaseController;
    
    [SerializeField]
    private ScriptableEventListener<NotificationWillDisplayEventArgs> onForegroundNotification;
    
    [SerializeField]
    private ScriptableEventListener<string> nativeNotificationRead;
    
    [SerializeField]
    private ScriptableVariable<NotificationData> pushNotificationDataVariable;
    
    [SerializeField]
    private ScriptableVariable<SocketMessage> currentIncomingCallSocketMessage;
    
    [SerializeField]
    private ScriptableEventInvoker<SocketMessage> nativeNotificationIncomingCallEvent;
    
    Panel panel; 

    /// <summary>
    /// Filter flags set by SetMode; with both true, everything is shown.
    /// </summary>
    private bool showRead = true;
    private bool showUnread = true;
    /// <summary>
    /// Date of the last header added; a new header is added only for an earlier date, which relies
    /// on the list being sorted newest first.
    /// </summary>
    private DateTime lastDateTitleAdded = DateTime.MinValue;
    /// <summary>
    /// Keyed by notification _id; both the counts and the shown list are built from it.
    /// </summary>
    private Dictionary<string, NotificationData> data = new Dictionary<string, NotificationData>();

    void Awake()
    {
        // The panel is optional; without it, OpenWindow only logs an error.
        TryGetComponent<Panel>(out panel);
        // Each listener is tied to this object, and OpenItem runs whenever the shared push data
        // variable changes.
        onForegroundNotification.Connect(this, OnForegroundNotification);
        nativeNotificationRead.Connect(this, OnNativeNotificationReadChanged);
        pushNotificationDataVariable.Connect(this, OpenItem);
    }
    
    private void OnNativeNotificationReadChanged(string id)
    {
        // Unknown ids are ignored, but the list is still rebuilt and counted again.
        data.LookUp(id).Do(d =>
        {
            d.IsUnread = false;
        });
        
        SetNotificationsFromData();
        UpdateReadUnreadDisplay();
    }

    private void OnForegroundNotification(NotificationWillDisplayEventArgs notificationEventArgs)
    {
        NotificationData n = (NotificationData)notificationEventArgs;

        // Notifications without an id are dropped, and known ids are not added again, so a
        // repeated push neither duplicates rows nor changes counts.
        if (n._id == null)
        {
            return;         
        }
            
        if(!this.data.TryAdd(n._id, n))
        {
            return;
        }
            
        bool passRead = showRead && !n.IsUnread;
        bool passUnread = showUnread && n.IsUnread;
        if (passRead || passUnread)
        {
            DateTime date = n.CreatedIn.Date;
            // A header goes in at index 0 only when this date is earlier than the last header's
            // date; the row goes in at index 1, just below the top item.
            if (lastDateTitleAdded == DateTime.MinValue || date < lastDateTitleAdded)
            {
                osaList.AddItem(0, new NotificationsListItemModel() { titleDate = date, manager = this });
                lastDateTitleAdded = date;
            }

            osaList.AddItem(1, new NotificationsListItemModel() { data = n, manager = this });
        }
        
        UpdateReadUnreadDisplay();
    }

    void Start()
    {
        if (ApplicationConfig.IsLoggedAsGuest)
        {
            // Destroys only this component, so the list is never started and nothing is fetched.
            Destroy(this);
            return;
        }
        osaList.OnStart();
        GetNotificationsFromServer();

        // A LayoutElement, if there is one, is switched off after startup.
        var layout = GetComponent<LayoutElement>();
        if (layout)
        {
            layout.enabled = false;
        }
    }
    void SetMobileUI()
    {
        (transform as RectTransform).SetStretched();
    }

    void updateNotificationIcon() 
    {
        // call for updating this on the menuBarManager
        onNotificationsUnreadCountChange.Invoke(NUnreadMessages);
    }

    void updateReadAllDropdownText()
    {
        if(dropDown)
        {
            // Option 1 reads "Mark all as Unread" only when nothing is unread, which matches the
            // choice OnDropDown passes to SetAllRead.
            dropDown.optionDataList.options[1].text = "Mark all as " + (NUnreadMessages == 0 ? "Unread" : "Read");
        }
    }

    public bool CanMarkAllAsUnread => NUnreadMessages == 0;
    /// <summary>
    /// Null-conditional: false when data is null or empty.
    /// </summary>
    public bool HasNotifications => data?.Count > 0;
    
    public void OpenWindow(bool open)
    {
        if (panel)
        {
            if (open)
            {
                panel.OpenPanel();
            }
            else
            {
                panel.ClosePanel();
            }
        }
        else 
        {
            Debug.LogError("notifications panel not set");
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            GetNotificationsFromServer();
        }
    }
    public void GetNotificationsFromServer()
    {
        // Failures are not handled, and a null list leaves the current data as it is.
        NotificationsNetworkManager.GetAll().Then(delegate (List<NotificationData> notifications)
        {
            if (notifications != null)
            {
                SetNotificationsFromData(notifications);
                UpdateReadUnreadDisplay();
            }
        });
    }
    public void DeleteAllNotifications(bool send = false)
    {
        if (send)
        {
            // Confirmation dialog where Delete runs doDeleteAll(true) and Cancel does nothing.
            DialogManager.ShowAlert("Are you sure want to delete all notifications?", new Action(() =>
            {
                doDeleteAll(send);
            }), "Delete", "Delete notificatins", null, new Action(() =>
            {
                return;
            }), "Cancel");
        }
        //dont ask on declining call
        else
        {
            doDeleteAll(send);
        }
    }

    void doDeleteAll(bool send)
    {
        // Local data is cleared before the server call, and the call's result is not checked.
        data.Clear();
        if (send)
        {
            NotificationsNetworkManager.DeleteAll();
        }
        UpdateReadUnreadDisplay();
        SetNotificationsFromData();
    }
    public void SetAllRead(bool isRead)
    {
        // The server call is not awaited, and the local flags flip at once.
        NotificationsNetworkManager.SetAllRead(isRead);
        foreach(NotificationData n in data.Values)
        {
            n.IsUnread = !isRead;
        }
        UpdateReadUnreadDisplay();
        SetNotificationsFromData();
    }

    private void SetNotificationsFromData(List<NotificationData> notificationsData = null)
    {
        List<NotificationsListItemModel> newitems;

        if (!(notificationsData is null))
        {
            // Distinct relies on NotificationData's equality. The dictionary is rebuilt from
            // scratch, so server data replaces anything added locally, and a later entry with the
            // same _id overwrites an earlier one.
            notificationsData = notificationsData.Distinct().ToList();
            data.Clear();
            foreach (NotificationData n in notificationsData)
            {
                data[n._id] = n;
            }
        }
        else
        {
            notificationsData = data.Values.ToList();
        }

        newitems = new List<NotificationsListItemModel>();

        // The parameters are swapped (b, a), so the sort is descending and the newest CreatedIn
        // comes first.
        notificationsData.Sort(delegate (NotificationData b, NotificationData a)
        {
            return a.CreatedIn.CompareTo(b.CreatedIn);
        });


        // Reset so the first shown notification always gets a header; rows on day 3, day 3 and day
        // 2 give header 3, row, row, header 2, row.
        lastDateTitleAdded = DateTime.MinValue;
        foreach (NotificationData n in notificationsData)
        {
            bool passRead = showRead && !n.IsUnread;
            bool passUnread = showUnread && n.IsUnread;
            if (passRead || passUnread)
            {
                DateTime date = n.CreatedIn.Date;
                if (lastDateTitleAdded == DateTime.MinValue || date < lastDateTitleAdded)
                {
                    lastDateTitleAdded = date;
                    newitems.Add(new NotificationsListItemModel() { titleDate = date, manager = this });
                }
                newitems.Add(new NotificationsListItemModel() { data = n, manager = this });
            }
        }

        // Replaces the whole list content in one call.
        osaList.SetData(newitems);
    }

    public void OnNotificationDeleted(string id)
    {
        data.Remove(id);
        SetNotificationsFromData();
        UpdateReadUnreadDisplay();
    }
    public void OnNotificationReadChanged(string id, bool isRead)
    {
        // Unknown ids skip the update but still refresh the list and the counts.
        if (data.ContainsKey(id))
        {
            data[id].IsUnread = !isRead;
        }
        SetNotificationsFromData();
        UpdateReadUnreadDisplay();
    }

    private void UpdateReadUnreadDisplay()
    {
        // Counts over all data, not just the filtered rows, so filters never change the badge.
        NUnreadMessages = data.Count(elem => elem.Value.IsUnread);
        updateNotificationIcon();
        updateReadAllDropdownText();
    }

    public void SetMode(int mode)
    {
        // Mode 0 shows all, 1 shows only unread, and any other value shows only read.
        if(mode == 0)
        {
            showRead = true;
            showUnread = true;
        }
        else if(mode == 1)
        {
            showRead = false;
            showUnread = true;
        }
        else
        {
            showRead = true;
            showUnread = false;
        }
        UpdateReadUnreadDisplay();
        SetNotificationsFromData();
    }


    public void OnDropDown(int opt)
    {
        if (opt == 0)
        {
            DeleteAllNotifications(true);
        }
        else if (opt == 1)
        {
            // If anything is unread, all become read; if nothing is, all become unread, matching
            // the dropdown label.
            SetAllRead(NUnreadMessages != 0);
        }
        else if (opt != -1)
        {
            Debug.LogError("Notifications dropdown unknown option " + opt);
        }
    }
    
    public void OpenItem(NotificationData data)
    {
        // Without a knowledge base controller nothing opens, calls included.
        if (knowledgeBaseController == null || data == null)
        {
            return;
        }

        // Switches on data.Action; the first case also requires the PROCEDURE category.
        switch (data.Action)
        {
            case NotificationMessage.GO_TO_CONNECTED when data.Category == NotificationMessage.PROCEDURE:
            {
                OpenProcedure(data);
                break;
            }
            case NotificationMessage.DOMAIN:
            {
                if (data.Type != NotificationMessage.NEW_COLLABORATOR)
                {
                    Application.OpenURL("https://" + ApplicationConfig.ActiveDomain + "." + ApplicationConfig.ServerEndPoint.Replace("https://", "").Replace("api.", "") + "/domain-users");
                } 
                else 
                {
                    OpenProcedure(data);
                }
                break;
            }
            case NotificationMessage.REMOTE_SUPPORT_CALL:
            {
                // Clears the stored call message, so the wait below only succeeds once a fresh
                // message with a room id arrives.
                currentIncomingCallSocketMessage.Value = null;
                JoinRemoteSupportCall();
                break;
            }
        }
    }

    private void JoinRemoteSupportCall()
    {
        // Waits through After until HaveIncomingCallSocketMessage is true, then raises the
        // incoming call event with the stored message.
        this.After(HaveIncomingCallSocketMessage, 10f)
            .Call(() =>
             {
                 nativeNotificationIncomingCallEvent.Invoke(currentIncomingCallSocketMessage.Value);
             });
    }

    private bool HaveIncomingCallSocketMessage()
    {
        // Needs both a message and a non-empty room id.
        return currentIncomingCallSocketMessage.Value is not null && !currentIncomingCallSocketMessage.Value.roomId.IsNullOrEmpty();
    }

    private void OpenProcedure(NotificationData data)
    {
        // A null response stops quietly. On success the notifications panel closes, mobile redraws
        // the current page, and the knowledge base then goes to the procedure's project and opens
        // it.
        UserNetworkManager.GetProcedureById(data.ConnectedTo, ApplicationConfig.ActiveDomain).Then(response =>
        {
            Debug.Log($"Got procedure resp {response}");
            if (response == null)
            {
                return;
            }

            PopupWindowsManager.CloseNotificationsPanel();
            if (ApplicationConfig.IsMobile())
            {
                SceneUIManager.GetController<PagesController>().DrawCurrentPage();
            }
            knowledgeBaseController.NavigateToItemAndOpenIt(response.ProjectRef, response.ProcedureIdentifier);
        }).Fail(err => { Debug.Log($"Failed to get procedure {err}"); });
    }
}
