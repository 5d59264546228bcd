// Stand-in for the company backend's room routes (room-management/*): remote-support rooms
// ("support-room") and virtual rooms ("room") with the participants' ping, invitations and support
// sessions (a support room with its captions' token, region and languages), and immersive rooms
// with their persistent scene objects.
// Callers: SupportARParticipantsManager (ping), SupportARInvitationsManager (invite-user),
// ProcedureSessionSessionNetworkManager (update-session), SupportRoomNetworkManager and
// VirtualRoomNetworkManager (create, update, delete, a room, the rooms by date),
// ImmersiveRoomNetworkService (the list, a room, update, delete, scene objects).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class RoomRoutes
    {
        private const string Immersive = "room-management/immersive-rooms/{ws}";

        /// <summary>A participant whose last ping is older than this has left.</summary>
        private static readonly TimeSpan PingTimeout = TimeSpan.FromSeconds(15);

        public static void Map(BackendHost host)
        {
            host.Map("POST", "room-management/support-room/ping", Ping);
            host.Map("POST", "room-management/invite-user", InviteUser);
            host.Map("PUT", "room-management/support-session/{ws}/update-session", UpdateSession);
            host.Map("PUT", "room-management/support-session/update-session", UpdateSession);
            foreach (string kind in new[] { "support-room", "room" })
            {
                host.Map("POST", "room-management/" + kind + "/{ws}", call => SaveRoom(call, kind, true));
                host.Map("PUT", "room-management/" + kind + "/{ws}", call => SaveRoom(call, kind, false));
                host.Map("GET", "room-management/" + kind + "/{ws}/by-date", call => GetRoomsByDate(call, kind));
                host.Map("GET", "room-management/" + kind + "/{workspace}/{id}", call => GetRoom(call, kind));
                host.Map("GET", "room-management/" + kind + "/{id}", call => GetRoom(call, kind));
                host.Map("DELETE", "room-management/" + kind + "/{ws}/{id}", call => DeleteRoom(call, kind));
            }
            host.Map("GET", Immersive, GetImmersiveRooms);
            host.Map("PUT", Immersive, SaveImmersiveRoom);
            host.Map("PUT", Immersive + "/{id}", SaveImmersiveRoom);
            host.Map("GET", Immersive + "/{id}", call => WithImmersiveRoom(call, Reply.Json));
            host.Map("DELETE", Immersive + "/{id}", DeleteImmersiveRoom);
            host.Map("GET", Immersive + "/{id}/scene-objects", call => WithImmersiveRoom(call, room => Reply.Json(new JObject { ["sceneObjects"] = new JArray(SceneObjects(call)) })));
            host.Map("PUT", Immersive + "/{id}/scene-objects", UpdateSceneObjects);
            host.Map("POST", Immersive + "/{id}/scene-objects/delete", DeleteSceneObjects);
        }

        #region Support and virtual rooms
        /// <summary>A date as the clients write it, in UTC (one without a zone is taken as UTC).</summary>
        private static DateTime Date(JToken value, DateTime fallback)
        {
            DateTime date;
            return value != null && DateTime.TryParse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date) ? date : fallback;
        }

        private static JObject Room(Store store, string kind, string workspace, string id)
        {
            return store.Find("rooms", room => Store.Is(room, "Kind", kind) && (workspace == null || Store.Is(room, "Workspace", workspace)) && Store.Is(room, "RoomIdentifier", id));
        }

        /// <summary>The room as answered: without the server's own fields.</summary>
        private static JObject Answer(JObject room)
        {
            var copy = (JObject)room.DeepClone();
            copy.Remove("Kind");
            copy.Remove("Workspace");
            copy.Remove("Participants");
            return copy;
        }

        private static Reply SaveRoom(Call call, string kind, bool create)
        {
            JObject room = call.Object;
            string id = (string)room["RoomIdentifier"];
            if (string.IsNullOrEmpty(id))
            {
                return Reply.Error(534, "No room identifier");
            }
            JObject old = Room(call.Store, kind, call["ws"], id);
            if (create == (old != null))
            {
                return create ? Reply.Error(531, "Room exists") : Reply.Error(532, "No room " + id);
            }
            if (old != null && !Store.Is(old["CreatedBy"] as JObject ?? new JObject(), "_id", (string)call.User["_id"]))
            {
                return Reply.Error(533, "Only the host changes the room");
            }
            room["CreatedBy"] = old?["CreatedBy"] ?? Store.Public(call.User);
            // The media server of the room: the socket stand-in, unless the room names its own.
            room["RoomServerId"] = old?["RoomServerId"] ?? (string.IsNullOrEmpty((string)room["RoomServerId"]) ? WorkspaceRoutes.SocketUrl() : room["RoomServerId"]);
            room["DateCreated"] = old?["DateCreated"] ?? Store.Now();
            room["LastUpdate"] = Store.Now();
            room["IsDirty"] = false;
            room["Kind"] = kind;
            room["Workspace"] = call["ws"];
            room["Participants"] = old?["Participants"] ?? new JObject();
            if (kind == "support-room")
            {
                // The captions' speech service, as the server issues it to a support room: a token
                // of this server's own (no speech service stands behind it), its region and the
                // languages offered (two-letter code to language tag).
                room["TranscriptionToken"] = old?["TranscriptionToken"] ?? "stt-" + Guid.NewGuid().ToString("N");
                room["TranscriptionRegion"] = "local";
                room["TranscriptionLanguages"] = new JObject { ["en"] = "en-US", ["de"] = "de-DE", ["fr"] = "fr-FR", ["es"] = "es-ES" }.ToString(Newtonsoft.Json.Formatting.None);
            }
            old?.Remove();
            call.Store.Add("rooms", room);
            return Reply.Json(Answer(room));
        }

        /// <summary>The rooms that end at or after the query's date.</summary>
        private static Reply GetRoomsByDate(Call call, string kind)
        {
            DateTime from = Date(call.Request.QueryString["date"], DateTime.MinValue);
            return Reply.Json(new JArray(call.Store.All("rooms")
                .Where(room => Store.Is(room, "Kind", kind) && Store.Is(room, "Workspace", call["ws"]) && !(bool)(room["IsDeleted"] ?? false))
                .Where(room => Date(room["EndDate"], DateTime.MaxValue) >= from || Date(room["StartDate"], DateTime.MaxValue) >= from)
                .Select(Answer)));
        }

        /// <summary>A room and its procedure by its id (in the workspace when the path names one) and
        /// the query's password; anyone with both may join, a member of the workspace or not.</summary>
        private static Reply GetRoom(Call call, string kind)
        {
            JObject room = Room(call.Store, kind, call.Value("workspace"), call["id"]);
            if (room == null || (bool)(room["IsDeleted"] ?? false))
            {
                return Reply.Error(532, "No room " + call["id"]);
            }
            if ((bool)(room["PasswordRequired"] ?? false) && (string)room["Password"] != call.Request.QueryString["password"])
            {
                return Reply.Error(533, "Password needed");
            }
            JObject procedure = call.Store.Find("published", item => Store.Is(item, "ProcedureIdentifier", (string)room["ProcedureRef"])
                                                                   && Store.Is(item, "Workspace", (string)room["ProcedureWorkspace"] ?? (string)room["Workspace"]));
            return Reply.Json(new JObject { ["room"] = Answer(room), ["procedure"] = procedure });
        }

        private static Reply DeleteRoom(Call call, string kind)
        {
            JObject room = Room(call.Store, kind, call["ws"], call["id"]);
            if (room == null)
            {
                return Reply.Error(532, "No room " + call["id"]);
            }
            room.Remove();
            return Reply.Ok();
        }

        /// <summary>Marks the device present in the room and answers who is, keyed by device id.</summary>
        private static Reply Ping(Call call)
        {
            JObject body = call.Object;
            JObject room = call.Store.Find("rooms", r => Store.Is(r, "Kind", "support-room") && Store.Is(r, "RoomIdentifier", (string)body["roomIdentifier"]));
            if (room == null)
            {
                return Reply.Error(532, "No room " + body["roomIdentifier"]);
            }
            if ((bool)(room["PasswordRequired"] ?? false) && (string)room["Password"] != (string)body["password"])
            {
                return Reply.Error(533, "Password needed");
            }
            var participants = room["Participants"] as JObject;
            if (participants == null)
            {
                room["Participants"] = participants = new JObject();
            }
            JObject user = call.User;
            bool guest = (bool)(user["IsGuest"] ?? false);
            participants[(string)body["deviceId"] ?? (string)user["_id"]] = new JObject
            {
                ["UserId"] = user["_id"],
                ["Name"] = user["Name"],
                ["LastName"] = user["LastName"],
                ["Email"] = user["Email"],
                ["UserIcon"] = user["UserIcon"],
                ["AvatarBackground"] = user["AvatarBackground"],
                ["IsGuest"] = guest,
                ["GuestName"] = guest ? body["guestName"] : "",
                ["DeviceID"] = body["deviceId"],
                ["DeviceType"] = body["deviceType"],
                ["IsHost"] = Store.Is(room["CreatedBy"] as JObject ?? new JObject(), "_id", (string)user["_id"]),
                ["LastPingDate"] = Store.Now()
            };
            foreach (JProperty gone in participants.Properties().Where(p => DateTime.UtcNow - Date(p.Value["LastPingDate"], DateTime.MinValue) > PingTimeout).ToList())
            {
                gone.Remove();
            }
            return Reply.Json(new JObject { ["participantsMap"] = participants, ["newTranscriptionToken"] = room["TranscriptionToken"] });
        }

        /// <summary>Keeps the invitation; the mail the server would send goes to the log.</summary>
        private static Reply InviteUser(Call call)
        {
            JObject invitation = call.Object;
            JObject user = call.Store.UserById((string)invitation["userId"]);
            if (user == null || call.Store.Find("rooms", r => Store.Is(r, "RoomIdentifier", (string)invitation["roomIdentifier"])) == null)
            {
                return Reply.Error(532, "No such user or room");
            }
            invitation["InvitedBy"] = call.User["_id"];
            invitation["Date"] = Store.Now();
            call.Store.Add("invitations", invitation);
            call.Host.Log?.Invoke("Invitation mail to " + user["Email"] + " for room " + invitation["roomIdentifier"]);
            return Reply.Ok();
        }

        private static Reply UpdateSession(Call call)
        {
            JObject session = call.Object;
            session["Workspace"] = call.Value("ws");
            call.Store.Put("supportSessions", "SupportSessionId", session);
            return Reply.Ok();
        }
        #endregion

        #region Immersive rooms
        private static bool Sees(JObject user, JObject room)
        {
            string id = (string)user["_id"];
            return (bool)(room["IsPublic"] ?? false)
                   || Store.Is(room["Owner"] as JObject ?? new JObject(), "_id", id)
                   || (room["InvitedUsers"] as JArray ?? new JArray()).Any(invited => (string)invited == id || (string)invited == (string)user["Email"]);
        }

        private static Reply WithImmersiveRoom(Call call, Func<JObject, Reply> answer)
        {
            JObject room = call.Store.Find("immersiveRooms", r => Store.Is(r, "Workspace", call["ws"]) && Store.Is(r, "RoomId", call["id"]));
            return room == null || !Sees(call.User, room) ? Reply.Error(532, "No room " + call["id"]) : answer(room);
        }

        private static Reply GetImmersiveRooms(Call call)
        {
            var fields = new[] { "RoomId", "RoomName", "Owner", "ThumbnailUrl", "IsPublic", "MeetingStartDate", "MeetingEndDate", "HasEndDate" };
            return Reply.Json(new JObject
            {
                ["AllRooms"] = new JArray(call.Store.All("immersiveRooms")
                    .Where(room => Store.Is(room, "Workspace", call["ws"]) && Sees(call.User, room))
                    .Select(room => new JObject(fields.Where(f => room[f] != null).Select(f => new JProperty(f, room[f])))))
            });
        }

        /// <summary>Stores the room as sent; a new one gets its id, owner and creation date.</summary>
        private static Reply SaveImmersiveRoom(Call call)
        {
            JObject room = call.Object;
            if (string.IsNullOrEmpty((string)room["RoomId"]))
            {
                room["RoomId"] = call.Value("id") ?? Guid.NewGuid().ToString();
            }
            JObject old = call.Store.Find("immersiveRooms", r => Store.Is(r, "Workspace", call["ws"]) && Store.Is(r, "RoomId", (string)room["RoomId"]));
            if (old != null && !Store.Is(old["Owner"] as JObject ?? new JObject(), "_id", (string)call.User["_id"]))
            {
                return Reply.Error(533, "Only the owner changes the room");
            }
            JObject owner = Store.Public(call.User);
            room["Owner"] = old?["Owner"] ?? new JObject(new[] { "_id", "UserName", "Name", "LastName", "Email", "UserIcon", "IsGuest", "DeviceGuid", "AvatarBackground" }
                .Where(f => owner[f] != null).Select(f => new JProperty(f, owner[f])));
            room["CreationDate"] = old?["CreationDate"] ?? Store.Now();
            room["Workspace"] = call["ws"];
            old?.Remove();
            call.Store.Add("immersiveRooms", room);
            return Reply.Json(room);
        }

        private static Reply DeleteImmersiveRoom(Call call)
        {
            return WithImmersiveRoom(call, room =>
            {
                if (!Store.Is(room["Owner"] as JObject ?? new JObject(), "_id", (string)call.User["_id"]))
                {
                    return Reply.Error(533, "Only the owner deletes the room");
                }
                room.Remove();
                call.Store.Remove("sceneObjects", o => Store.Is(o, "ImmersiveRoomId", call["id"]));
                return Reply.Ok();
            });
        }

        private static IEnumerable<JObject> SceneObjects(Call call)
        {
            return call.Store.All("sceneObjects").Where(o => Store.Is(o, "ImmersiveRoomId", call["id"]));
        }

        /// <summary>Keeps each scene object as sent ($type included), in place of the one with its
        /// SceneObjectIdentifier.</summary>
        private static Reply UpdateSceneObjects(Call call)
        {
            return WithImmersiveRoom(call, room =>
            {
                // Sent with its types, the list comes as {"$type", "$values"}.
                JToken list = call.Object["sceneObjects"];
                foreach (JObject sceneObject in (list?["$values"] ?? list as JArray ?? new JArray()).OfType<JObject>())
                {
                    sceneObject["ImmersiveRoomId"] = call["id"];
                    call.Store.Remove("sceneObjects", o => Store.Is(o, "SceneObjectIdentifier", (string)sceneObject["SceneObjectIdentifier"]) && Store.Is(o, "ImmersiveRoomId", call["id"]));
                    call.Store.Add("sceneObjects", sceneObject);
                }
                return Reply.Ok();
            });
        }

        private static Reply DeleteSceneObjects(Call call)
        {
            return WithImmersiveRoom(call, room =>
            {
                var ids = (call.Object["sceneObjectsIds"] as JArray ?? new JArray()).Select(id => (string)id).ToList();
                call.Store.Remove("sceneObjects", o => Store.Is(o, "ImmersiveRoomId", call["id"]) && ids.Contains((string)o["SceneObjectIdentifier"]));
                return Reply.Ok();
            });
        }
        #endregion
    }
}
