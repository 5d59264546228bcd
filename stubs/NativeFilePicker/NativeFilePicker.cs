// Stand-in for the native file picker plug-in (NativeFilePicker): picking a file with the device's
// own picker. There is no picker here: the file picked is the one a test sets in
// NativeFilePicker.PickedPath (or the setting NATIVE_FILE_PICKER_PATH), else the pick is cancelled
// (a null path). The callback runs at the next frame, as the picker returns. Not the real library.
using System;
using UnityEngine.StandIn;

public static class NativeFilePicker
{
    public delegate void FilePickedCallback(string path);

    /// <summary>The file the next pick gives (null: the NATIVE_FILE_PICKER_PATH setting, else a cancel).</summary>
    public static string PickedPath;

    /// <summary>The allowed types (MIME types on Android, UTIs on iOS) filter nothing here.</summary>
    public static void PickFile(FilePickedCallback callback, string[] allowedFileTypes)
    {
        string path = PickedPath ?? Environment.GetEnvironmentVariable("NATIVE_FILE_PICKER_PATH");
        Player.Post(() => callback?.Invoke(string.IsNullOrEmpty(path) ? null : path));
    }
}
