/*
 * Holds file metadata with its type kept as a string, and converts to and from FileSchema, which
 * keeps the type as fileTypeEnum. Both implicit operators copy every field, including the upload
 * state and node reference that JsonIgnore keeps out of JSON. The type travels as the enum
 * member's name: FileSchema to FileData uses ToString, and ToScheme parses that name back, falling
 * to other when it cannot. ToFileTypeEnum is a separate mapping from extensions and category words
 * to the enum.
 */
using System;
using Newtonsoft.Json;

namespace SELVEVIK.Data
{
    /// <summary>
    /// data about a specific file.
    /// </summary>
    [Serializable]
    public class FileData
    {
        public string _id;
        public string FileId="";
        public string FileName="";
        public string FileType = "other";
        public string FileExtension="";

        public float Size;
        public DateTime DateCreated;
        public string AddedBy;
        public string ProjectRef;
        public string ThumbnailFileAddress;
        public string ParentFolder;
        [JsonIgnore]
        public bool IsUploading;
        [JsonIgnore]
        public float PercentUploaded;
        [JsonIgnore]
        public string ReleventNodeRef;

        /// <summary>
        /// Delegates to ToScheme, so an unparseable FileType string becomes other; a null fileData
        /// throws NullReferenceException.
        /// </summary>
        public static implicit operator FileSchema(FileData fileData) => fileData.ToScheme();

        /// <summary>
        /// Copies each field back; FileType becomes the member name, e.g. fileTypeEnum.pdf gives
        /// "pdf", which ToScheme parses back to pdf.
        /// </summary>
        public static implicit operator FileData(FileSchema fileData)
        {
            return new FileData()
            {
                _id = fileData._id,
                FileId = fileData.FileId,
                FileName = fileData.FileName,
                FileExtension = fileData.FileExtension, 
                FileType = fileData.FileType.ToString(),
                Size = fileData.Size,
                AddedBy = fileData.AddedBy,
                DateCreated = fileData.DateCreated, 
                ProjectRef = fileData.ProjectRef, 
                IsUploading = fileData.IsUploading, 
                PercentUploaded = fileData.PercentUploaded, 
                ReleventNodeRef = fileData.ReleventNodeRef,
                ParentFolder = fileData.ParentFolder,
                ThumbnailFileAddress = fileData.ThumbnailFileAddress,
            };
        }

        public FileSchema ToScheme()
        {
            // Enum.TryParse matches member names case-sensitively here and sets the out value to
            // the enum's zero value on failure, so the assignment below is what sets other;
            // "video" parses to video, while "Video" or null fall through to other.
            if (!Enum.TryParse(FileType, out fileTypeEnum fileTypeEnum))
            {
                fileTypeEnum = fileTypeEnum.other;
            }
            
            return new FileSchema()
            {
                _id = _id,
                FileId = FileId,
                FileName = FileName,
                FileExtension = FileExtension,
                FileType = fileTypeEnum,
                Size = Size,
                AddedBy = AddedBy,
                DateCreated = DateCreated,
                ProjectRef = ProjectRef,
                IsUploading = IsUploading,
                PercentUploaded = PercentUploaded,
                ReleventNodeRef = ReleventNodeRef,
                ParentFolder = ParentFolder,
                ThumbnailFileAddress = ThumbnailFileAddress,
            };
        }
        
        /// <summary>
        /// Maps extensions and category words, e.g. "jpeg" gives image and "mp4" gives video;
        /// anything else, including null and upper-case spellings such as "PNG", gives other.
        /// </summary>
        public static fileTypeEnum ToFileTypeEnum(string fileTypeString)
        {
            fileTypeEnum ret = fileTypeEnum.other;

            switch (fileTypeString)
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
