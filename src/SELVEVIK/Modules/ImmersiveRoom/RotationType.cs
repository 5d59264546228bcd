namespace SELVEVIK.Modules.ImmersiveRoom
{
    /// <summary>
    /// How the selected room object is turned (ObjectControlsManager.RotationTyp): by the user, or
    /// kept facing the camera.
    /// </summary>
    public enum RotationType
    {
        Rotate,
        TowardsCamera
    }
}
