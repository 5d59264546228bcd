using System;
using System.Collections;
using System.IO;
using NatSuite.Recorders;
using NatSuite.Recorders.Clocks;
using SELVEVIK_Battlehub.Utils;
using UnityEngine;

/// <summary>
/// Records what the screen shows: a video of the frames between StartCapture and StopCapture, or
/// one screenshot. Both are saved in the Recordings folder of the persistent data path.
/// </summary>
public class RecorderManager : MonoBehaviour
{
    /// <summary>
    /// Raised when a capture of the camera feed begins, so what changes the view can step aside.
    /// </summary>
    public static event Action OnCaptureCameraFeedBegins;

    /// <summary>
    /// Raised when the capture of the camera feed has ended.
    /// </summary>
    public static event Action OnCaptureCameraFeedEnds;

    [Header("Video")]
    [SerializeField] private int frameRate = 30;

    private MP4Recorder recorder;
    private FixedIntervalClock clock;
    private Texture2D frame;

    /// <summary>
    /// The factor the screenshot's size is multiplied by.
    /// </summary>
    private int option = 1;

    public bool IsRecording { get; private set; }

    /// <summary>
    /// Sets the factor the next screenshot's size is multiplied by (1 and up).
    /// </summary>
    public void SetOption(int option)
    {
        this.option = Mathf.Max(1, option);
    }

    public void StartCapture()
    {
        if (IsRecording)
        {
            return;
        }
        frame = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
        recorder = new MP4Recorder(frame.width, frame.height, frameRate);
        clock = new FixedIntervalClock(frameRate);
        IsRecording = true;
        OnCaptureCameraFeedBegins?.Invoke();
        StartCoroutine(RecordFrames());
    }

    public async void StopCapture()
    {
        if (!IsRecording)
        {
            return;
        }
        IsRecording = false;
        string videoPath = await recorder.FinishWriting();
        MoveToRecordings(videoPath, "Video", ".mp4");
        OnCaptureCameraFeedEnds?.Invoke();
    }

    public void TakeScreenshot()
    {
        StartCoroutine(CaptureScreenshot());
    }

    private IEnumerator RecordFrames()
    {
        while (IsRecording)
        {
            // The screen is whole only once the frame has been drawn.
            yield return new WaitForEndOfFrame();
            if (!IsRecording)
            {
                yield break;
            }
            frame.ReadPixels(new Rect(0, 0, frame.width, frame.height), 0, 0, false);
            recorder.CommitFrame(frame.GetPixels32(), clock.timestamp);
        }
    }

    private IEnumerator CaptureScreenshot()
    {
        OnCaptureCameraFeedBegins?.Invoke();
        yield return new WaitForEndOfFrame();
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGBA32, false);
        screenshot.ReadPixels(new Rect(0, 0, screenshot.width, screenshot.height), 0, 0, false);
        if (option > 1)
        {
            TextureScale.Bilinear(screenshot, screenshot.width * option, screenshot.height * option);
        }
        string path = Path.Combine(GetRecordingsFolder(), $"Snapshot_{DateTime.Now:yyyyMMdd_HHmmss}.png");
        File.WriteAllBytes(path, screenshot.EncodeToPNG());
        Destroy(screenshot);
        OnCaptureCameraFeedEnds?.Invoke();
    }

    private static void MoveToRecordings(string tempPath, string name, string extension)
    {
        string path = Path.Combine(GetRecordingsFolder(), $"{name}_{DateTime.Now:yyyyMMdd_HHmmss}{extension}");
        File.Copy(tempPath, path, true);
        File.Delete(tempPath);
    }

    private static string GetRecordingsFolder()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Recordings");
        Directory.CreateDirectory(folder);
        return folder;
    }
}
