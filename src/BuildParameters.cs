using UnityEngine;

/// <summary>
/// Scriptable object with Build Parameters that can be accessed.
/// </summary>
public class BuildParameters : ScriptableObject
{
    #region Singleton

    //Path to location where scriptable object is stored.
    private const string path = "Resources";

    //Name of a scriptable object asset file.
    private const string name = "Build Parameters";

    //Instance of Build Parameters scriptable object.
    private static BuildParameters instance;
    /// <summary>
    /// Singleton instance of Build Parameters scriptable object.
    /// </summary>
    public static BuildParameters Instance
    {
        get
        {
            // Loaded from Resources by asset name and cached; null stays uncached, so a missing
            // asset is looked up again on each access.
            if (instance == null)
            {
                instance = UnityEngine.Resources.Load<BuildParameters>(name);
            }
            return instance;
        }
    }

    #endregion
    public string MajorVersion;
    public bool IsProdBuild = false;
    public bool IsARBuild = false;
    public bool IsVRBuild = false;
    public bool IsHPBuild = false;
    public bool IsUsingSSO = false;
    public bool IsBeta;
    public ES3Defaults es3Defaults = null;
}
