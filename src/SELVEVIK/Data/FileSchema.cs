/*
 * Defines FileSchema, the JSON form of file metadata with its type written by enum name, and a
 * Json.NET converter for it. The converter writes the object through a separate default serializer
 * and reads it field by field from a JObject; when the token cannot be loaded as an object, it
 * logs the error and returns a schema whose FileId is the reader's current value. Upload state and
 * the node reference are neither written nor read.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace SELVEVIK.Data
{
    [Serializable]
    public class FileSchema
    {
        public string _id;
        
        public string FileId= "";
        public string FileName ="";
        /// <summary>
        /// StringEnumConverter writes the member name, e.g. "pdf", instead of its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public fileTypeEnum FileType;
        public string ParentFolder;
        public string FileExtension ;

        public float Size;
        public DateTime DateCreated;
        public string AddedBy;
        public string ProjectRef;
        public string ThumbnailFileAddress ;
        [JsonIgnore]
        public bool IsUploading;
        [JsonIgnore]
        public float PercentUploaded;
        [JsonIgnore]
        public string ReleventNodeRef;
    }

    public class FileScehemaConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            FileSchema schema = (FileSchema)value;
            // The schema's fields are written as an object by a plain serializer, so this
            // converter is not called again for the same value.
            JObject.FromObject(schema, new JsonSerializer()).WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            FileSchema fileSchema = new FileSchema();
            // A JSON null yields null rather than the empty schema created above.
            if (reader.TokenType == JsonToken.Null) return null;
            
            try
            {
                // Throws when the current token is not an object, e.g. a bare id string; the catch
                // below handles that case.
                JObject jsonData = JObject.Load(reader);
                fileSchema._id = (string)jsonData["_id"];
                // Missing keys cast to null, so FileId and FileName lose their empty-string
                // initializers when absent.
                fileSchema.FileId = (string)jsonData["FileId"];
                fileSchema.FileName = (string)jsonData["FileName"];
                // On a missing or unknown name TryParse leaves FileType at the enum's zero value;
                // its result is not checked.
                Enum.TryParse((string)jsonData["FileType"], out fileSchema.FileType);
                fileSchema.FileExtension = (string)jsonData["FileExtension"];
                // Missing size and date fields keep their defaults.
                fileSchema.ThumbnailFileAddress = (string)jsonData["ThumbnailFileAddress"];
                fileSchema.ParentFolder = (string)jsonData["ParentFolder"];
                fileSchema.Size = (float?)jsonData["Size"] ?? 0f;
                fileSchema.DateCreated = (DateTime?)jsonData["DateCreated"] ?? default(DateTime);
                fileSchema.AddedBy = (string)jsonData["AddedBy"];
                fileSchema.ProjectRef = (string)jsonData["ProjectRef"];




                return fileSchema;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                // reader.Value is still the token that failed to load, so an id given as a plain
                // string becomes FileId, with every other field at its initializer.
                fileSchema.FileId = (string)reader.Value;

                return fileSchema;
            }
        }

        /// <summary>
        /// Only the exact FileSchema type matches, not derived types.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(FileSchema);
        }

        /// <summary>
        /// Same mapping as FileData.ToFileTypeEnum: extensions and category words give image,
        /// video, pdf or three_d, anything else other.
        /// </summary>
        public static fileTypeEnum ToFileTypeEnum(string s)
        {
            fileTypeEnum ret = fileTypeEnum.other;

            switch (s)
            {
                case "png":
                case "jpg":
                case "jpeg":
                case "image":
                    return fileTypeEnum.image;

                case "mp4":
                case "video":
                    return fileTypeEnum.video;
                    
                case "pdf":
                    return fileTypeEnum.pdf;

                case "three_d":
                    return fileTypeEnum.three_d;
            }
            return ret;
        }
    }
}
