// Stand-in for OneSignal's notifications API (OneSignalSDK.Notifications): push notifications reach
// a device only through OneSignal's service, so none arrives here unless a test raises one
// (RaiseForegroundWillDisplay, RaiseClicked). Permission is a held value: no prompt is shown, and
// RequestPermissionAsync answers with the value PermissionAnswer holds (false unless a test sets it).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OneSignalSDK.Notifications
{
    /// <summary>A push notification as OneSignal delivers it.</summary>
    public interface INotification
    {
        string NotificationId { get; }

        string Title { get; }

        string Body { get; }

        /// <summary>The data the sender attached.</summary>
        Dictionary<string, object> AdditionalData { get; }
    }

    /// <summary>A notification made by a test.</summary>
    public sealed class Notification : INotification
    {
        public string NotificationId { get; set; } = Guid.NewGuid().ToString();

        public string Title { get; set; }

        public string Body { get; set; }

        public Dictionary<string, object> AdditionalData { get; set; } = new Dictionary<string, object>();
    }

    public class NotificationWillDisplayEventArgs : EventArgs
    {
        public NotificationWillDisplayEventArgs(INotification notification)
        {
            Notification = notification;
        }

        public INotification Notification { get; private set; }

        /// <summary>True once PreventDefault was called: the system shows no banner.</summary>
        public bool IsDefaultPrevented { get; private set; }

        public void PreventDefault()
        {
            IsDefaultPrevented = true;
        }
    }

    public class NotificationClickEventArgs : EventArgs
    {
        public NotificationClickEventArgs(INotification notification)
        {
            Notification = notification;
        }

        public INotification Notification { get; private set; }
    }

    public sealed class NotificationsManager
    {
        public event EventHandler<NotificationWillDisplayEventArgs> ForegroundWillDisplay;

        public event EventHandler<NotificationClickEventArgs> Clicked;

        /// <summary>Whether the user allowed notifications.</summary>
        public bool Permission { get; set; }

        /// <summary>Whether asking for permission would show a prompt.</summary>
        public bool CanRequestPermission { get; set; } = true;

        /// <summary>The user's answer to the next permission prompt (set by a test).</summary>
        public bool PermissionAnswer { get; set; }

        public Task<bool> RequestPermissionAsync(bool fallbackToSettings)
        {
            if (CanRequestPermission)
            {
                Permission = PermissionAnswer;
                CanRequestPermission = false;
            }
            return Task.FromResult(Permission);
        }

        /// <summary>A notification arrives while the application is in front.</summary>
        public NotificationWillDisplayEventArgs RaiseForegroundWillDisplay(INotification notification)
        {
            var args = new NotificationWillDisplayEventArgs(notification);
            ForegroundWillDisplay?.Invoke(this, args);
            return args;
        }

        /// <summary>The user taps a notification.</summary>
        public void RaiseClicked(INotification notification)
        {
            Clicked?.Invoke(this, new NotificationClickEventArgs(notification));
        }
    }
}
