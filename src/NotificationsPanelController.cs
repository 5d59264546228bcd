/*
 * Drives the notifications panel: Start wires the viewer's close, filter and more-options events
 * to calls on the notifications manager. The unread count is pushed to the top bar and the pages
 * controller every 120 seconds, whenever the manager reports an unread-count change, and after
 * each bulk action from the context menu.
 */
using System;
using UnityEngine;
using SELVEVIK.ContextMenu;

public class NotificationsPanelController : FrontlineUIController
{
    [SerializeField] private NotificationsManager manager;
    private Viewer<bool, NotificationsPanelEvents> panelViewer;
    private TopBarController topBarController;

    /// <summary>
    /// Mode numbers passed to the manager's SetMode.
    /// </summary>
    private const int SHOW_ALL_MODE = 0;
    private const int SHOW_UNREAD_MODE = 1;
    private const int SHOW_READ_MODE = 2;

    public event Action OnPanelClose;

    void Start()
    {
        panelViewer = GetViewer<NotificationsPanelViewer>();

        var events = panelViewer.GetEvents();
        events.OnCloseClicked += ClosePanel;
        events.OnShowAll += ShowAllNotifications;
        events.OnShowRead += ShowReadNotifications;
        events.OnShowUnread += ShowUnreadNotifications;
        events.OnMoreOptionsClicked += CreateMoreOptionsContextMenu;

        // The panel starts closed, which also raises OnPanelClose.
        ClosePanel();

        // Fetched before the repeating refresh starts, because the refresh reads it.
        topBarController = GetController<TopBarController>();

        // First run with no delay, then every 120 seconds.
        InvokeRepeating(nameof(UpdateUnreadNotificationsNumber), 0f, 120);
        // The count argument is ignored; the number is re-read from the manager.
        manager.onNotificationsUnreadCountChange.AddListener(count => UpdateUnreadNotificationsNumber());

    }

    private void ShowUnreadNotifications()
    {
        manager.SetMode(SHOW_UNREAD_MODE);
    }

    private void ShowReadNotifications()
    {
        manager.SetMode(SHOW_READ_MODE);
    }

    private void ShowAllNotifications()
    {
        manager.SetMode(SHOW_ALL_MODE);
    }

    /// <summary>
    /// Method to close notifications panel
    /// </summary>
    public void ClosePanel()
    {
        PopupWindowsManager.CloseNotificationsPanel();
        OnPanelClose?.Invoke();
    }

    public void OpenPanel()
    {
        PopupWindowsManager.OpenNotificationsPanel();
    }

    public void CreateMoreOptionsContextMenu(bool isMenuOpen)
    {
        // if menu was closed close current menu
        if (!isMenuOpen)
        {
            SingletonMonoBehavior<FrontlineContextMenuManager>.Instance.CloseContextMenu();
            return;
        }

        // Captured when the menu opens, while the label lambda re-reads the live value each time
        // it is drawn.
        var canMarkAllAsUnread = manager.CanMarkAllAsUnread;
        ContextMenuItemData markAllReadUnreadOption = new ContextMenuItemData
        {
            Text = () => { return manager.CanMarkAllAsUnread ? "Mark all as Unread" : "Mark all as Read"; },
            Callback = () =>
            {
                // Marks all as read when unread marking was not possible at open time, and all as
                // unread otherwise.
                manager.SetAllRead(!canMarkAllAsUnread);
                UpdateUnreadNotificationsNumber();
            }
        };

        ContextMenuItemData deleteAllOption = new ContextMenuItemData
        {
            Text = () => { return "Delete all notifications"; },
            Callback = () =>
            {
                manager.DeleteAllNotifications(true);
                UpdateUnreadNotificationsNumber();
            }
        };

        // Delete all is offered only when notifications exist; the read/unread toggle is always
        // offered.
        if (manager.HasNotifications)
        {
            FrontlineContextMenuManager.OpenContextMenu(new ContextMenuItemData[]
                {markAllReadUnreadOption, deleteAllOption});
        }
        else
        {
            FrontlineContextMenuManager.OpenContextMenu(new ContextMenuItemData[]
                {markAllReadUnreadOption});
        }
    }

    private void UpdateUnreadNotificationsNumber()
    {
        // Both views get the same count from the manager.
        topBarController.UpdateUnreadNotificationsNumber(manager.NUnreadMessages);
        GetController<PagesController>().UpdateUnreadNotificationsNumber(manager.NUnreadMessages);
    }
}
