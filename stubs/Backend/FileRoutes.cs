// Stand-in for the company backend's file routes (FileIO/*) and its file storage: an upload
// (multipart field "file") is kept in the store and answered as a FileSchema whose FileId is the
// address the file downloads from (FileIO/files/{id}/{name} on this server, as the storage's links
// need no token).
// Callers: GenericNetwork.UploadFileBig (NetworkManager.UploadFileBig, DigitalTwinNetworkService,
// InteractionsPreviewsCreator), NetworkManager (SendFileToServer, SendFileToServerStatic,
// SendFileToServer_UWR, GetFileSchemaFromServer, SendLogs, GetFileFromServer* by the FileId);
// DigitalTwinImporter downloads a twin's file (the seed's by its stored id, linked at the start).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Backend
{
    internal static class FileRoutes
    {
        public static void Map(BackendHost host)
        {
            host.Map("POST", "FileIO/{ws}/UploadFile", Upload);
            host.Map("POST", "FileIO/UploadFile", Upload, true);
            host.Map("POST", "FileIO/send-logs", Upload);
            host.Map("GET", "FileIO/GetFileDetails/{ws}/{id}", GetFileDetails);
            host.Map("GET", "FileIO/files/{id}/{name}", Download, true);
        }

        /// <summary>A twin file that the seed's items name by its stored id (WELSANIA.FileId) gets the
        /// address it downloads from on this server, as an upload's FileId is.</summary>
        public static void LinkStoredFiles(Store store, string origin)
        {
            lock (store)
            {
                foreach (JObject item in store.All("items").Concat(store.All("published")))
                {
                    JObject file = item["WELSANIA"] is JObject twin ? store.Find("files", f => Store.Is(f, "_id", (string)twin["FileId"])) : null;
                    if (file != null)
                    {
                        item["WELSANIA"]["FileId"] = origin + "/FileIO/files/" + file["_id"] + "/" + Uri.EscapeDataString((string)file["FileName"]);
                    }
                }
            }
        }

        private static Reply Upload(Call call)
        {
            Part file = call.Form("file");
            if (file == null)
            {
                return Reply.Error(534, "No file in the form");
            }
            string id = Store.NewId();
            string name = file.FileName ?? id;
            string extension = Path.GetExtension(name).TrimStart('.').ToLowerInvariant();
            var record = new JObject
            {
                ["_id"] = id,
                ["FileId"] = call.Origin + "/FileIO/files/" + id + "/" + Uri.EscapeDataString(name),
                ["FileName"] = name,
                ["FileType"] = TypeOf(extension),
                ["FileExtension"] = extension,
                ["Size"] = file.Data.Length,
                ["DateCreated"] = Store.Now(),
                ["AddedBy"] = call.User?["_id"],
                ["ParentFolder"] = call.Form("storageFolderName")?.Text,
                ["ThumbnailFileAddress"] = null
            };
            var stored = (JObject)record.DeepClone();
            stored["Workspace"] = call.Value("ws");
            stored["IssueData"] = call.Form("issueData")?.Text;
            stored["Data"] = Convert.ToBase64String(file.Data);
            call.Store.Add("files", stored);
            return Reply.Json(record);
        }

        /// <summary>The type the clients map extensions to (FileData.ToFileTypeEnum).</summary>
        private static string TypeOf(string extension)
        {
            switch (extension)
            {
                case "png":
                case "jpg":
                case "jpeg":
                    return "image";
                case "mp4":
                    return "video";
                case "pdf":
                    return "pdf";
                default:
                    return "other";
            }
        }

        private static JObject Find(Call call)
        {
            return call.Store.Find("files", file => Store.Is(file, "_id", call["id"]));
        }

        private static Reply GetFileDetails(Call call)
        {
            JObject file = Find(call);
            if (file == null)
            {
                return Reply.Error(532, "No file " + call["id"]);
            }
            var details = (JObject)file.DeepClone();
            details.Remove("Data");
            details.Remove("Workspace");
            details.Remove("IssueData");
            return Reply.Json(details);
        }

        /// <summary>The file's bytes, with the validator a storage gives (the clients cache by it).</summary>
        private static Reply Download(Call call)
        {
            JObject file = Find(call);
            if (file == null)
            {
                return Reply.Error(404, "No file " + call["id"]);
            }
            Reply reply = Reply.Bytes(Convert.FromBase64String((string)file["Data"]), "application/octet-stream");
            reply.Headers["ETag"] = "\"" + file["_id"] + "\"";
            return reply;
        }
    }
}
