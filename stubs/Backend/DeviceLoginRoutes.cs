// Stand-in for the company backend's device sign-in routes: the headset's PIN sign-in after it
// scanned a QR code, and the remote device login that a device polls until a user confirms its code.
// Callers: LoginNetworkManager (LoginQrPinController, RemoteDeviceLogin).
// The QR codes and the confirmations come from the web portal, which is not served here: the store's
// "qrLogins" hold {Token, UserId} (a user's PIN is the user's "Pin"), and a confirmed "deviceLogins"
// record gets the UserId and Workspace of the user who confirmed it.
using System;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class DeviceLoginRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "users/get-temp-token-by-qr", GetTempTokenByQr, true);
            host.Map("POST", "users/create-device-login", CreateDeviceLogin, true);
            host.Map("POST", "users/get-device-token", GetDeviceToken, true);
        }

        /// <summary>A session of the QR code's user when the PIN is that user's; else the refusal,
        /// with the message the device shows.</summary>
        private static Reply GetTempTokenByQr(Call call)
        {
            JObject qr = call.Store.Find("qrLogins", login => Store.Is(login, "Token", (string)call.Object["qrToken"]));
            JObject user = qr == null ? null : call.Store.UserById((string)qr["UserId"]);
            if (user == null)
            {
                return Refuse("This QR code is not valid any more");
            }
            if ((string)user["Pin"] != (string)call.Object["qrCode"])
            {
                return Refuse("Wrong PIN");
            }
            return Reply.Json(new JObject { ["tempToken"] = call.Store.NewSession(user, (string)user["Workspace"]) });
        }

        private static Reply Refuse(string message)
        {
            Reply reply = Reply.Json(new JObject { ["errorMessage"] = message });
            reply.Status = 533;
            return reply;
        }

        /// <summary>A new code for the device to show and poll with.</summary>
        private static Reply CreateDeviceLogin(Call call)
        {
            string code = new Random().Next(100000, 1000000).ToString();
            call.Store.Add("deviceLogins", new JObject { ["Code"] = code, ["DeviceType"] = call.Object["deviceType"], ["Created"] = Store.Now() });
            return Reply.Json(new JObject { ["code"] = code });
        }

        /// <summary>533 until a user confirmed the code; then a session of that user in the workspace
        /// confirmed, once.</summary>
        private static Reply GetDeviceToken(Call call)
        {
            string code = (string)call.Object["code"];
            JObject login = call.Store.Find("deviceLogins", record => Store.Is(record, "Code", code));
            JObject user = login == null ? null : call.Store.UserById((string)login["UserId"]);
            if (user == null)
            {
                return Reply.Error(533, "Not confirmed yet");
            }
            string workspace = (string)login["Workspace"];
            call.Store.Remove("deviceLogins", record => Store.Is(record, "Code", code));
            return Reply.Json(new JObject
            {
                ["token"] = call.Store.NewSession(user, workspace),
                ["workspace"] = workspace,
                ["workspaceDisplayName"] = (string)call.Store.Workspace(workspace)?["WorkspaceDisplayedName"] ?? workspace,
                ["user"] = call.Store.Public(user, workspace)
            });
        }
    }
}
