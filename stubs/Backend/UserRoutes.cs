// Stand-in for the company backend's users routes: sign-in (get-domains, login, the guest login),
// sign-up (create-pending-user, verify, Register, the e-mail validation link), a device's sign-in
// with a code another signed-in device confirms (RemoteDeviceLogin), and the user lists and
// presence the app reads.
// Callers: LoginNetworkManager (LoginManager, RegisteManager, VerifyMailScreen, SwitchWorkspacePanel),
// UserNetworkManager (both copies), PostLoginManager, AllowGatherDataPopup,
// NotificationCardItemViewsHolder, SelectInvitedUsersPanelViewer (the user search), ContactsManager,
// CheckListItemData (GetMany), CollaboratorListItem and Conversation (GetUserById), the too-many-devices
// panel (DisconnectDevice; a user's optional DeviceLimit makes the login refuse one more device),
// DeepLinkManager (the e-mail validation link, the workspace invitation link's GetInviteEmail).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class UserRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "users/get-domains", GetDomains, true);
            host.Map("POST", "users/login", Login, true);
            host.Map("POST", "users/login-as-guest", LoginAsGuest, true);
            host.Map("POST", "users/get-sso-login-url", call => Reply.Error(533, "No SSO for this e-mail"), true);
            host.Map("POST", "users/create-pending-user", CreatePendingUser, true);
            host.Map("POST", "users/verify", Verify, true);
            host.Map("POST", "users/Register", Register, true);
            host.Map("POST", "users/resetPassword", ResetPassword, true);
            host.Map("POST", "users/{ws}/GetUser", GetUser, true);
            host.Map("POST", "users/create-device-login", CreateDeviceLogin, true);
            host.Map("POST", "users/get-device-token", GetDeviceToken, true);
            host.Map("POST", "users/{ws}/confirm-device-login", ConfirmDeviceLogin);
            host.Map("PUT", "users/{ws}/update-login-date", call => Touch(call, "LastLoginDate"));
            host.Map("PUT", "users/update-online", call => Touch(call, "LastOnline"));
            host.Map("POST", "users/get-online-users", GetOnlineUsers);
            host.Map("PUT", "users/update-user-allow-performance-data", AllowPerformanceData);
            host.Map("GET", "users/{ws}/GetCurrentUser", call => Reply.Json(call.Store.Public(call.User, call["ws"])));
            host.Map("GET", "users/{ws}/GetAllDomainUsers", call => Reply.Json(new JArray(call.Store.Members(call["ws"]))));
            host.Map("GET", "users/{ws}/get-users/{max}/{page}", GetUsersPage);
            host.Map("POST", "users/{ws}/get-users-with-search", SearchUsersPage);
            host.Map("POST", "users/{ws}/GetManyUsers", GetManyUsers);
            host.Map("GET", "users/{ws}/GetUserById/{id}", GetUserById);
            host.Map("GET", "TaskManagement/{ws}/{name}/SearchUser", SearchUser);
            host.Map("POST", "users/{ws}/{userId}/dataPoll", DataPoll);
            host.Map("POST", "users/{ws}/DisconnectMyDevice", DisconnectMyDevice);
            host.Map("POST", "users/DisconnectDevice", DisconnectDevice, true);
        }

        /// <summary>The e-mail validation link's route, mapped after every other group's: its path
        /// (users/{ws}/{id}) would take any other POST of that shape.</summary>
        public static void MapLast(BackendHost host)
        {
            host.Map("GET", "users/{ws}/GetInviteEmail/{validationId}", GetInviteEmail, true);
            host.Map("POST", "users/{ws}/{validationId}", ValidateEmail, true);
        }

        /// <summary>The user whose e-mail and password the body holds; else the session's user when
        /// the body names no password (a workspace switch); else the refusal the login shows.</summary>
        private static Reply Authenticate(Call call, out JObject user)
        {
            JObject body = call.Object;
            string email = (string)body["email"];
            string password = (string)body["password"];
            user = null;
            if (string.IsNullOrEmpty(password))
            {
                if (call.User != null && (string.IsNullOrEmpty(email) || Store.Is(call.User, "Email", email)))
                {
                    user = call.User;
                    return null;
                }
                return string.IsNullOrEmpty(email) ? Reply.Error(401, "Unauthorized") : Reply.Error(533, "Wrong e-mail or password");
            }
            user = call.Store.UserByEmail(email);
            if (user == null)
            {
                return Reply.Error(532, "User does not exist");
            }
            if ((string)user["Password"] != password)
            {
                user = null;
                return Reply.Error(533, "Wrong e-mail or password");
            }
            return null;
        }

        private static Reply GetDomains(Call call)
        {
            JObject user;
            Reply refused = Authenticate(call, out user);
            if (refused != null)
            {
                return refused;
            }
            var list = new JArray();
            foreach (JProperty domain in ((JObject)user["Domains"]).Properties())
            {
                JObject workspace = call.Store.Workspace(domain.Name);
                list.Add(new JObject
                {
                    ["Workspace"] = domain.Name,
                    ["WorkspaceDisplayedName"] = (string)workspace?["WorkspaceDisplayedName"] ?? domain.Name,
                    ["Statues"] = (int)(domain.Value["Statues"] ?? 0)
                });
            }
            return Reply.Json(new JObject { ["domainsDisplayedNames"] = list });
        }

        /// <summary>With an e-mail and password, a new session in the body's domain; without them,
        /// the token's session moved to that domain. A new domain is made with its owner.</summary>
        private static Reply Login(Call call)
        {
            JObject user;
            Reply refused = Authenticate(call, out user);
            if (refused != null)
            {
                return refused;
            }
            JObject body = call.Object;
            string domain = (string)body["domain"];
            if (string.IsNullOrEmpty(domain))
            {
                domain = (string)call.Session?["Workspace"];
            }
            if ((bool)(body["isNewDomain"] ?? false))
            {
                Reply made = WorkspaceRoutes.Create(call.Store, domain, user);
                if (made != null)
                {
                    return made;
                }
            }
            if (string.IsNullOrEmpty(domain) || !call.Store.IsMember(user, domain))
            {
                return Reply.Error(533, "Not a member of workspace " + domain);
            }
            string token;
            if (string.IsNullOrEmpty((string)body["password"]))
            {
                token = call.Token;
                call.Session["Workspace"] = domain;
            }
            else
            {
                // A user with a DeviceLimit signs in on no more devices than that: the login answers
                // 429 with the devices' sessions, one of which DisconnectDevice ends.
                var devices = call.Store.All("sessions").Where(session => Store.Is(session, "UserId", (string)user["_id"])).ToList();
                if (user["DeviceLimit"] != null && devices.Count >= (int)user["DeviceLimit"])
                {
                    var list = new JArray(devices.Select(session => new JObject
                    {
                        ["DeviceIdentifier"] = session["DeviceId"], ["LastLoginDate"] = session["Started"], ["IP"] = "127.0.0.1", ["DeviceType"] = session["DeviceType"]
                    }));
                    Reply tooMany = Reply.Json(new JObject { ["connectionsList"] = list });
                    tooMany.Status = 429;
                    return tooMany;
                }
                token = call.Store.NewSession(user, domain);
                JObject started = call.Store.Session(token);
                started["DeviceId"] = call.Request.Headers["deviceId"];
                started["DeviceType"] = body["deviceType"];
            }
            if (body["deviceType"] != null)
            {
                user["deviceType"] = body["deviceType"];
            }
            Reply reply = Reply.Json(new JObject { ["user"] = call.Store.Public(user, domain) });
            reply.Headers["token"] = token;
            return reply;
        }

        /// <summary>A guest of the config's guest workspace, with a session of its own.</summary>
        private static Reply LoginAsGuest(Call call)
        {
            string workspace = (string)call.Store.Data["config"]?["guestWorkspace"];
            if (string.IsNullOrEmpty(workspace) || call.Store.Workspace(workspace) == null)
            {
                return Reply.Error(534, "No guest workspace");
            }
            var guest = new JObject
            {
                ["_id"] = Store.NewId(),
                ["Name"] = "Guest",
                ["Email"] = "",
                ["IsGuest"] = true,
                ["Workspace"] = workspace,
                ["Domains"] = new JObject { [workspace] = new JObject { ["IsWorkspaceOwner"] = false, ["Statues"] = 0 } }
            };
            call.Store.Add("users", guest);
            return Reply.Json(new JObject { ["GuestUser"] = call.Store.Public(guest, workspace), ["Workspace"] = workspace, ["Token"] = call.Store.NewSession(guest, workspace) });
        }

        /// <summary>Keeps the sign-up until its e-mail is verified; the code the server would mail
        /// goes to the log.</summary>
        private static Reply CreatePendingUser(Call call)
        {
            JObject body = call.Object;
            string email = ((string)body["email"] ?? "").Trim().ToLowerInvariant();
            if (email.Length == 0 || string.IsNullOrEmpty((string)body["password"]))
            {
                return Reply.Error(534, "E-mail and password are needed");
            }
            if (call.Store.UserByEmail(email) != null)
            {
                return Reply.Error(531, "User exists");
            }
            body["email"] = email;
            body["verificationCode"] = new Random().Next(100000, 1000000).ToString();
            call.Store.Put("pending", "email", body);
            call.Host.Log?.Invoke("Verification code for " + email + ": " + body["verificationCode"]);
            return Reply.Ok();
        }

        private static Reply Verify(Call call)
        {
            JObject pending = call.Store.Find("pending", p => Store.Is(p, "email", (string)call.Object["email"]));
            if (pending == null)
            {
                return Reply.Error(532, "No sign-up for this e-mail");
            }
            if ((string)pending["verificationCode"] != (string)call.Object["verificationCode"])
            {
                return Reply.Error(533, "Wrong verification code");
            }
            pending["Verified"] = true;
            return Reply.Json(new JObject { ["domainsDisplayedNames"] = new JArray() });
        }

        /// <summary>Makes the user, a member of the body's domain (its owner when the domain is new),
        /// and answers the user with a session token.</summary>
        private static Reply Register(Call call)
        {
            JObject body = call.Object;
            string email = ((string)body["email"] ?? "").Trim().ToLowerInvariant();
            string domain = (string)body["domain"];
            bool isNew = (bool)(body["isNewDomain"] ?? false);
            if (email.Length == 0 || string.IsNullOrEmpty((string)body["password"]) || string.IsNullOrEmpty(domain))
            {
                return Reply.Error(534, "E-mail, password and workspace are needed");
            }
            if (call.Store.UserByEmail(email) != null)
            {
                return Reply.Error(531, "User exists");
            }
            if (!isNew && call.Store.Workspace(domain) == null)
            {
                return Reply.Error(532, "No workspace " + domain);
            }
            var user = new JObject
            {
                ["_id"] = Store.NewId(),
                ["Name"] = body["firstName"],
                ["LastName"] = body["lastName"],
                ["Email"] = email,
                ["Password"] = body["password"],
                ["Workspace"] = domain,
                ["deviceType"] = body["deviceType"],
                ["DeviceGuid"] = body["deviceId"],
                ["Domains"] = new JObject { [domain] = new JObject { ["IsWorkspaceOwner"] = false, ["Statues"] = 0 } }
            };
            if (isNew)
            {
                Reply made = WorkspaceRoutes.Create(call.Store, domain, user);
                if (made != null)
                {
                    return made;
                }
            }
            call.Store.Add("users", user);
            call.Store.Remove("pending", p => Store.Is(p, "email", email));
            Reply reply = Reply.Json(Store.Public(user));
            reply.Headers["token"] = call.Store.NewSession(user, domain);
            return reply;
        }

        private static Reply ResetPassword(Call call)
        {
            string email = (string)call.Object["email"];
            if (call.Store.UserByEmail(email) == null)
            {
                return Reply.Error(532, "User does not exist");
            }
            call.Host.Log?.Invoke("Password reset mail for " + email);
            return Reply.Ok();
        }

        private static Reply GetUser(Call call)
        {
            JObject user = call.Store.UserByEmail((string)call.Object["Email"]);
            return user == null || !call.Store.IsMember(user, call["ws"]) ? Reply.Error(532, "User does not exist") : Reply.Json(Store.Public(user));
        }

        private static Reply Touch(Call call, string field)
        {
            call.User[field] = Store.Now();
            return Reply.Ok();
        }

        /// <summary>Each asked id's last update-online time; users never seen are left out.</summary>
        private static Reply GetOnlineUsers(Call call)
        {
            var answer = new JObject();
            foreach (string id in (call.Json as JArray ?? new JArray()).Select(id => (string)id))
            {
                JObject user = call.Store.UserById(id);
                if (user?["LastOnline"] != null)
                {
                    answer[id] = user["LastOnline"];
                }
            }
            return Reply.Json(answer);
        }

        /// <summary>The e-mail validation the server mailed ("validations": _id, Workspace, Email)
        /// is marked done; 532 for an unknown one.</summary>
        private static Reply ValidateEmail(Call call)
        {
            JObject validation = call.Store.Find("validations", record => Store.Is(record, "_id", call["validationId"]) && Store.Is(record, "Workspace", call["ws"]));
            if (validation == null)
            {
                return Reply.Error(532, "No validation " + call["validationId"]);
            }
            validation["Validated"] = true;
            return Reply.Ok();
        }

        /// <summary>The e-mail an invitation was sent to, and whether a user of that e-mail stands already.</summary>
        private static Reply GetInviteEmail(Call call)
        {
            JObject invitation = call.Store.Find("validations", record => Store.Is(record, "_id", call["validationId"]) && Store.Is(record, "Workspace", call["ws"]));
            if (invitation == null)
            {
                return Reply.Error(532, "No invitation " + call["validationId"]);
            }
            string email = (string)invitation["Email"];
            return Reply.Json(new JObject { ["email"] = email, ["isUser"] = call.Store.UserByEmail(email) != null });
        }

        private static Reply AllowPerformanceData(Call call)
        {
            call.User["AllowPerformanceData"] = call.Object["allowPerformanceData"];
            return Reply.Ok();
        }

        /// <summary>Page 1 is the first maxCount members.</summary>
        private static Reply GetUsersPage(Call call)
        {
            int max = int.Parse(call["max"]);
            int page = Math.Max(1, int.Parse(call["page"]));
            return Reply.Json(new JArray(call.Store.Members(call["ws"]).Skip((page - 1) * max).Take(max)));
        }

        private static Reply SearchUser(Call call)
        {
            return Reply.Json(new JArray(Search(call, call["name"])));
        }

        /// <summary>The members whose e-mail or name holds the text (any case).</summary>
        private static System.Collections.Generic.IEnumerable<JObject> Search(Call call, string text)
        {
            text = (text ?? "").ToLowerInvariant();
            return call.Store.Members(call["ws"]).Where(user =>
                ((string)user["Email"] + " " + (string)user["Name"] + " " + (string)user["LastName"]).ToLowerInvariant().Contains(text));
        }

        /// <summary>Page pageNumber (from 0) of pageSize members found by searchStr, ignoredIds left out.</summary>
        private static Reply SearchUsersPage(Call call)
        {
            JObject body = call.Object;
            var ignored = (body["ignoredIds"] as JArray ?? new JArray()).Select(id => (string)id).ToList();
            int size = (int)(body["pageSize"] ?? 0);
            return Reply.Json(new JArray(Search(call, (string)body["searchStr"]).Where(user => !ignored.Contains((string)user["_id"]))
                .Skip(Math.Max(0, (int)(body["pageNumber"] ?? 0)) * size).Take(size)));
        }

        /// <summary>The members with the body's ids; ids of no member are left out.</summary>
        private static Reply GetManyUsers(Call call)
        {
            var ids = (call.Json as JArray ?? new JArray()).Select(id => (string)id).ToList();
            return Reply.Json(new JArray(call.Store.Members(call["ws"]).Where(user => ids.Contains((string)user["_id"]))));
        }

        private static Reply GetUserById(Call call)
        {
            JObject user = call.Store.Members(call["ws"]).FirstOrDefault(member => Store.Is(member, "_id", call["id"]));
            return user == null ? Reply.Error(532, "User does not exist") : Reply.Json(user);
        }

        /// <summary>A code for a device to sign in with: a user signed in elsewhere (the device-login
        /// page) confirms it for a workspace, then the device's poll gets a session.</summary>
        private static Reply CreateDeviceLogin(Call call)
        {
            string code = new Random().Next(100000, 1000000).ToString();
            call.Store.Add("deviceLogins", new JObject { ["code"] = code, ["deviceType"] = call.Object["deviceType"], ["Date"] = Store.Now() });
            return Reply.Json(new JObject { ["code"] = code });
        }

        private static Reply ConfirmDeviceLogin(Call call)
        {
            JObject login = call.Store.Find("deviceLogins", l => Store.Is(l, "code", (string)call.Object["code"]));
            if (login == null)
            {
                return Reply.Error(532, "No device code " + call.Object["code"]);
            }
            login["UserId"] = call.User["_id"];
            login["Workspace"] = call["ws"];
            return Reply.Ok();
        }

        /// <summary>533 until the code is confirmed; then the device's session, once.</summary>
        private static Reply GetDeviceToken(Call call)
        {
            JObject login = call.Store.Find("deviceLogins", l => Store.Is(l, "code", (string)call.Object["code"]));
            if (login == null)
            {
                return Reply.Error(532, "No device code " + call.Object["code"]);
            }
            if (login["UserId"] == null)
            {
                return Reply.Error(533, "Not confirmed yet");
            }
            login.Remove();
            JObject user = call.Store.UserById((string)login["UserId"]);
            string workspace = (string)login["Workspace"];
            return Reply.Json(new JObject
            {
                ["token"] = call.Store.NewSession(user, workspace),
                ["workspace"] = workspace,
                ["workspaceDisplayName"] = (string)call.Store.Workspace(workspace)?["WorkspaceDisplayedName"] ?? workspace,
                ["user"] = call.Store.Public(user, workspace)
            });
        }

        /// <summary>The poll asks the device to disconnect when its session was marked Disconnected
        /// (from the workspace's device panel); a removed session no longer answers.</summary>
        private static Reply DataPoll(Call call)
        {
            return Reply.Json(new JObject { ["dataUpdateId"] = call.Session["Started"], ["forceDisconnect"] = call.Session["Disconnected"] ?? false });
        }

        /// <summary>Ends the user's device session at deviceIndex of the list a refused login answered.</summary>
        private static Reply DisconnectDevice(Call call)
        {
            JObject user;
            Reply refused = Authenticate(call, out user);
            if (refused != null)
            {
                return refused;
            }
            var devices = call.Store.All("sessions").Where(session => Store.Is(session, "UserId", (string)user["_id"])).ToList();
            int index = (int?)call.Object["deviceIndex"] ?? -1;
            if (index < 0 || index >= devices.Count)
            {
                return Reply.Error(532, "No device " + index);
            }
            devices[index].Remove();
            return Reply.Ok();
        }

        private static Reply DisconnectMyDevice(Call call)
        {
            call.Session.Remove();
            return Reply.Ok();
        }
    }
}
