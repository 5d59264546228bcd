using ES3Internal;
using UnityEngine;

namespace Teldazo.Modules.WELSANIA
{
    /// <summary>
    /// Shared constants for the twin file format and how Easy Save 3 stores it.
    /// </summary>
    public static class DigitalTwinUtils
    {
        internal const int CurrentWelsaniaVersion = 1;

        /// <summary>
        /// Gzip, AES and by-value references all have to match between writer and reader, or saved
        /// twins will not load.
        /// </summary>
        public static readonly ES3Settings DigitalTwinES3Settings = new ES3Settings
        {
            compressionType = ES3.CompressionType.Gzip,
            referenceMode = ES3.ReferenceMode.ByValue,
            format = ES3.Format.JSON,
            encryptionType = ES3.EncryptionType.AES,
            prettyPrint = true,
            memberReferenceMode = ES3.ReferenceMode.ByValue,
            encryptionPassword = encryptionString
        };

        private const string encryptionString = "ENCRYPTION_PASSWORD_PLACEHOLDER";
    }
}
