/*
 * Records a procedure's last file schema, its timestamp and the procedure id.
 */
using System;

namespace SELVEVIK.Data
{
    [Serializable]
    public class FrontlineDigitalTwinMap
    {
        public FileSchema LastFileId;
        public DateTime LastFileTimeStamp;
        public string ProcedureId = "";
    }
}
