/*
 * One row of the notification list. Set fills the title, text, local creation time and read colour
 * from a NotificationData, and picks a button action from its category, type and action fields.
 * Clicking the button marks the row read, runs the action and then closes the manager's window.
 * The dropdown either toggles the read state or deletes the row. The manager given to Set is
 * needed for sending read state, deleting and closing, since each of these calls into it.
 */
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;

public class NotificationMessage : MonoBehaviour
{
    [Header("Connections")]
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI text;
    public TextMeshProUGUI dateText;
    public GameObject btnContainer;
    public TextMeshProUGUI btnText;
    public Image bg;
    public MaterialDropdown dropDown;

    [Header("Settings")]
    public Color readClr;
    public Color unReadClr;
    /// <summary>
    /// Kept in step with the background colour and the dropdown label through setRead.
    /// </summary>
    public bool isRead;

    private NotificationData data;
    private UnityEngine.Events.UnityAction btnAction;
    private string id;
    /// <summary>
    /// Kept from an earlier Set when a later call passes null.
    /// </summary>
    private NotificationsManager manager;

    /// <summary>
    /// Action value that, together with the category, routes to the connected procedure or task.
    /// </summary>
    public const string GO_TO_CONNECTED = "go_to_connected";
    public const string GO_TO_USERS = "go_to_domain_users";
    //notification "Category"
    public const string PROCEDURE = "knowledge_base";
    public const string TASK = "task";
    public const string DOMAIN = "workspace_management";
    
    //notification types
    public const string TASK_ASSIGNED = "task_assigned";
    public const string TASK_STATUS_CHANGED = "task_status_changed";
    public const string TASK_DUE_SOON = "task_due_soon";
    public const string PROCEDURE_PUBLISHED = "procedure_published";
    public const string DOMAIN_NEW_USER = "domain_new_user";
    public const string DOMAIN_MAX_USERS_SOON = "domain_max_users_soon";
    public const string NEW_COLLABORATOR = "new_collaborator";
    public const string PENDING_USER_APPROVAL = "pending_user_approval";
    public const string USER_DECLINED = "user_declined";
    public const string USER_APPROVED = "user_approved";
    public const string REMOTE_SUPPORT_CALL = "go_to_call";

    private void SetNotificationText(string _text)
    {
        // Workaround to drop the trailing "by userID" from the notification text
        if (ApplicationConfig.isHPBuild)
        {
            _text = _text.Split(new[] { "by" }, System.StringSplitOptions.None)[0];
        }

        text.text = _text;
    }

    public void Set(NotificationData data, NotificationsManager manager = null)
    {
        this.data = data;
        id = data._id;
        titleText.text = data.Header;
        SetNotificationText(data.Description);
        // CreatedIn is converted to local time and printed in the default culture format.
        dateText.text = data.CreatedIn.ToLocalTime().ToString();
        btnText.text = "";
        if(manager != null)
        {
            this.manager = manager;
        }
        SetActionFromData();

        // Read state is the inverse of IsUnread, and it is not sent anywhere at this point.
        setRead(!data.IsUnread);
    }
    private void openProcedureAction(string procedureId)
    {
        Debug.Log("Notification Opening Procedure " + procedureId);
        DeepLinkManager.Instance.doViewProcedure(procedureId, ApplicationConfig.ActiveDomain, ApplicationConfig.ServerEndPoint);

    }
    private void openTaskAction(string taskId)
    {
        Debug.Log("Notification Opening Task " + taskId);
        // Fetches the task by identifier and then opens it; on failure it only logs an error.
        TasksNetworkManager.GetTask(new TaskData{ TaskDataIdentifier = taskId } ).Then((taskData) =>
        {
            TaskController.Instance.Open(taskData);
        }).Fail(() => 
        {
            Debug.LogError("Notification failed to get task data for " + taskId);
        }); 
    }
    private void openProjectAction(string projId)
    {
        Debug.Log("Notification Opening project " + projId);
        // There is no failure handler, so a failed request opens nothing.
        ProjectNetworkManager.GetProject(projId).Then((project) =>
        {
            ProjectUIManager.Instance.LoadProject(project, true);
        });
    }
    void SetActionFromData()
    {
        // Category DOMAIN opens the domain users web page, or the project for NEW_COLLABORATOR,
        // while action GO_TO_CONNECTED opens a procedure or a task by ConnectedTo; anything else
        // leaves the action null.
        UnityEngine.Events.UnityAction action = null;
        if (data.Category == DOMAIN)
        {
            if (data.Type != NEW_COLLABORATOR)
            {
                action = delegate
                {
                    Application.OpenURL("https://" + ApplicationConfig.ActiveDomain + "." + ApplicationConfig.ServerEndPoint.Replace("https://", "").Replace("api.", "") + "/domain-users");
                };
            }
            else
            {
                action = delegate
                {
                    openProjectAction(data.ConnectedTo);
                };
            }
        }
        if (data.Action == GO_TO_CONNECTED)
        {
            if (data.Category == PROCEDURE)
            {
                action = delegate
                {
                    openProcedureAction(data.ConnectedTo);
                };
            }
            else if (data.Category == TASK)
            {
                action = delegate
                {
                    openTaskAction(data.ConnectedTo);
                };
            } 
        }
        // The close step is appended after the chosen action so both run in order on click, and
        // rows with no action hide their button.
        if(!(action is null))
        {
            btnAction = action;
            btnAction += () =>
            {
                manager.OpenWindow(false);
            };
        }
        else
        {
            btnContainer.SetActive(false);
        }
    }

    
    public void onBtnClick()
    {
        if(!isRead)
        {
            // An unread row is marked read locally, in the manager and on the server before the
            // action runs.
            setRead(true, send: true);
        }
        btnAction?.Invoke();
    }

    public void setRead(bool isRead, bool send = false)
    {
        this.isRead = isRead;
        bg.color = isRead ? readClr : unReadClr;
        // Option 0 of the dropdown is the toggle, and its label offers the opposite of the current
        // state.
        dropDown.optionDataList.options[0].text = "Mark " + (isRead ? "Unread" : "Read");
        if (send)
        {
            // The manager is updated at once, before the server replies; a failed reply is only
            // logged and not rolled back.
            manager.OnNotificationReadChanged(id, isRead);

            NotificationsNetworkManager.SetRead(id, isRead).Then(
                delegate (bool res)
                {
                    if (!res)
                    {
                        Debug.LogError("setRead failed");
                    }
                }).Fail(
                delegate (object res)
                {
                    Debug.LogError("setRead error");
                });
        }
    }
    public void deleteNotification()
    {
        // The server delete is not awaited, and the row is removed from the manager right away.
        NotificationsNetworkManager.Delete(id);
        manager.OnNotificationDeleted(id);
    }

    /// <summary>
    /// Option 0 toggles read and 1 deletes; -1 is ignored quietly, and any other index logs an
    /// error.
    /// </summary>
    public void OnDropDown(int opt)
    {
        if(opt == 0)
        {
            setRead(!isRead, send: true);
        }
        else if(opt == 1)
        {
            deleteNotification();
        }
        else if(opt != -1)
        {
            Debug.LogError("Notification dropdown unkown option " + opt);
        }
    }
}
