// Stand-in for the company backend's bookmark routes (BookmarksManagment/*): the saved viewpoints
// of a digital twin, kept as the client sends them (with their "$type" names), each answer holding
// the list the user may see (their own and the public ones) and, where one is named, the bookmark.
// Favourites are each user's own. Each listed bookmark carries the field the list's search looks in. Caller: BookmarksNetworkService (BookmarksController).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class BookmarkRoutes
    {
        private const string Twin = "BookmarksManagment/{ws}/{twin}";

        public static void Map(BackendHost host)
        {
            host.Map("GET", Twin, call => Answer(call, null));
            host.Map("PUT", Twin, UpdateBookmark);
            host.Map("GET", Twin + "/{id}", call => WithBookmark(call, false, bookmark => Answer(call, bookmark)));
            host.Map("DELETE", Twin + "/{id}", call => WithBookmark(call, true, bookmark =>
            {
                bookmark.Remove();
                return Answer(call, null);
            }));
            host.Map("POST", Twin + "/{id}/favorite", call => Favorite(call, true));
            host.Map("DELETE", Twin + "/{id}/favorite", call => Favorite(call, false));
        }

        private static bool Owns(JObject user, JObject bookmark)
        {
            return Store.Is(bookmark["Owner"] as JObject ?? new JObject(), "_id", (string)user["_id"]);
        }

        private static bool Sees(Call call, JObject bookmark)
        {
            return Store.Is(bookmark, "Workspace", call["ws"]) && Store.Is(bookmark, "DigitalTwinId", call["twin"])
                   && ((bool)(bookmark["IsPublic"] ?? false) || Owns(call.User, bookmark));
        }

        /// <summary>The bookmark of the path's id the user sees (and, to change it, owns), else 532/533.</summary>
        private static Reply WithBookmark(Call call, bool change, Func<JObject, Reply> answer)
        {
            JObject bookmark = call.Store.Find("bookmarks", b => Sees(call, b) && Store.Is(b, "Identifier", call["id"]));
            if (bookmark == null)
            {
                return Reply.Error(532, "No bookmark " + call["id"]);
            }
            return change && !Owns(call.User, bookmark) ? Reply.Error(533, "Only the owner changes the bookmark") : answer(bookmark);
        }

        /// <summary>The list the user sees, with what the user may do with each, and the bookmark.</summary>
        private static Reply Answer(Call call, JObject bookmark)
        {
            var list = new JArray();
            foreach (JObject seen in call.Store.All("bookmarks").Where(b => Sees(call, b)))
            {
                bool owner = Owns(call.User, seen);
                list.Add(new JObject
                {
                    ["Identifier"] = seen["Identifier"],
                    ["BookmarkName"] = seen["BookmarkName"],
                    ["LastUpdate"] = seen["LastUpdate"],
                    ["Owner"] = seen["Owner"],
                    ["IsPublic"] = seen["IsPublic"] ?? false,
                    ["IsFavorite"] = IsFavorite(call, seen),
                    ["CanEdit"] = owner,
                    ["CanDelete"] = owner,
                    ["CanMakePublic"] = owner,
                    // What the list's search looks in: the name in lower case without spaces, as the search text is.
                    ["SearchField"] = ((string)seen["BookmarkName"] ?? "").ToLowerInvariant().Replace(" ", "")
                });
            }
            var answer = new JObject { ["ShortBookmarkData"] = list };
            if (bookmark != null)
            {
                var copy = (JObject)bookmark.DeepClone();
                copy.Remove("Workspace");
                copy.Remove("FavoriteOf");
                copy["IsFavorite"] = IsFavorite(call, bookmark);
                answer["BookmarkData"] = copy;
            }
            return Reply.Json(answer);
        }

        private static bool IsFavorite(Call call, JObject bookmark)
        {
            return (bookmark["FavoriteOf"] as JArray ?? new JArray()).Any(id => (string)id == (string)call.User["_id"]);
        }

        /// <summary>Keeps the bookmark as sent, in place of the one with its Identifier; a new one is
        /// the user's.</summary>
        private static Reply UpdateBookmark(Call call)
        {
            JObject bookmark = call.Object;
            if (string.IsNullOrEmpty((string)bookmark["Identifier"]))
            {
                return Reply.Error(534, "No bookmark identifier");
            }
            JObject old = call.Store.Find("bookmarks", b => Store.Is(b, "Workspace", call["ws"]) && Store.Is(b, "Identifier", (string)bookmark["Identifier"]));
            if (old != null && !Owns(call.User, old))
            {
                return Reply.Error(533, "Only the owner changes the bookmark");
            }
            JObject user = call.User;
            bookmark["Owner"] = old?["Owner"] ?? new JObject { ["_id"] = user["_id"], ["Name"] = user["Name"], ["LastName"] = user["LastName"], ["Email"] = user["Email"] };
            bookmark["DigitalTwinId"] = call["twin"];
            bookmark["Workspace"] = call["ws"];
            bookmark["FavoriteOf"] = old?["FavoriteOf"] ?? new JArray();
            old?.Remove();
            call.Store.Add("bookmarks", bookmark);
            return Answer(call, bookmark);
        }

        private static Reply Favorite(Call call, bool favorite)
        {
            return WithBookmark(call, false, bookmark =>
            {
                var of = bookmark["FavoriteOf"] as JArray;
                if (of == null)
                {
                    bookmark["FavoriteOf"] = of = new JArray();
                }
                of.Where(id => (string)id == (string)call.User["_id"]).ToList().ForEach(id => id.Remove());
                if (favorite)
                {
                    of.Add(call.User["_id"]);
                }
                return Answer(call, null);
            });
        }
    }
}
