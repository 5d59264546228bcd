// Stand-in for the company backend's notification routes (notifications/*): each user's
// notifications of a workspace, read flags and deletion. The server makes them itself (a task
// assigned, an item published, a call) or takes them from the seed.
// Callers: NotificationsNetworkManager (NotificationsManager, NotificationMessage, CallNotificationService).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class NotificationRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("GET", "notifications/{ws}/GetAllDomainNotifications", call => Reply.Json(new JArray(Mine(call).Reverse())));
            host.Map("PUT", "notifications/{ws}/UpdateUnreadAll", SetAllUnread);
            host.Map("PUT", "notifications/{ws}/{id}/UpdateUnread", SetUnread);
            host.Map("POST", "notifications/{ws}/SendCallNotification", call => CallNotification(call, "call", "Incoming call", " is calling you"));
            host.Map("POST", "notifications/{ws}/SendMissedCallNotification", call => CallNotification(call, "missed_call", "Missed call", " called you"));
            host.Map("DELETE", "notifications/{ws}/AllDomain", call =>
            {
                call.Store.Remove("notifications", n => IsMine(call, n));
                return Reply.Ok();
            });
            host.Map("DELETE", "notifications/{ws}/{id}", call => Deleted(call.Store.Remove("notifications", n => IsMine(call, n) && Store.Is(n, "_id", call["id"]))));
        }

        /// <summary>Adds a notification of the user in the workspace that opens the connected item.</summary>
        public static void Notify(Store store, string userId, string workspace, string category, string type, string header, string description, string connectedTo)
        {
            store.Add("notifications", new JObject
            {
                ["_id"] = Store.NewId(),
                ["UserId"] = userId,
                ["Workspace"] = workspace,
                ["Header"] = header,
                ["Description"] = description,
                ["Category"] = category,
                ["Type"] = type,
                ["Action"] = "go_to_connected",
                ["ConnectedTo"] = connectedTo,
                ["IsUnread"] = true,
                ["CreatedIn"] = Store.Now()
            });
        }

        /// <summary>Tells the receiver (a member's id, or with isDeviceCall the device's number) of
        /// the caller's call; a device's notification is kept under its number.</summary>
        private static Reply CallNotification(Call call, string type, string header, string text)
        {
            JObject body = call.Object;
            string receiver = (string)body["receiverId"];
            bool isDevice = (bool)(body["isDeviceCall"] ?? false);
            if (!isDevice && !call.Store.Members(call["ws"]).Any(member => Store.Is(member, "_id", receiver)))
            {
                return Reply.Error(532, "No user " + receiver);
            }
            Notify(call.Store, isDevice ? null : receiver, call["ws"], "remote_support", type, header, body["caller"] + text, (string)call.User["_id"]);
            if (isDevice)
            {
                call.Store.List("notifications").Last["DeviceId"] = receiver;
            }
            return Reply.Ok();
        }

        private static bool IsMine(Call call, JObject notification)
        {
            return Store.Is(notification, "UserId", (string)call.User["_id"]) && Store.Is(notification, "Workspace", call["ws"]);
        }

        private static System.Collections.Generic.IEnumerable<JObject> Mine(Call call)
        {
            return call.Store.All("notifications").Where(n => IsMine(call, n));
        }

        private static Reply SetUnread(Call call)
        {
            JObject notification = Mine(call).FirstOrDefault(n => Store.Is(n, "_id", call["id"]));
            if (notification == null)
            {
                return Reply.Error(532, "No notification " + call["id"]);
            }
            notification["IsUnread"] = (bool)(call.Object["isUnread"] ?? false);
            return Reply.Ok();
        }

        private static Reply SetAllUnread(Call call)
        {
            foreach (JObject notification in Mine(call))
            {
                notification["IsUnread"] = (bool)(call.Object["isUnread"] ?? false);
            }
            return Reply.Ok();
        }

        private static Reply Deleted(int count)
        {
            return count == 0 ? Reply.Error(532, "No notification") : Reply.Ok();
        }
    }
}
