/*
 * A singleton ScriptableObject holding package metadata: the package version string, the Unity
 * version it supports, and flags about whether an update window was shown and when.
 * PrePacakgeBuild is a coroutine. It clears the flags, awaits a reset on FusionInfo.Instance, and
 * only if that reports success sets isTestUser, bumps the build number and reports true through
 * its callback. PostPacakgeBuild then sets the flags back. CompareUnityVersions checks the running
 * editor against supportedUnityVersion, and the Increase methods advance one part of
 * sdkPackageVersion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ProjectOption
{
    public string projectName;
    public string projectToken;
    public bool IsRolesPermittedByDefault;

    public ProjectOption(string projectName, string projectToken, bool IsRolesPermittedByDefault)
    {
        this.projectName = projectName;
        this.projectToken = projectToken;
        this.IsRolesPermittedByDefault = IsRolesPermittedByDefault;
    }
}

/// <summary>
/// This class has some information about the SDK project, to be printed in the editor and/or used in various conditions.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/CreateProjectFusionPackageInfo", order = 1)]
public class FusionPackageInfo : SELVEVIK.Data.SingletonScriptableObject<FusionPackageInfo>
{
    [HideInInspector]
    public bool isTestUser;
    [HideInInspector]
    public bool isExternalUser;
    public string sdkPackageVersion;
    public string supportedUnityVersion;
    
    [HideInInspector]
    public bool showedWindow;
    [HideInInspector]
    public string lastUpdateWindowShow;

    /// <summary>
    /// Each setter here calls Save after changing its field.
    /// </summary>
    public void SetShowedWindow(bool val)
    {
        showedWindow = val;
        Save();
    }

    public void SetLastUpdateWindowShow()
    {
        // Written with DateTime.Now.ToString and read back with DateTime.Parse, both using the
        // current culture.
        lastUpdateWindowShow = DateTime.Now.ToString();
        Save();
    }

    public DateTime GetLastUpdateWindowShow()
    {
        if (string.IsNullOrEmpty(lastUpdateWindowShow))
        {
            // An empty value returns DateTime.MinValue, so a window never shown counts as earlier
            // than any real time.
            return DateTime.MinValue;
        }

        return DateTime.Parse(lastUpdateWindowShow);
    }

    /// <summary>
    /// WARNING: This is the SDK's package debug prebuild function. You should not call it!!
    /// </summary>
    public IEnumerator PrePacakgeBuild(bool isTestUser = false, Action<bool> prebuildSuccessResult = null)
    {
        // These fields are cleared before the yield, so they stay cleared when the reset fails and
        // the coroutine stops early.
        isExternalUser = true;
        showedWindow = false;
        lastUpdateWindowShow = null;
        supportedUnityVersion = Application.unityVersion;
        
        bool fusionInfoResetSuccessfully = false;
        yield return SELVEVIK.Data.FusionInfo.Instance.Reset((result) =>
        {
            fusionInfoResetSuccessfully = result;
        });

        if (!fusionInfoResetSuccessfully)
        {
            Debug.LogError("Cannot build package.");
            prebuildSuccessResult?.Invoke(false);
            yield break;
        }

        this.isTestUser = isTestUser;
        IncreaseSDKBuildVer();
        Save();
        prebuildSuccessResult?.Invoke(true);
    }

    /// <summary>
    /// WARNING: This is the SDk's package debug post build function. You should not call it!!
    /// </summary>
    [ContextMenu(nameof(PostPacakgeBuild))]
    public void PostPacakgeBuild()
    {
        isExternalUser = false;
        showedWindow = true;
        Save();
    }

    private void Save()
    {
    }
    
    /// <summary>
    /// The sign follows Version.CompareTo: positive when the running editor is newer than
    /// supportedUnityVersion. Any parse failure, such as a suffix other than 'f' that Version
    /// cannot read, is logged and returns 1.
    /// </summary>
    public int CompareUnityVersions()
    {
        
        try
        {
            return CompareUnityVersions(Application.unityVersion, supportedUnityVersion);
        }
        catch (Exception _)
        {
            Debug.LogError("Failed to parse version number");
            return 1;
        }
    }
    
    private static int CompareUnityVersions(string leftVer, string rightVer)
    {
        // Empty strings sort lowest: both empty gives 0, only the right empty gives 1, only the
        // left empty gives -1.
        if (string.IsNullOrEmpty(rightVer))
        {
            if (string.IsNullOrEmpty(leftVer))
            {
                return 0;
            }
            return 1;
        }
        if (string.IsNullOrEmpty(leftVer))
        {
            return -1;
        }
        // "2021.3.5f1" splits into primary "2021.3.5" and secondary 1. The primaries are compared
        // as System.Version, and the f number only breaks a tie.
        string[] left = leftVer.Split('f');
        string[] right = rightVer.Split('f');

        string leftPrimary = left[0];
        int leftSecondary = 0;

        if (left.Length > 1)
        {
            leftSecondary = int.Parse(left[1]);
        }

        string rightPrimary = right[0];
        int rightSecondary = 0;
        if (right.Length > 1)
        {
            rightSecondary = int.Parse(right[1]);
        }

        Version leftPrimaryVersion = new Version(leftPrimary);
        Version rightPrimaryVersion = new Version(rightPrimary);

        int primaryComparison = leftPrimaryVersion.CompareTo(rightPrimaryVersion);

        if(primaryComparison == 0)
        {
            return leftSecondary.CompareTo(rightSecondary);
        }
        else
        {
            return primaryComparison;
        }
    }
    
    /// <summary>
    /// new Version() and a two-part string both have Build -1, so "1.2" becomes "1.2.0" and an
    /// empty value becomes "0.0.0". "1.2.3" becomes "1.2.4", and any fourth part is dropped.
    /// </summary>
    public void IncreaseSDKBuildVer()
    {
        Version ver;
        if (string.IsNullOrEmpty(sdkPackageVersion))
        {
            ver = new Version();
        }
        else
        {
            ver = new Version(sdkPackageVersion);
        }

        ver = new Version(ver.Major, ver.Minor, ver.Build + 1);
        sdkPackageVersion = ver.ToString();
    }

    /// <summary>
    /// "1.2.3" becomes "1.3.0". The build part resets to zero.
    /// </summary>
    public void IncreaseSDKMinorVer()
    {
        Version ver;
        if (string.IsNullOrEmpty(sdkPackageVersion))
        {
            ver = new Version();
        }
        else
        {
            ver = new Version(sdkPackageVersion);
        }

        ver = new Version(ver.Major, ver.Minor + 1, 0);
        sdkPackageVersion = ver.ToString();
    }

    /// <summary>
    /// "1.2.3" becomes "2.0.0".
    /// </summary>
    public void IncreaseSDKMajorVer()
    {
        Version ver;
        if (string.IsNullOrEmpty(sdkPackageVersion))
        {
            ver = new Version();
        }
        else
        {
            ver = new Version(sdkPackageVersion);
        }

        ver = new Version(ver.Major + 1, 0, 0);
        sdkPackageVersion = ver.ToString();
    }
}
