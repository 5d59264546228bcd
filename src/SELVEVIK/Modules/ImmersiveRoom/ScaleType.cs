namespace SELVEVIK.Modules.ImmersiveRoom
{
    /// <summary>
    /// How the selected room object is scaled (ObjectControlsManager.ScaleType).
    /// </summary>
    public enum ScaleType
    {
        None,
        Scale,
        Towards
    }
}
