/*
 * Receives an AR license as a base64 string, stores its bytes in an ES3 JSON file keyed by the
 * current device type, reads them back, deserializes them to XML text, writes that XML to a
 * license file and points TrackingConfiguration at it. SetLicense drives this chain: it calls
 * SaveARLicenseJsonLocal, then DecodedARLicenseByPath, which calls SaveARLicenseXMLLocal. OnAwake
 * has to run first because it builds the ES3 settings that every save and load uses. It then calls
 * SetLocalLicense, which points tracking at an XML file already on disk, if one exists. A save
 * that throws is retried once after its target file is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using Visometry.VisionLib.SDK.Core;
using SELVEVIK.Static;


public class ARLicensingManager : SingletonMonoBehavior<ARLicensingManager>,
                                  IApplicationExistenceLifeCycle,
                                  ISingletonLifeCycle
{
    #region SerializeField 

    /// <summary>
    /// Candidate device labels. Index 0 is the fallback used by CurrentDeviceType and OnAwake, and
    /// the chosen label is the ES3 key under which the license bytes are saved and loaded.
    /// </summary>
    [SerializeField] private string[] DevicesTypes = new string[]
    {
        "Windows", "Mobile","HoloLens"
    };

    [SerializeField] private string _currentDeviceType;
    /// <summary>
    /// Holds the bytes from the last base64 string passed to SetLicense and stays null until then.
    /// </summary>
    [SerializeField] byte[] EncodedARLicenseAsBytes;
    /// <summary>
    /// Holds the XML text deserialized from the stored bytes; SaveARLicenseXMLLocal parses it, so
    /// it must be well-formed XML to be written.
    /// </summary>
    [SerializeField] string DecodedARLicenseAsBytesString;
    [SerializeField] string licenseFileReference;
    [SerializeField] string[] licenseFileReferences;
    [SerializeField] string licenseFileReferenceHL2;
    [SerializeField] string licenseFileReferenceWindows;
    [SerializeField] string licenseFileReferenceMobile;
    #endregion
    
    #region Logic Properties

    /// <summary>
    /// When unset, falls back to a fixed file name under Application.persistentDataPath and keeps
    /// that value; the Windows and Mobile getters below follow the same rule with their own file
    /// names.
    /// </summary>
    public string LicenseFileReferenceHl2
    {
        get
        {
            if (licenseFileReferenceHL2.IsNullOrEmpty())
            {
                licenseFileReferenceHL2 = Application.persistentDataPath + "/2022-02-28_SELVEVIK_Platform-License-HoloLens.xml";
            }
            return licenseFileReferenceHL2;
        }
        set => licenseFileReferenceHL2 = value;
    }
    public string LicenseFileReferenceWindows
    {
        get
        {
            if (licenseFileReferenceWindows.IsNullOrEmpty())
            {
                licenseFileReferenceWindows = Application.persistentDataPath + "/2022-02-28_SELVEVIK_Platform-License-Windows.xml";
            }
            return licenseFileReferenceWindows;
        }
        set => licenseFileReferenceWindows = value;
    }
    public string LicenseFileReferenceMobile
    {
        get
        {
            if (licenseFileReferenceMobile.IsNullOrEmpty())
            {
                licenseFileReferenceMobile = Application.persistentDataPath + "/2022-02-28_SELVEVIK_Platform-License-IOS-Android.xml";
            }
            return licenseFileReferenceMobile;
        }
        set => licenseFileReferenceMobile = value;
    }

    /// <summary>
    /// When unset, stores DevicesTypes[0] and returns it.
    /// </summary>
    public string CurrentDeviceType
    {
        get
        {
            if (_currentDeviceType.IsNullOrEmpty())
            {
                _currentDeviceType =DevicesTypes[0];
            }
            return _currentDeviceType;
        }
        set
        {
            _currentDeviceType = value;
        }
    }

    /// <summary>
    /// Defaults to the Windows path. Only the private setter pushes a new path to
    /// TrackingConfiguration; the lazy default in the getter writes the field directly and does
    /// not.
    /// </summary>
    public string LicenseFileReference
    {
        get
        {
            if(licenseFileReference.IsNullOrEmpty())
            {
                licenseFileReference = LicenseFileReferenceWindows;
            }
            return licenseFileReference;
        }
        private set
        {
            licenseFileReference = value;
            SetTrackingConfigurationLicensePath();
        }
    }
    #endregion

    #region Unity Lifecycle

    protected override void OnAwake()
    {
        // The settings are plain, uncompressed, pretty-printed JSON under the persistent data
        // directory, and every ES3 call in this class passes them in.
        ARLicenseES3Settings = new ES3Settings()
        {
            encryptionType = ES3.EncryptionType.None,
            format = ES3.Format.JSON,
            compressionType = ES3.CompressionType.None,
            directory = ES3.Directory.PersistentDataPath,
            prettyPrint = true,
            saveChildren = false
        };
        // Going through the setter also updates TrackingConfiguration before SetLocalLicense
        // checks whether the file exists.
        LicenseFileReference = LicenseFileReferenceWindows;
        CurrentDeviceType = DevicesTypes[0];
        SetLocalLicense();
    }

    #endregion
    /// <summary>
    /// Expects the base64 license under the "value" key. A missing key or bad base64 is caught and
    /// logged, but the finally block still calls DecodedARLicenseByPath, so any JSON saved earlier
    /// is decoded and written out again.
    /// </summary>
    public void SetLicense(Dictionary<string, string> confARLicenseAsString)
    {
        Debug.Log("SetLicense for " + CurrentDeviceType);
        try
        {
            string licenseAsString = confARLicenseAsString["value"];
            Debug.Log("SetLicense LicenseAsString length " + licenseAsString?.Length);
            // The bytes are kept in the field as well as the local, so DecodedARLicenseByPath can
            // check them afterwards.
            var bytes = EncodedARLicenseAsBytes = Convert.FromBase64String(licenseAsString);
            Debug.Log($"SetLicense bytes {bytes.Length}");
            SaveARLicenseJsonLocal(bytes);
        }
        catch (Exception e)
        {
            Debug.LogError("failed to set license for " + CurrentDeviceType);
            Debug.LogError(e);
        }
        finally
        {
            DecodedARLicenseByPath();
        }

    }

    

    #region Local Logic
    /// <summary>
    /// Saves the bytes under the device-type key in ARLicenseFilePath.
    /// </summary>
    private void SaveARLicenseJsonLocal(byte[] bytes)
    {
        Action saveAction = () => ES3.Save(CurrentDeviceType, bytes, ARLicenseFilePath, ARLicenseES3Settings);
        Action deleteAction = () => ES3.DeleteFile(ARLicenseFilePath, ARLicenseES3Settings);
        string failedSaveLog = "failed to save license at ARLicense/License.json ARLicenseES3Settings.FullPath " + 
            ARLicenseES3Settings.FullPath;
        string failedDeleteLog = "failed to delete license at ARLicense/License.json";
        // The flag is true when the first save throws for any reason. On success the method
        // returns at once; otherwise the file is deleted and the save is tried once more, and a
        // second failure is only logged.
        bool isDiskFull = !TryToSave(saveAction, failedSaveLog);
        if (!isDiskFull) return;
        Delete(deleteAction, failedDeleteLog);
        TryToSave(saveAction, failedSaveLog);
    }

    /// <summary>
    /// Parses DecodedARLicenseAsBytesString as XML, writes it to LicenseFileReference and then
    /// points TrackingConfiguration at that file. If any of this throws, the file is deleted and
    /// the whole action is retried once.
    /// </summary>
    private void SaveARLicenseXMLLocal()
    {
        Action saveAction = () => 
        {
            var docNode = new XmlDocument();

            DebugLogDecodedARLicence();
            docNode.LoadXml(DecodedARLicenseAsBytesString);
            docNode.Save(LicenseFileReference);
            SetLicensePathForTrackingConfig(LicenseFileReference);
            Debug.Log("SaveARLicenseXMLLocal saved at " + LicenseFileReference);
        }; 
        Action deleteAction = () => UnifiedIO.File.Delete(LicenseFileReference);
        string failedSaveLog = "failed to save license xml at " + LicenseFileReference;
        string failedDeleteLog = "failed to delete license xml at " + LicenseFileReference;
        bool isDiskFull = !TryToSave(saveAction, failedSaveLog);
        if (!isDiskFull) return;

        Delete(deleteAction, failedDeleteLog);
        TryToSave(saveAction, failedSaveLog);

    }

    /// <summary>
    /// Sets only the static file reference; unlike SetLicensePathForTrackingConfig, it leaves
    /// PathToLicenseFile unchanged.
    /// </summary>
    private void SetTrackingConfigurationLicensePath()
    {
        TrackingConfiguration.licenseFileReferenceStatic = new TrackingConfiguration.FilePathReference
        {
            uri = LicenseFileReference,
            fieldType = TrackingConfiguration.FilePathReference.FieldType.ExternalFile,
        };
    }

    /// <summary>
    /// Returns false instead of throwing, so the caller can decide to delete and retry; the
    /// exception is only logged.
    /// </summary>
    private bool TryToSave(Action saveAction,string errorMessage) 
    {
        try
        {
            saveAction();
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"{errorMessage}.\nError: {e}");
            return false;
        }
    }

    /// <summary>
    /// Swallows any delete exception and logs only the fixed message, so the retry save that
    /// follows still runs.
    /// </summary>
    private void Delete(Action deleteAction, string errorMessage)
    {
        try
        {
            deleteAction();
        }
        catch
        {
            Debug.LogError(errorMessage);
        }
    }

    /// <summary>
    /// Sets both the plain path and the file reference, so the two static TrackingConfiguration
    /// settings name the same external file.
    /// </summary>
    private void SetLicensePathForTrackingConfig(string licenseFileReference)
    {
        TrackingConfiguration.PathToLicenseFile = licenseFileReference;
        TrackingConfiguration.licenseFileReferenceStatic = new TrackingConfiguration.FilePathReference
        {
            uri = licenseFileReference,
            fieldType = TrackingConfiguration.FilePathReference.FieldType.ExternalFile
        };
    }

    /// <summary>
    /// Being static, it works through Instance. It checks LicenseFileReference, which falls back to
    /// the Windows path, and updates tracking only when the file exists.
    /// </summary>
    public static void SetLocalLicense()
    {
        Debug.Log("SetLocalLicense for " + ARLicensingManager.Instance.CurrentDeviceType);
        try
        {
            if (UnifiedIO.File.Exists(ARLicensingManager.Instance.LicenseFileReference))
            {
                Debug.Log("found Local license file at " + ARLicensingManager.Instance.LicenseFileReference);
                ARLicensingManager.Instance.SetLicensePathForTrackingConfig(ARLicensingManager.Instance.LicenseFileReference);
            }
            else
            {
                Debug.LogError("failed to find Local license file at " + ARLicensingManager.Instance.LicenseFileReference);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("failed to set license for " + ARLicensingManager.Instance.CurrentDeviceType);
            Debug.LogError(e);
        }

    }
    #endregion

    #region public Logic
    /// <summary>
    /// Loads the bytes saved under the current device type and deserializes them into the XML
    /// string. The finally block runs even after the early return for a missing file or a caught
    /// exception, and it writes the XML file whenever the string is non-empty, including text left
    /// from an earlier call.
    /// </summary>
    public void DecodedARLicenseByPath()
    {
        Debug.Log("DecodedARLicenseByPath");
        try
        {
            if (!UnifiedIO.File.Exists(ARLicenseFilePath))
            {
                Debug.LogError(" file not found at ARLicense/License.json");
                return;
            }
            // The key has to match the device type used when saving; after CurrentDeviceType
            // changes, this reads a different entry.
            byte[] bytes = ES3.Load<byte[]>(CurrentDeviceType, ARLicenseFilePath, ARLicenseES3Settings);
            Debug.Log("DecodedARLicenseByPath Load from ARLicense/License.json ");
            DecodedARLicenseAsBytesString = ES3.Deserialize<string>(bytes, ARLicenseES3Settings);
            DebugLogDecodedARLicence();
        }
        catch (Exception e)
        {
            Debug.LogError("failed to decode license for " + CurrentDeviceType);
            Debug.LogError(e);
        }
        finally
        {
            if(EncodedARLicenseAsBytes == null || EncodedARLicenseAsBytes.Length == 0)
            {
                Debug.LogError("EncodedARLicenseAsBytes is null or empty");
                DecodedARLicenseAsBytesString = ES3.Deserialize<string>(EncodedARLicenseAsBytes, ARLicenseES3Settings);
            }
            // A null or empty string only logs and leaves the XML file as it is.
            if (DecodedARLicenseAsBytesString.IsNullOrEmpty())
            {
                Debug.LogError("failed to decode license for " + CurrentDeviceType);
            }
            else
            {
                SaveARLicenseXMLLocal();
            }
        }
    }

    /// <summary>
    /// Keeps the license text out of the log in production builds; all other builds print it in
    /// full.
    /// </summary>
    private void DebugLogDecodedARLicence()
    {
        if (!ApplicationConfig.isProdBuild)
        {
            Debug.Log("DecodedARLicenseByPath Deserialize to " + DecodedARLicenseAsBytesString);
        }
    }

    /// <summary>
    /// Logs the call and returns exactly what ReadLicenseType returns.
    /// </summary>
    public static string GetLicenseType()
    {
        Debug.Log("GetLicenseType");
        return ReadLicenseType();
    }
    /// <summary>
    /// Returns an empty string when the file is missing or both reads fail. If the plain read
    /// throws, ES3.LoadRawString tries the same path as a second reader.
    /// </summary>
    public static string ReadLicenseType()
    {
        string licenseTypePath = Path.Combine(Application.streamingAssetsPath, LicenseTypeFileName);
        if (!UnifiedIO.File.Exists(licenseTypePath))
        {
            Debug.LogError("LicenseType file not found at " + licenseTypePath);
            return "";
        }
        string licenseType = "";
        try
        {
            licenseType = UnifiedIO.File.ReadAllText(licenseTypePath);
        }
        catch (Exception e)
        {
            Debug.LogError("fail to read LicenseType file: " + e.Message);
            try
            {
                licenseType = ES3.LoadRawString(licenseTypePath);
            }
            catch (Exception e2)
            {
                Debug.LogError("fail to read LicenseType file: " + e2.Message);
            }
        }
        return licenseType;
    }

    #endregion

    #region const Val 
    /// <summary>
    /// File name under Application.streamingAssetsPath; because it is a public static field, other
    /// code can change it.
    /// </summary>
    public static string LicenseTypeFileName = "LicenseType";
    #endregion

    #region REDACTED Local Variables

    ES3Settings ARLicenseES3Settings;
    /// <summary>
    /// Relative path, which ES3 resolves under the persistent data directory set in the settings.
    /// </summary>
    const string ARLicenseFilePath = "ARLicense/License.json";

    #endregion
}

/// <summary>
/// Serializable record that pairs a device type with the license XML text, its parsed document and
/// a creation time.
/// </summary>
[Serializable]
public class ARLicense
{
    public string DeviceType;
    public string XMLValue;
    public DateTime CreateTime;
    public XmlDocument LicenseAsXML;
}
