// Stand-in for the company backend's workspace (domain) and config routes: the app config, a
// workspace's config, display name and permissions, the new-workspace check, the update check and
// the link of the latest installer (a stored file the config's installers name by kind), and the
// analytics events the app sends (kept in analyticsEvents).
// Callers: LoginNetworkManager (LoginManager, NewDomainScreen, NewVersionUpdateScreen), WorkspaceDataNetworkManager, GAmanager.
// The config names this server as the Default endpoint and the socket stand-in
// (FRONTLINE_SOCKET_URL, else FRONTLINE_SOCKET_PORT) as the socket server; it carries no converter or tracking licence.
using System;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class WorkspaceRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "get-config", GetConfig, true);
            host.Map("GET", "domains/{ws}/get-domain-config", GetDomainConfig);
            host.Map("POST", "domains/{ws}/get-workspace-displayed-name", GetDisplayedName, true);
            host.Map("POST", "users/get-domain-permissions/{ws}", GetPermissions);
            host.Map("POST", "users/check-domain", CheckDomain, true);
            host.Map("GET", "downloads/frontline-ar/{version}/getVersionForUpdate", GetVersionForUpdate, true);
            host.Map("GET", "downloads/frontline-ar/{kind}", GetInstallerLink, true);
            // Open: a panel's use is reported before a sign-in too (then with no UserId).
            host.Map("POST", "global-management/send-analytics-event", call =>
            {
                JObject analyticsEvent = call.Object;
                analyticsEvent["UserId"] = call.User?["_id"];
                analyticsEvent["Time"] = Store.Now();
                call.Store.Add("analyticsEvents", analyticsEvent);
                return Reply.Ok();
            }, true);
        }

        /// <summary>Makes the workspace with the user as its owner; the refusal when it exists.</summary>
        public static Reply Create(Store store, string name, JObject owner)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Reply.Error(534, "No workspace name");
            }
            if (store.Workspace(name) != null)
            {
                return Reply.Error(531, "Workspace exists");
            }
            store.Add("workspaces", new JObject
            {
                ["Workspace"] = name,
                ["WorkspaceDisplayedName"] = name,
                ["DomainConfig"] = new JObject { ["status"] = "active", ["userSpecifiedName"] = name },
                ["Permissions"] = new JArray()
            });
            owner["Domains"][name] = new JObject { ["IsWorkspaceOwner"] = true, ["Statues"] = 0 };
            return null;
        }

        private static Reply GetConfig(Call call)
        {
            var config = (JObject)(call.Store.Data["config"]?.DeepClone() ?? new JObject());
            string socket = SocketUrl();
            config["SocketServerEndPoint"] = socket;
            config["endpoints"] = new JObject { ["Default"] = new JObject { ["Name"] = "Global", ["Url"] = call.Origin, ["SocketUrl"] = socket } };
            config.Remove("modelConverterLicense");
            config.Remove("xmlLicense");
            config.Remove("versionUpdate");
            return Reply.Json(config);
        }

        /// <summary>The socket stand-in on this machine: FRONTLINE_SOCKET_URL when set (the address the program is given), else at FRONTLINE_SOCKET_PORT (5100).</summary>
        internal static string SocketUrl()
        {
            string url = Environment.GetEnvironmentVariable("FRONTLINE_SOCKET_URL");
            if (!string.IsNullOrEmpty(url))
            {
                return url;
            }
            int socketPort;
            if (!int.TryParse(Environment.GetEnvironmentVariable("FRONTLINE_SOCKET_PORT"), out socketPort))
            {
                socketPort = 5100;
            }
            return "http://127.0.0.1:" + socketPort + "/socket.io/";
        }

        private static Reply GetDomainConfig(Call call)
        {
            return Reply.Json(call.Store.Workspace(call["ws"])?["DomainConfig"] ?? new JObject());
        }

        private static Reply GetDisplayedName(Call call)
        {
            JObject workspace = call.Store.Workspace(call["ws"]);
            if (workspace == null)
            {
                return Reply.Error(532, "No workspace " + call["ws"]);
            }
            return Reply.Json(new JObject { ["workspace"] = workspace["Workspace"], ["workspaceDisplayedName"] = workspace["WorkspaceDisplayedName"] });
        }

        /// <summary>The member's own permissions, else the workspace's.</summary>
        private static Reply GetPermissions(Call call)
        {
            return Reply.Json(new JObject { ["Permissions"] = call.Store.Permissions(call.User, call["ws"]) });
        }

        private static Reply CheckDomain(Call call)
        {
            bool isNew = (bool)(call.Object["isNewDomain"] ?? false);
            bool exists = call.Store.Workspace((string)call.Object["domain"]?["Name"]) != null;
            if (isNew && exists)
            {
                return Reply.Error(531, "Workspace exists");
            }
            return !isNew && !exists ? Reply.Error(532, "No such workspace") : Reply.Ok();
        }

        /// <summary>The link of the latest installer of the kind (getLatestAsZip, getLatestAsMsi,
        /// getLatestAsDmg): the stored file the config's installers name for it.</summary>
        private static Reply GetInstallerLink(Call call)
        {
            string fileId = (string)call.Store.Data["config"]?["installers"]?[call["kind"]];
            JObject file = fileId == null ? null : call.Store.Find("files", f => Store.Is(f, "_id", fileId));
            if (file == null)
            {
                return Reply.Error(532, "No installer for " + call["kind"]);
            }
            return Reply.Text(call.Origin + "/FileIO/files/" + fileId + "/" + Uri.EscapeDataString((string)file["FileName"]));
        }

        /// <summary>The seed config's versionUpdate; none offers no update.</summary>
        private static Reply GetVersionForUpdate(Call call)
        {
            return Reply.Json(call.Store.Data["config"]?["versionUpdate"] ?? new JObject());
        }
    }
}
