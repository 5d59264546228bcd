/*
 * Shares one local monitor as video. It lists the monitors through Win32 every five seconds, and
 * StartScreenShare maps a feed index to a monitor, sizes the annotation render texture, launches a
 * helper process from StreamingAssets and starts a coroutine. That coroutine grabs the monitor
 * with GDI BitBlt at ScreenShareFPS, scales the image under MaxSize and pushes the BGRA bytes to
 * VirtualCamera's encoder. StopScreenShare sets WantedScreen to -1, which ends the loop, and kills
 * the helper process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using FM.LiveSwitch;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Graphics = System.Drawing.Graphics;
using System.IO;
using Microsoft.MixedReality.Toolkit;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Action = System.Action;
using Color = UnityEngine.Color;
using UnityEngine.Rendering;
using UnityEngine.Events;
using Random = UnityEngine.Random;


/// <summary>
/// Reads a RenderTexture back to the CPU: it makes the texture active, reads its pixels into a new
/// ARGB32 texture, then restores the previously active target so other rendering is not redirected.
/// </summary>
public static class ExtensionMethod
{
    public static Texture2D toTexture2D(this RenderTexture rTex)
    {
        var tex = new Texture2D(rTex.width, rTex.height, TextureFormat.ARGB32, false);
        var old_rt = RenderTexture.active;
        RenderTexture.active = rTex;

        tex.ReadPixels(new UnityEngine.Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();

        RenderTexture.active = old_rt;
        return tex;
    }
    
}



/// <summary>
/// The negative execution order runs this script's events before scripts at the default order.
/// </summary>
[DefaultExecutionOrder(-300)]
public class ScreenShareManager : MonoBehaviour
{
    public enum MessageType
    {
        ImageFrame
    }

    public static ScreenShareManager Instance;

    /// <summary>
    /// Index into ActualScreens being captured; -1 means no share, and the capture loop exits as
    /// soon as this value changes.
    /// </summary>
    public int WantedScreen = -1;
    public Texture2D MainDesktopTexture;
    public RenderTexture AnnotationRT;

    public float ScreenShareFPS = 10; //FramePerSecond For ScreenShare

    public Camera RenderCamer;
    public int maxWidth;
    public int MaxSize = 1024;

    public List<MonitorInfo> ActualScreens = new List<MonitorInfo>();

    public UnityEventTexture2D OnNewScreenUpdate;

    [SerializeField] private Frontline.ScriptableData.Variables.ScriptableVariable<List<FeedItem>>
        allFeedItems;

    private void Start()
    {
        Instance = this;


        // The monitor list is rebuilt at once and then every five seconds.
        InvokeRepeating("RefreshActualScreens", 0, 5);
        maxWidth = VirtualCamera.Instance.maxSize;
    }

    public int RequestedScreen = 0;
    private Process ScreenShareService;
    public static bool IsActiveScreenShare = false;

    private int GetActualScreenIndex(int wantedScreen)
    {
        // Feed indexes also count the non-desktop feeds, so subtracting them gives the monitor
        // index: with two camera feeds, feed 3 maps to monitor 1.
        var camCount = allFeedItems.Value.Where(x => x.FeedType != FeedType.Desktop).ToList().Count;
        return wantedScreen - camCount;
    }

    private void SetupParams()
    {
        if (WantedScreen < 0 || WantedScreen >= ActualScreens.Count)
            return;

        var screenRatio = (float)ActualScreens[WantedScreen].Bounds.Width / ActualScreens[WantedScreen].Bounds.Height;


        var width = maxWidth;
        // For a 1920x1080 monitor and maxWidth 1280, the ratio is 1.777, so height comes out as
        // 720; a portrait monitor's ratio is below one, so its height comes out above the width.
        var height = Mathf.RoundToInt(width / screenRatio);

        UpdateRTDetails(width, height);

        MainDesktopTexture = new Texture2D(200, 300, TextureFormat.RGB24, false);
        VirtualCamera.Instance.LocalFeedRef.texture = AnnotationRT;
    }

    public void UpdateRTDetails(int _Width, int _Height)
    {
        // 24 is the depth-buffer bit count; every call makes a new texture and gives it to
        // RenderCamer as its target.
        AnnotationRT = new RenderTexture(_Width,_Height, 24, RenderTextureFormat.ARGB32); 
        RenderCamer.targetTexture = AnnotationRT;
    }

    [ContextMenu("StopScreenShare")]
    public void TestSStopScreenShare()
    {
        StopScreenShare();
    }

    [ContextMenu("StartScreenShare")]
    public void TestStartScreenShare()
    {
        StartScreenShare(0);
        IsProcessing = true;
    }



    public void StopScreenShare()
    {
        // Setting WantedScreen to -1 also ends the capture loop at its next check, besides the
        // StopCoroutine call.
        WantedScreen = -1;
        IsActiveScreenShare = false;
        StopCoroutine("ScreenCaptureIE");
        KillService();
        if (RemoteViewHolder.LocalRemoteViewHolder) RemoteViewHolder.LocalRemoteViewHolder.SetRegularState();
        
        IsProcessing = false;
        WantedScreen = -1;
    }

    public void StartScreenShare(int ScreenId)
    {
        var mappedScreen = GetActualScreenIndex(ScreenId);

        // Order matters: WantedScreen must be set before SetupParams reads it and before the
        // coroutine copies it as its active screen.
        WantedScreen = mappedScreen;
        SetupParams();
        // Any helper process from an earlier share is killed before the coroutine starts a new
        // one.
        KillService();


        StopCoroutine("ScreenCaptureIE");
        IsActiveScreenShare = true;
        StartCoroutine("ScreenCaptureIE");


        // The remote side is told only when a support manager exists and is connected.
        if (RemoteSupportManager.Instance&&RemoteSupportManager.Instance.IsConnected)
        {
            SocketMessage authToken = RemoteSupportManager.Instance.CreateSocketMessage("OnShareScreenStarted", MessageId.Init);
            RemoteSupportManager.EmitMessage("OnShareScreenStarted", JsonConvert.SerializeObject(authToken));
        }
        
        VirtualCamera.Instance.ForceScreenShareKeyFrame();
        IsProcessing = true;
    }

    void KillService()
    {
        CancelInvoke("TakeScreenShot");
        // With no started process there is nothing to kill; a Kill failure is only logged, so
        // stopping carries on.
        if (ScreenShareService != null)
        {
            var id = ScreenShareService.Id;
            if (isRunning(ScreenShareService.Id))
            {
                try
                {
                    ScreenShareService.Kill();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
        }
    }


    /// <summary>
    /// GetProcessById throws ArgumentException when no process has that id, so a throw is read as
    /// not running.
    /// </summary>
    private static bool isRunning(int id)
    {
        try
        {
            Process.GetProcessById(id);
        }
        catch (InvalidOperationException)
        {
            return false;
        }
        catch (ArgumentException)
        {
            return false;
        }

        return true;
    }

    public byte[] CaptureScreen(int screenId)
    {
        if (screenId < 0 || screenId >= ActualScreens.Count)
        {
            throw new ArgumentOutOfRangeException("screenId", "Invalid screen ID.");
        }
        
        ScreenInfo screenInfo = ActualScreens[screenId].Bounds;
        
        // The results stay in fields so the capture loop can pass the scaled size along with the
        // buffer.
        targetWidth  = screenInfo.Width;
        targetHeight = screenInfo.Height;

        var particilarScreenRatio = (float)screenInfo.Width / screenInfo.Height;
        // Only a monitor larger than MaxSize on a side is scaled, and its ratio is kept: 2560x1440
        // with MaxSize 1024 gives 1024x576, and 1080x1920 gives 576x1024. A square monitor takes
        // the second branch.
        if (targetWidth > MaxSize || targetHeight > MaxSize)
        {
            if (particilarScreenRatio > 1f) // landscape
            {
                targetWidth = Mathf.Clamp(targetWidth, 0, MaxSize);
                targetHeight = Mathf.RoundToInt(targetWidth / particilarScreenRatio);
            }
            else
            {
                targetHeight = Mathf.Clamp(targetHeight, 0, MaxSize);
                targetWidth = Mathf.RoundToInt(targetHeight * particilarScreenRatio);
            }
        }

        using (Bitmap screenBitmap = new Bitmap(screenInfo.Width, screenInfo.Height, PixelFormat.Format32bppArgb))
        {
            using (Graphics g = Graphics.FromImage(screenBitmap))
            {
                IntPtr hdcDest = g.GetHdc();

                using (Graphics g2 = Graphics.FromHwnd(IntPtr.Zero))
                {
                    // FromHwnd(IntPtr.Zero) gives the whole desktop's device context, which is
                    // copied from at the monitor's desktop offset, so a monitor left of the
                    // primary reads from a negative X.
                    IntPtr hdcSrc = g2.GetHdc();

                    BitBlt(
                        hdcDest, 0, 0, screenInfo.Width, screenInfo.Height,
                        hdcSrc, screenInfo.X, screenInfo.Y, (int)CopyPixelOperation.SourceCopy);

                    g2.ReleaseHdc(hdcSrc);
                }

                g.ReleaseHdc(hdcDest);
            }

            using (Bitmap resizedBitmap = new Bitmap(screenBitmap, new System.Drawing.Size(targetWidth, targetHeight)))
            {
                return BitmapToByteArray(resizedBitmap);
            }
        }
    }
    
    
    #region ScreenRegion
    [DllImport("user32.dll")]
    public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip,
        EnumMonitorsDelegate lpfnEnum, IntPtr dwData);


    [DllImport("gdi32.dll")]
    private static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int wDest, int hDest, IntPtr hdcSource,
        int xSrc, int ySrc, int rop);
    
    [DllImport("gdi32.dll")]
    private static extern int SetStretchBltMode(IntPtr hdc, int mode);
    
    [DllImport("gdi32.dll")]
    private static extern bool StretchBlt(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest,
        int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, int dwRop);
    
    /// <summary>
    /// Signature of the per-monitor callback; returning true asks Windows to keep enumerating.
    /// </summary>
    public delegate bool EnumMonitorsDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData);

    /// <summary>
    /// Sequential layout keeps the four ints in the order Windows writes its RECT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }


    /// <summary>
    /// Turns the monitor's edges into an origin and a size; the monitor at desktop origin 0,0 is
    /// flagged primary, since Windows places the primary monitor there.
    /// </summary>
    private bool cru(IntPtr hDesktop, IntPtr hdc, ref Rect prect, IntPtr d)
    {
        ActualScreens.Add(new MonitorInfo()
        {
            Bounds = new ScreenInfo()
            {
                X = prect.left,
                Y = prect.top,
                Width = prect.right - prect.left,
                Height = prect.bottom - prect.top
            },
            IsPrimary = prect.left == 0 && prect.top == 0
        });
        return true;
    }

    [Serializable]
    public class MonitorInfo
    {
        public bool IsPrimary;
        public ScreenInfo Bounds;
    }
    #endregion


    int targetWidth;
    int targetHeight;
    private byte[] BitmapToByteArray(Bitmap bitmap)
    {
        BitmapData bitmapData = null;
        try
        {
            // Lock the bits of the bitmap for speed
            bitmapData = bitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
                ImageLockMode.ReadOnly,
                bitmap.PixelFormat);

            // Stride is the row length in bytes; at 32 bits per pixel it is width times four, so a
            // 1024x576 frame gives 2,359,296 bytes.
            int imageSize = bitmapData.Stride * bitmap.Height;
            byte[] data = new byte[imageSize];

            // Copy the bits from the bitmap to the byte array
            Marshal.Copy(bitmapData.Scan0, data, 0, imageSize);
            return data;
        }
        finally
        {
            if (bitmapData != null)
                bitmap.UnlockBits(bitmapData);
        }
    }

    int lastFrameSize = 0;

    [Serializable]
    public struct ScreenInfo
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    Texture2D BitmapToTexture2D(Bitmap bitmap)
    {
        // The texture is rebuilt only when the bitmap's size differs, so frames of the same size
        // reuse it.
        if (MainDesktopTexture == null || MainDesktopTexture.width != bitmap.Width ||
            MainDesktopTexture.height != bitmap.Height)
        {
            MainDesktopTexture = new Texture2D(bitmap.Width, bitmap.Height, TextureFormat.RGBA32, false);
        }

        // Lock the bits of the bitmap for speed
        System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
        BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

        // Copy the bitmap data to the texture
        MainDesktopTexture.LoadRawTextureData(bitmapData.Scan0, bitmap.Width * bitmap.Height * 4);

        // Unlock the bits.
        bitmap.UnlockBits(bitmapData);

        // Apply the changes made
        MainDesktopTexture.Apply();
        OnNewScreenUpdate.Invoke(MainDesktopTexture);
        return MainDesktopTexture;
    }

    public int ScreenShareServicePort = 11000;
    public string ProcessName = "screenShareService.exe";

    private IEnumerator ScreenCaptureIE()
    {
        // A random port from 21000 to 22999 is passed to the helper, together with the screen
        // index, as its two arguments; SendServiceMessage uses the same port.
        ScreenShareServicePort = Random.Range(21000, 23000);
        var path = Path.Combine(Application.streamingAssetsPath, ProcessName);
        ScreenShareService = new Process();
        ScreenShareService.StartInfo.FileName = path;
        ScreenShareService.StartInfo.Arguments = $"{WantedScreen} {ScreenShareServicePort}";
        ScreenShareService.Start();

        var activeScreen = WantedScreen;
        // The loop exits when WantedScreen changes; at 10 FPS it waits 0.1 seconds before each
        // capture.
        while (activeScreen == WantedScreen)
        {
            yield return new WaitForSeconds(1f / ScreenShareFPS);
            var buffer = CaptureScreen(activeScreen);
            // Format32bppArgb stores each pixel as blue, green, red, alpha bytes, which matches
            // the BGRA format given here; CaptureScreen has just set targetWidth and targetHeight.
            VirtualCamera.Instance.EncoderControllerRef.UpdateScreenSHareCustomInput(buffer, targetWidth, targetHeight,
                VideoFormat.Bgra);

            SupportARManager.Instance.OnFrameUpdate(true);
        }
    }

    /// <summary>
    /// The helper process is killed when this object is destroyed, so it does not outlive the
    /// share.
    /// </summary>
    public void OnDestroy()
    {
        KillService();
    }

    [ContextMenu("Get Screens")]
    public void RefreshActualScreens()
    {
        // The list is cleared first so each enumeration rebuilds it instead of adding duplicates.
        ActualScreens.Clear();
        EnumMonitorsDelegate callback = cru;
        EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, callback, IntPtr.Zero);
    }

    public void SendServiceMessage(MessageType messageId, List<byte> Data)
    {
        if (client == null)
        {
            client = new UdpClient();
        }

        // The first byte is the message type; the insert also changes the caller's list.
        Data.Insert(0, (byte)messageId);
        var sendData = Data.ToArray();
        client.Send(sendData, sendData.Length, "127.0.0.1", ScreenShareServicePort);
    }

    public UdpClient client;

    [ContextMenu("send Message")]
    public void SendUDPMessage()
    {
        if (client == null)
        {
            client = new UdpClient();
        }

        var sendData = Encoding.ASCII.GetBytes("Hi Morgan");


        client.Send(sendData, sendData.Length, "127.0.0.1", ScreenShareServicePort);
    }

    public bool IsProcessing = false;
}
