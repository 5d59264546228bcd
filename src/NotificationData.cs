using System;
using Newtonsoft.Json.Linq;
using OneSignalSDK.Notifications;

/// <summary>
/// One notification of the user's list, as the server lists them and as a push carries it: the
/// push's title and body are its header and text, the data the push carries holds the rest
/// (id, category, type, action, connected item, unread flag).
/// </summary>
[Serializable]
public class NotificationData
{
    public string _id;
    public string Header;
    public string Description;
    public string Category;
    public string Type;
    public string Action;
    public string ConnectedTo;
    public bool IsUnread;
    public DateTime CreatedIn;

    public static explicit operator NotificationData(NotificationWillDisplayEventArgs args) => FromPush(args.Notification);

    public static explicit operator NotificationData(NotificationClickEventArgs args) => FromPush(args.Notification);

    /// <summary>
    /// A push that carries no creation time is dated when it arrives.
    /// </summary>
    private static NotificationData FromPush(INotification notification)
    {
        NotificationData data = notification.AdditionalData == null
                                ? new NotificationData()
                                : JObject.FromObject(notification.AdditionalData).ToObject<NotificationData>();
        data.Header = notification.Title;
        data.Description = notification.Body;
        if (data.CreatedIn == default)
        {
            data.CreatedIn = DateTime.UtcNow;
        }
        return data;
    }
}
