// Stand-in for the Native Camera plug-in (NativeCamera): there is no device camera. TakePicture hands
// its callback a null path (no photo), unless a test sets NativePicturePath to an image file, which
// it hands back as the photo taken.
public static class NativeCamera
{
    public enum Permission
    {
        Denied = 0,
        Granted = 1,
        ShouldAsk = 2,
    }

    public enum PreferredCamera
    {
        Default = -1,
        Rear = 0,
        Front = 1,
    }

    public delegate void CameraCallback(string path);

    static NativeCamera()
    {
        UnityEngine.StandIn.Player.Resetting += () => NativePicturePath = null;
    }

    /// <summary>The photo the "camera" takes: null, no camera.</summary>
    public static string NativePicturePath { get; set; }

    public static Permission TakePicture(CameraCallback callback, int maxSize = -1, bool saveAsJPEG = true, PreferredCamera preferredCamera = PreferredCamera.Default)
    {
        callback?.Invoke(NativePicturePath);
        return NativePicturePath != null ? Permission.Granted : Permission.Denied;
    }
}
