// Stand-in for the native camera plug-in (NativeCamera): taking a picture with the device's camera.
// There is no camera here: the picture taken is the file a test sets in NativeCamera.PicturePath
// (or the setting NATIVE_CAMERA_PICTURE), else the capture is cancelled (a null path). The callback
// runs at the next frame, as the camera app returns. Not the real library.
using System;
using UnityEngine.StandIn;

public static class NativeCamera
{
    public delegate void CameraCallback(string path);

    /// <summary>The picture the next capture gives (null: the NATIVE_CAMERA_PICTURE setting, else a cancel).</summary>
    public static string PicturePath;

    public static void TakePicture(CameraCallback callback, int maxSize = -1, bool saveAsJPEG = true)
    {
        string path = PicturePath ?? Environment.GetEnvironmentVariable("NATIVE_CAMERA_PICTURE");
        Player.Post(() => callback?.Invoke(string.IsNullOrEmpty(path) ? null : path));
    }
}
