namespace SELVEVIK.Data
{
    /// <summary>
    /// Request to load an WELSANIA file for a procedure.
    /// </summary>
    public class WELSANIARequest
    {
        public string ProcedureIdentifier { get; set; }
        public FileData WELSANIA { get; set; }
        public bool UsePooling { get; set; }
        
        /// <summary>
        /// The useCaching argument is stored in UsePooling; pooling is on unless asked otherwise, as in
        /// WELSANIAFileService.LoadFromLocalCache.
        /// </summary>
        public WELSANIARequest(string id, FileData fileData, bool useCaching = true)
        {
            ProcedureIdentifier = id;
            WELSANIA = fileData;
            UsePooling = useCaching;
        }
    }
}
