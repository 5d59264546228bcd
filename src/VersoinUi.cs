/*
 * Loads version strings from version files and shows them in text fields and a version toast.
 * Start loads the strings and then writes "v" plus the version into every holder. ShowVer builds
 * the toast text from the build's major version plus the loaded strings, themed or with config
 * colours depending on newSystem. Static helpers read the auto-version and brand-type files from
 * streaming assets, falling back to an ES3 raw read when a file read throws.
 */
using MaterialUI;
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using SELVEVIK.Tools;
using SELVEVIK.Static;

public class VersoinUi : FrontlineUIController
{
    public UnityEventString OnVerLoad;
    public string           CustomVersionNumber = "";
    /// <summary>
    /// Version shown in the holders and toasts; loaded once, then suffixed on beta builds.
    /// </summary>
    private string          verStr;
    public  string          autoVerStr { get; private set; }

    public TextMeshProUGUI[] AllVerHolders;
    /// <summary>
    /// Chooses themed colours and the optional auto-version in ShowVer over the legacy toast.
    /// </summary>
    public bool newSystem;

    public static string ApplicationBrandTypeFileName = "ApplicationBrandType";

    void Start()
    {
        loadVers();
        SetVersionText();
    }

    private void SetVersionText()
    {
        foreach (TextMeshProUGUI component in AllVerHolders)
        {
            // Writes the same text into each holder, e.g. "v1.2" for a loaded "1.2".
            component.text = "v" + verStr;

        }
    }



    /// <summary>
    /// show an overlay with version (if exists)
    /// </summary>
    public void ShowVer()
    {
        string majorVer = BuildParameters.Instance.MajorVersion;

        if (newSystem)
        {
            Color bcgColor = UIThemeManager.GetColorPaletteItem(ColorPalette.Type.BackgroundContent).Normal.Color;
            Color textColor = UIThemeManager.GetContentColor(ContentColor.OnBackground);
            // IXVEVO builds show only verStr, without the major version.
            if (ApplicationConfig.isHPBuild)
            {
                ToastManager.Show($"Version: {verStr}", 10, bcgColor, textColor, 16);
                return;
            }
            // With major "3", auto "456" and version "1.2" this gives "Version: 3 (456, 1.2)"; an
            // empty auto version gives "Version: 3 (1.2)".
            var versinData = autoVerStr.IsNullOrEmpty()? 
                $"Version: {majorVer} ({verStr})"    
                :$"Version: {majorVer} ({autoVerStr}, {verStr})"    
                    
                    ;
            ToastManager.Show(versinData, 10, bcgColor, textColor, 16);
        }
        else
        {
            // The legacy path always includes both strings, even when the auto version is empty.
            ToastManager.Show($"Version: {majorVer} ({autoVerStr}, {verStr})",
                10, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16);            
        }

    }

    private void loadVers()
    {
        // Production IXVEVO builds take the inspector value and skip the version files and the
        // beta suffix.
        if (ApplicationConfig.isHPBuild && ApplicationConfig.isProdBuild)
        {
            verStr = CustomVersionNumber;
            return;
        }
        // Files are read only when no version has been set yet.
        if (string.IsNullOrEmpty(verStr))
        {
            Functions.Instance.ReadTextFile(ApplicationConfig.VersionFilename, 
                delegate(string ver)
                {
                    verStr = ver;
                });
            Functions.Instance.ReadTextFile( ApplicationConfig.AutoVersionFileName, 
                delegate(string ver)
                {
                    autoVerStr = ver;
                });
            
            
        }

        // The suffix is added after the file reads, e.g. "1.2" becomes "1.2-beta".
        if (ApplicationConfig.isBetaBuild)
        {
            verStr += "-beta";
        }
    }

    public static string ReadCurrVersion()
    {
        string filename = Path.Combine(Application.streamingAssetsPath, ApplicationConfig.AutoVersionFileName);
        // Returned when both the direct read and the ES3 fallback throw.
        string text = "noData";

        try
        {
            text = UnifiedIO.File.ReadAllText(filename);
        }
        catch (Exception e)
        {
            Debug.LogError("fail to read autover file: " + e.Message);
            try
            {
                // Second attempt through ES3 with the same path, used only when the direct read
                // throws.
                text = ES3.LoadRawString(filename);
            }
            catch (Exception e2)
            {
                Debug.LogError("fail to read autover file: " + e2.Message);
            }
        }

        return text;
    }

    #region ApplicationBrandType


    /// <summary>
    /// Passes straight through to the reader below.
    /// </summary>
    public static string GetApplicationBrandType()
    {
        return ReadApplicationBrandType();
    }

    
    public static string ReadApplicationBrandType()
    {
        string filename = Path.Combine(Application.streamingAssetsPath, ApplicationBrandTypeFileName);
        // A missing file gives an empty string without trying the ES3 fallback.
        if (!UnifiedIO.File.Exists(filename))
        {
            Debug.LogError("fail to find ApplicationBrandType file: " + filename);
            return "";
        }

        string text = "";

        try
        {
            text = UnifiedIO.File.ReadAllText(filename);
        }
        catch (Exception e)
        {
            Debug.LogError("fail to read ApplicationBrandType file: " + e.Message);
            try
            {
                text = ES3.LoadRawString(filename);
            }
            catch (Exception e2)
            {
                Debug.LogError("fail to read ApplicationBrandType file: " + e2.Message);
            }
        }

        return text;
    }
  
    #endregion
      
    /// <summary>
    /// Adds a "tester" entry to the component's inspector context menu that only logs.
    /// </summary>
    [ContextMenu("tester")]
    public void Tester()
    {
        Debug.Log("Tester");
    }
}
