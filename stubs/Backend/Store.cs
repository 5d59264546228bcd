// Stand-in for the company backend's database: one JSON object of named collections (arrays of
// records kept in the clients' own field names), filled from the seed file and, when a store file
// is named, written to it after each request and read back from it at the next start.
// Collections: users, workspaces, projects, folders, items (procedures as edited), published (their
// published copies), files, notifications, tasks, rooms, immersiveRooms, sceneObjects,
// conversations, favorites, recent, sessions, pending (sign-ups awaiting their code),
// invitations, supportSessions, bookmarks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public sealed class Store
    {
        private readonly string m_StorePath;

        private Store(JObject data, string storePath)
        {
            Data = data;
            m_StorePath = storePath;
        }

        /// <summary>The whole store; tests read what the clients sent here.</summary>
        public JObject Data { get; }

        public static Store Load(string seedPath, string storePath)
        {
            if (storePath != null && File.Exists(storePath))
            {
                return new Store(Parse(File.ReadAllText(storePath)), storePath);
            }
            var store = new Store(File.Exists(seedPath) ? Parse(File.ReadAllText(seedPath)) : new JObject(), storePath);
            store.Complete();
            store.Save();
            return store;
        }

        public static JObject Parse(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return (JObject)JToken.Load(reader);
            }
        }

        public void Save()
        {
            if (m_StorePath != null)
            {
                File.WriteAllText(m_StorePath, Data.ToString(Formatting.Indented));
            }
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        public static string Now()
        {
            return DateTime.UtcNow.ToString("o");
        }

        #region Collections
        public JArray List(string name)
        {
            var list = Data[name] as JArray;
            if (list == null)
            {
                Data[name] = list = new JArray();
            }
            return list;
        }

        /// <summary>The records of a list as they are now (the requests change the lists under the store's lock).</summary>
        public IEnumerable<JObject> All(string name)
        {
            lock (this)
            {
                return List(name).OfType<JObject>().ToArray();
            }
        }

        public JObject Find(string name, Func<JObject, bool> match)
        {
            return All(name).FirstOrDefault(match);
        }

        public JObject Add(string name, JObject record)
        {
            List(name).Add(record);
            return record;
        }

        public int Remove(string name, Func<JObject, bool> match)
        {
            List<JObject> gone = All(name).Where(match).ToList();
            gone.ForEach(record => record.Remove());
            return gone.Count;
        }

        /// <summary>Puts the record in place of the one with the same key value, or adds it.</summary>
        public JObject Put(string name, string key, JObject record)
        {
            JObject old = Find(name, r => Is(r, key, (string)record[key]));
            if (old != null)
            {
                old.Replace(record);
                return record;
            }
            return Add(name, record);
        }

        public static bool Is(JObject record, string field, string value)
        {
            return value != null && string.Equals((string)record[field], value, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Users and sessions
        public JObject UserById(string id)
        {
            return Find("users", user => Is(user, "_id", id));
        }

        public JObject UserByEmail(string email)
        {
            return Find("users", user => Is(user, "Email", email?.Trim()));
        }

        /// <summary>The user as the clients get it: the stored record without its password and PIN.</summary>
        public static JObject Public(JObject user)
        {
            var copy = (JObject)user.DeepClone();
            copy.Remove("Password");
            copy.Remove("Pin");
            return copy;
        }

        /// <summary>A workspace's record, by the name the clients use for it.</summary>
        public JObject Workspace(string name)
        {
            return Find("workspaces", workspace => Is(workspace, "Workspace", name));
        }

        /// <summary>The user's entry for the workspace under Domains, null when not a member.</summary>
        public static JObject Membership(JObject user, string workspace)
        {
            return (user?["Domains"] as JObject)?.Properties()
                .FirstOrDefault(p => string.Equals(p.Name, workspace, StringComparison.OrdinalIgnoreCase))?.Value as JObject;
        }

        /// <summary>The member's own permissions in the workspace, else the workspace's.</summary>
        public JArray Permissions(JObject user, string workspace)
        {
            return (Membership(user, workspace)?["Permissions"] ?? Workspace(workspace)?["Permissions"]) as JArray ?? new JArray();
        }

        /// <summary>The user as the clients get it in a workspace: with its permissions there.</summary>
        public JObject Public(JObject user, string workspace)
        {
            JObject copy = Public(user);
            copy["permissionsKeys"] = Permissions(user, workspace).DeepClone();
            return copy;
        }

        public bool IsMember(JObject user, string workspace)
        {
            return Membership(user, workspace) != null;
        }

        /// <summary>The members of a workspace as the clients get them.</summary>
        public IEnumerable<JObject> Members(string workspace)
        {
            return All("users").Where(user => IsMember(user, workspace) && !(bool)(user["IsGuest"] ?? false)).Select(Public);
        }

        public JObject Session(string token)
        {
            return Find("sessions", session => Is(session, "Token", token));
        }

        public string NewSession(JObject user, string workspace)
        {
            string token = Guid.NewGuid().ToString("N");
            Add("sessions", new JObject { ["Token"] = token, ["UserId"] = user["_id"], ["Workspace"] = workspace, ["Started"] = Now() });
            return token;
        }
        #endregion

        /// <summary>Gives the seed's records the ids the server would have given them, and each
        /// published item its published copy.</summary>
        private void Complete()
        {
            foreach (JObject user in All("users"))
            {
                user["_id"] = (string)user["_id"] ?? NewId();
                user["Domains"] = user["Domains"] as JObject ?? new JObject();
            }
            foreach (JObject project in All("projects"))
            {
                project["ProjectIdentifier"] = (string)project["ProjectIdentifier"] ?? Guid.NewGuid().ToString();
            }
            foreach (JObject folder in All("folders"))
            {
                folder["FolderIdentifier"] = (string)folder["FolderIdentifier"] ?? Guid.NewGuid().ToString();
            }
            foreach (JObject item in All("items"))
            {
                item["_id"] = (string)item["_id"] ?? NewId();
                item["ProcedureIdentifier"] = (string)item["ProcedureIdentifier"] ?? Guid.NewGuid().ToString();
                if ((bool)(item["IsPublished"] ?? false) && Find("published", p => Is(p, "ProcedureIdentifier", (string)item["ProcedureIdentifier"])) == null)
                {
                    Add("published", (JObject)item.DeepClone());
                }
            }
            foreach (string name in new[] { "notifications", "tasks", "conversations" })
            {
                foreach (JObject record in All(name))
                {
                    record["_id"] = (string)record["_id"] ?? NewId();
                }
            }
        }
    }
}
