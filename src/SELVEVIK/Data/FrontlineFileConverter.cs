/*
 * Converts file records both ways between FileData, which holds the file type as free text, and
 * FileSchema, which holds it as an enum. Each method builds a new object and copies every field
 * one by one. The source is read without a null check, so a null argument throws
 * NullReferenceException. The upload fields are copied too, even though both classes keep them out
 * of JSON.
 */
namespace SELVEVIK.Data
{
    /// <summary>
    /// Explicit conversions between FileData and FileSchema.
    /// </summary>
    public static class FrontlineFileConverter
    {
        /// <summary>
        /// Maps the type by extension words, unlike the implicit operator, which parses enum names.
        /// "png" gives image here but other there.
        /// </summary>
        public static FileSchema ConvertFileDataToFileSchema(FileData fileData)
        {
            // The text is matched exactly, so "mp4" and "video" both give video, while "PNG" or
            // "Pdf" give other.
            return new FileSchema()
                   {
                       _id                  = fileData._id,
                       FileId               = fileData.FileId,
                       FileName             = fileData.FileName,
                       FileType             = FileData.ToFileTypeEnum(fileData.FileType),
                       ParentFolder         = fileData.ParentFolder,
                       FileExtension        = fileData.FileExtension,
                       Size                 = fileData.Size,
                       DateCreated          = fileData.DateCreated,
                       AddedBy              = fileData.AddedBy,
                       ProjectRef           = fileData.ProjectRef,
                       ThumbnailFileAddress = fileData.ThumbnailFileAddress,
                       IsUploading          = fileData.IsUploading,
                       PercentUploaded      = fileData.PercentUploaded,
                       ReleventNodeRef      = fileData.ReleventNodeRef,
                   };
        }

        /// <summary>
        /// The int cast drops the fractional part of Size, so 1.9 becomes 1.
        /// </summary>
        public static FileData ConvertFileSchemaToFileData(this FileSchema fileSchema)
        {
            // FileType becomes the enum name, and ToFileTypeEnum maps "image", "video", "pdf" and
            // "three_d" back to the same member. A schema sent through both methods keeps those
            // types. Size stays a float here, so 2.7 comes back as 2.
            return new FileData()
                   {
                       _id                  = fileSchema._id,
                       FileId               = fileSchema.FileId,
                       FileName             = fileSchema.FileName,
                       FileType             = fileSchema.FileType.ToString(),
                       ParentFolder         = fileSchema.ParentFolder,
                       FileExtension        = fileSchema.FileExtension,
                       Size                 = (int)fileSchema.Size,
                       DateCreated          = fileSchema.DateCreated,
                       AddedBy              = fileSchema.AddedBy,
                       ProjectRef           = fileSchema.ProjectRef,
                       ThumbnailFileAddress = fileSchema.ThumbnailFileAddress,
                       IsUploading          = fileSchema.IsUploading,
                       PercentUploaded      = fileSchema.PercentUploaded,
                       ReleventNodeRef      = fileSchema.ReleventNodeRef,
                   };
        }
    }
}
