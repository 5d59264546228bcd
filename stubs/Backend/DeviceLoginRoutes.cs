// Stand-in for the company backend's QR sign-in route: the headset's PIN sign-in after it scanned a
// QR code (the remote device login's routes are UserRoutes').
// Callers: LoginNetworkManager (LoginQrPinController).
// The QR codes come from the web portal, which is not served here: the store's "qrLogins" hold
// {Token, UserId} (a user's PIN is the user's "Pin").
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class DeviceLoginRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "users/get-temp-token-by-qr", GetTempTokenByQr, true);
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
    }
}
