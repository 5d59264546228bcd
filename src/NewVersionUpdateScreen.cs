/*
 * Downloads a new build and hands it to an installer. The click asks LoginNetworkManager for a
 * download URL, then a coroutine downloads the file with the app token as a cookie, showing
 * progress. After download, the bytes are written under persistentDataPath and either run through
 * cmd for an MSI or passed to a separate updater executable or script. The app quits once
 * launching succeeds unless the updater debug flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using UnityEngine.Networking;
using TMPro;
using System.Diagnostics;
using Path = System.IO.Path;
using SELVEVIK.Static;

public class NewVersionUpdateScreen : MonoBehaviour
{
    public enum InstallationType
    {
        PC_MSI,
        PC_ZIP,
        MAC_DMG,
    }

    public Slider Slider;
    public GameObject UpdateButton;
    public TextMeshProUGUI message;

    string androidPackageName = "com.example.ar";
    string iOSPackageName = "com.example.app";
    string androidPackageNameDev = "com.example.dev";
    string iOSPackageNameDev = "com.example.dev";
    public string msiSaveFileName = "Frontline.msi";
    public string zipSaveFileName = "Frontline.zip";
    public string dmgSaveFileName = "Frontline.dmg";

    private const string PCUpdaterRelPath = @"Updater\FrontlineUpdater.exe";
    private const string MACUpdaterRelPath = "FrontlineUpdater.sh";

    private string AndroidPackageName => ApplicationConfig.IsProd() ? androidPackageName : androidPackageNameDev;
    private string IOSPachakgeName => ApplicationConfig.IsProd() ? iOSPackageName : iOSPackageNameDev;

    public void OnUpdateVersionClick()
    {
        // The button always uses the ZIP route.
        StartDownloadPC(InstallationType.PC_ZIP);
    }

    public void StartDownloadPC(InstallationType installationType)
    {
        LoginNetworkManager.GetDownloadUrl(installationType)
            .Then(resUrl =>
            {
                StartCoroutine(DownloadCr(resUrl, installationType));
            })
            .Fail(() =>
            {
                UnityEngine.Debug.LogError("Failed to get download url");
            });
    }

    IEnumerator DownloadCr(string url, InstallationType installationType)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        // The download is authorised with the application token sent as a cookie named token.
        www.SetRequestHeader("Cookie", "token=" + ApplicationConfig.ApplicationToken);
        message.text = "Downloading";
        UpdateButton.SetActive(false);
        www.SendWebRequest();

        // Show progress slider
        while (!www.isDone)
        {
            // The slider is shown and updated every frame until the request finishes.
            Slider.gameObject.SetActive(true);
            Slider.value = www.downloadProgress;
            yield return null;
        }

        // handle exceptions
        if (www.isNetworkError || www.isHttpError)
        {
            UnityEngine.Debug.Log(www.error);
            message.text = "Download failed";
            // On failure the update button comes back so the user can retry.
            UpdateButton.SetActive(true);
        }
        else
        {
            // Quits only when the installer launched without throwing and updater debugging is
            // off.
            if (InstallUpdate(www.downloadHandler.data, installationType) && !DbgSettings.dbgUpdater)
            {
                // NOTE: updater starts fronline back
                // so we can close fronline
                Application.Quit();
            }
        }
    }

    void InstallMsi(string path)
    {
        Process msiProc = new Process
        {
            StartInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = false,
                UseShellExecute = false,
                FileName = "cmd.exe",
                Arguments = "/c \"\"" + path + "\"\""
            },
            EnableRaisingEvents = true,
        };

        msiProc.Start();
    }

    void InstallUpdate(string path, InstallationType installationType)
    {
        // params: process id to wait, new msi/zip path, application path
        string args = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
            Process.GetCurrentProcess().Id,
            path,
            Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
            Process.GetCurrentProcess().MainModule.FileName);

        string updaterPath = GetUpdaterPath(installationType);

        // The updater gets a fresh tmp folder beside itself; any old one is deleted first.
        string tempUpdaterDir = System.IO.Path.Combine(Path.GetDirectoryName(updaterPath), "tmp");
        UnityEngine.Debug.Log("Using tmp updater dir " + tempUpdaterDir);
        if (System.IO.Directory.Exists(tempUpdaterDir))
        {
            UnityEngine.Debug.Log("Deleting tmp updater dir " + tempUpdaterDir);
            System.IO.Directory.Delete(tempUpdaterDir, true);
        }

        // Set in this process before Start, so the child updater inherits it and uses the tmp
        // folder as its .NET bundle extraction directory.
        System.Environment.SetEnvironmentVariable("DOTNET_BUNDLE_EXTRACT_BASE_DIR", tempUpdaterDir);

        UnityEngine.Debug.Log("Running process " + updaterPath + " with args " + args);

        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = !DbgSettings.dbgUpdater,
            UseShellExecute = false,
            FileName = updaterPath,
            Arguments = "-check"
        };
        // The updater receives four quoted values: this process id, the downloaded file path, the
        // app folder and the process name.
        startInfo.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"",
            Process.GetCurrentProcess().Id,
            path,
            Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
            Process.GetCurrentProcess().ProcessName
            );

        if (DbgSettings.dbgUpdater)
        {
            // The debug flag also keeps the updater window visible through CreateNoWindow above.
            startInfo.Arguments += " \"-dbg\"";
        }

        Process updaterProc = new Process
        {
            StartInfo = startInfo,
            EnableRaisingEvents = true,
        };
        updaterProc.Start();
    }

    bool InstallUpdate(byte[] updateFileBytes, InstallationType installationType)
    {
        string fileName = null;
        // Maps each install type to its save file name; an unmapped type leaves fileName null and
        // the method returns false.
        switch (installationType)
        {
            case InstallationType.PC_ZIP:
                fileName = zipSaveFileName;
                break;
            case InstallationType.PC_MSI:
                fileName = msiSaveFileName;
                break;
            case InstallationType.MAC_DMG:
                fileName = dmgSaveFileName;
                break;
        }

        if (fileName != null)
        {
            string path = Path.Combine(Application.persistentDataPath, fileName);
            // The file goes under persistentDataPath and overwrites any earlier download with the
            // same name.
            File.WriteAllBytes(path, updateFileBytes);

            try
            {
                switch (installationType)
                {
                    case InstallationType.PC_MSI:
                        InstallMsi(path);
                        break;
                    case InstallationType.PC_ZIP:
                        InstallUpdate(path, installationType);
                        break;
                    case InstallationType.MAC_DMG:
                        InstallUpdate(path, installationType);
                        break;
                }
                // True only means the installer process started without an exception; the outcome
                // of the install is not checked.
                return true;
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                return false;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("fileName null");
            return false;
        }
    }

    private string GetUpdaterPath(InstallationType installationType)
    {
        // The folder of the running executable, used as the base for the Windows updater path.
        string fmDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        UnityEngine.Debug.Log("Current folder: " + fmDir);
        switch (installationType)
        {
            case InstallationType.PC_ZIP:
                return Path.Combine(fmDir, PCUpdaterRelPath);
            case InstallationType.MAC_DMG:
                // The macOS updater script is looked up in streaming assets instead of next to the
                // executable.
                return Path.Combine(Application.streamingAssetsPath, MACUpdaterRelPath);
        }
        // Any other type, such as PC_MSI, returns null.
        UnityEngine.Debug.LogError(string.Format("Unexpected installation type {0}", installationType));
        return null;
    }
}
