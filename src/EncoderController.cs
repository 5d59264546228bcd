/*
 * Turns raw video frames into encoded VP8 packets and sends them over RemoteSupportManager
 * channels named after the session. Callers hand frames to Encode, directly or through
 * EncodeCustomEncoder and EncodeDirect. Encode puts them in the small shared QueuedFrames list and
 * either encodes at once or starts a background UnityTask running EncodeQueued. EncodeCurrentFrame
 * takes the head frame and picks the encoder for its resolution tier; EncodeThreaded then wraps
 * each encoded result in a length-prefixed JSON header, emits it and adds its size to per-tier
 * byte counters. Screen sharing skips the queue and uses its own encoder.
 */
using System;
using System.Collections.Generic;
using CI.TaskParallel;
using FM.LiveSwitch;
using Newtonsoft.Json;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using UnityEngine;

public class QueuedDecoderFrame
{
    public byte[] Data;
    public int width;
    public int height;
    public int rotation;
    public VideoFormat VideoFormat;
    public double TimeStamp;
}

[Serializable]
public class EncoderController
{
    /// <summary>
    /// Read inside the encode callbacks: a packet is tagged Rotation 1 only when this is true and
    /// ApplicationConfig.IsMobile() also returns true, otherwise 0.
    /// </summary>
    public static bool isPortrait = false;
    public bool UseThreads = true;
    /// <summary>
    /// Copied into the static EncoderBridge.ForceVP8 each time SetEncoderState runs, so a change
    /// here takes effect only on the next call.
    /// </summary>
    public bool ForceVP8 = true;
    public int EncoderBitrate = 1000;
    public int EncoderKeyframe = 1000;
    public EncoderBridge VP8EncoderScreenShare;
    public EncoderBridge VP8EncoderFull;
    public EncoderBridge VP8EncoderHalf;
    public EncoderBridge VP8EncoderQuerter;
    /// <summary>
    /// Pending frames shared by callers and the encoder task. Its items are read and changed only
    /// under a lock on the list itself, and Encode clears it once it holds more than two frames, so
    /// Encode keeps it to at most three.
    /// </summary>
    public List<QueuedEncoderFrame> QueuedFrames = new List<QueuedEncoderFrame>();
    public static DebugLogProvider Logger;
    /// <summary>
    /// Session id last logged; a log entry is written whenever ApplicationConfig.SessionId differs
    /// from it.
    /// </summary>
    string LastSID = "";
    /// <summary>
    /// Held for all of EncodeCurrentFrame and while SetEncoderState tears down the full-resolution
    /// encoder, so that teardown cannot run in the middle of handing a frame to VP8EncoderFull.
    /// </summary>
    private readonly object encoderLock = new object();
    /// <summary>
    /// Background task running EncodeQueued; Encode starts a new one only when none exists or the
    /// last one completed, was canceled or was aborted.
    /// </summary>
    public UnityTask EncoderTask;

    #region Public

    public int RequestedHigh;
    public int RequestedHalf;
    public int RequestedQuerter;
    Texture2D ShareScreenTexture = null;

    public bool IsEncoderOn = false;
    /// <summary>
    /// Stamped as TimeStamp into each outgoing FrameInfo; this class only reads it, so packets
    /// carry whatever value was last stored.
    /// </summary>
    public static double realtimeSinceStartup;

    #endregion

    private int FrameCounter = 0;
    private int HighBPS = 0;
    public float HighBPSAvg = 0;
    private int MidBPS = 0;
    public float MidBPSAvg = 0;
    private int LowBPS = 0;
    public float LowBPSAvg = 0;
    public float AvgTotalUpload = 0;
    public int FrameRate;
    /// <summary>
    /// One-shot flag: the next screen-share frame resets it and asks the screen-share encoder for a
    /// key frame.
    /// </summary>
    public bool ForceScreenShareKeyFrame;

    /// <summary>
    /// Turns the counters gathered since the previous call into averages and resets them, so the
    /// figures cover whatever interval lies between calls. Integer division by 1000 drops the
    /// remainder before the float store, so 12,345 bytes becomes 12. AvgTotalUpload divides the sum
    /// by a further 1000, so tiers of 12, 3 and 40 give 0.055. FrameRate counts packets emitted by
    /// EncodeThreaded across all tiers; screen-share packets are not counted.
    /// </summary>
    public void UpdateAvarages()
    {
        LowBPSAvg = (LowBPS / 1000);
        LowBPS = 0;

        MidBPSAvg = (MidBPS / 1000);
        MidBPS = 0;

        HighBPSAvg = (HighBPS / 1000);
        HighBPS = 0;

        FrameRate = FrameCounter;
        FrameCounter = 0;

        AvgTotalUpload = (LowBPSAvg + MidBPSAvg + HighBPSAvg) / 1000f;
    }

    /// <summary>
    /// Turning off drops only full-resolution and screen-share work: queued Full frames are removed
    /// and those two encoders are stopped and cleared, while the half and quarter encoders and
    /// their queued frames remain. Turning on forces a key frame on every encoder that still
    /// exists.
    /// </summary>
    public void SetEncoderState(bool state)
    {
        EncoderBridge.ForceVP8 = ForceVP8;
        IsEncoderOn = state;
        if (state == false)
        {
            // The queue lock is taken inside encoderLock, the same order EncodeCurrentFrame uses,
            // so the two cannot wait on each other.
            lock (encoderLock)
            {
                lock (QueuedFrames)
                {
                    QueuedFrames.RemoveAll(q => q != null && q.RequestedRes == ConferenceApp.RequestedRes.Full);
                }

                if (VP8EncoderFull != null)
                {
                    VP8EncoderFull.Stop();
                    VP8EncoderFull = null;
                }
            }

            // The screen-share encoder is stopped outside encoderLock; EncodeScreenShare does not
            // take that lock either.
            if (VP8EncoderScreenShare != null)
            {
                VP8EncoderScreenShare.Stop();
                VP8EncoderScreenShare = null;
            }
        }

        if (state == true)
        {
            ForceKeyframe();
        }
    }

    #region Encoding

    /// <summary>
    /// Routes a frame to Encode for its tier; None drops the frame and an unknown value throws
    /// ArgumentOutOfRangeException. The encoder actually used is chosen again from the frame's tier
    /// when the frame is dequeued.
    /// </summary>
    public void EncodeCustomEncoder(byte[] data, int width, int height, VideoFormat f, ConferenceApp.RequestedRes id,
        bool overrideEmitName = false, string emitName = "")
    {
        switch (id)
        {
            case ConferenceApp.RequestedRes.Quarter:
                Encode(data, width, height, f, id, ref VP8EncoderQuerter, overrideEmitName, emitName);
                break;
            case ConferenceApp.RequestedRes.Half:
                Encode(data, width, height, f, id, ref VP8EncoderHalf, overrideEmitName, emitName);
                break;
            case ConferenceApp.RequestedRes.Full:
                Encode(data, width, height, f, id, ref VP8EncoderFull, overrideEmitName, emitName);
                break;
            case ConferenceApp.RequestedRes.None:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(id), id, null);
        }
    }

    /// <summary>
    /// Queues the frame on the Full tier whatever id is passed, with the channel suffix forced to
    /// High; it passes through the same queue as every other frame.
    /// </summary>
    public void EncodeDirect(byte[] data, int width, int height, VideoFormat f, ConferenceApp.RequestedRes id)
    {
        Encode(data, width, height, f, id, ref VP8EncoderFull, true, "High");
    }

    /// <summary>
    /// Worker loop for EncoderTask: it keeps calling EncodeCurrentFrame while frames are queued or
    /// the encoder is on, so it ends only once IsEncoderOn is false and the queue is empty. A frame
    /// whose encoder is still busy stays at the head and is retried on the next pass.
    /// </summary>
    public void EncodeQueued()
    {
        while (QueuedFrames.Count > 0 || (IsEncoderOn == true))
        {
            EncodeCurrentFrame();
        }
    }

    /// <summary>
    /// Feeds screen-share frames: they are encoded only when RemoteSupportManagerRef reports at
    /// least one active user, but the local preview texture is refreshed on every call.
    /// </summary>
    public void UpdateScreenSHareCustomInput(byte[] data, int width, int height, VideoFormat f)
    {
        if (ConferenceApp.Instance)
        {
            if (ConferenceApp.Instance.RemoteSupportManagerRef != null)
            {
                if (ConferenceApp.Instance.RemoteSupportManagerRef.GetNumberOfActiveUsers() > 0)
                {
                    EncodeScreenShare(data, width, height, f);
                }
            }
        }

        // The texture is rebuilt only on the first call or after a size change; a format change at
        // the same size reuses the old texture.
        if (ShareScreenTexture == null || ShareScreenTexture.width != width || ShareScreenTexture.height != height)
        {
            // VideoFormat values other than the four listed below fall back to BGRA32.
            TextureFormat creationFormat = TextureFormat.BGRA32;

            if (f == VideoFormat.Rgba)
            {
                creationFormat = TextureFormat.RGBA32;
            }
            else if (f == VideoFormat.Bgra)
            {
                creationFormat = TextureFormat.BGRA32;
            }
            else if (f == VideoFormat.Rgb)
            {
                creationFormat = TextureFormat.RGB24;
            }
            else if (f == VideoFormat.Argb)
            {
                creationFormat = TextureFormat.ARGB32;
            }

            ShareScreenTexture = new Texture2D(width, height, creationFormat, false);
        }

        // LoadRawTextureData needs data to match the texture's size and format; for example, 1280
        // x 720 in BGRA32 is 3,686,400 bytes.
        ShareScreenTexture.LoadRawTextureData(data);
        ShareScreenTexture.Apply();
        ConferenceApp.Instance.OnLocalShareScreenUpdate(ShareScreenTexture);
    }

    /// <summary>
    /// Encodes a screen-share frame on the calling thread without going through the queue, and
    /// recreates the encoder when the frame size changes. Its packets use the same header layout as
    /// EncodeThreaded, always go to the channel ending in High, and are not added to the byte or
    /// frame counters.
    /// </summary>
    void EncodeScreenShare(byte[] data, int width, int height, VideoFormat f)
    {
        if (VP8EncoderScreenShare == null || VP8EncoderScreenShare.Width != width ||
            VP8EncoderScreenShare.Height != height)
        {
            if (VP8EncoderScreenShare != null)
            {
                VP8EncoderScreenShare.Stop();
            }

            VP8EncoderScreenShare = new EncoderBridge();
            VP8EncoderScreenShare.Width = width;
            VP8EncoderScreenShare.Height = height;
            VP8EncoderScreenShare.Init();
        }

        // The flag is cleared as the request is set on the encoder, so one request yields one
        // forced key frame.
        if (ForceScreenShareKeyFrame)
        {
            ForceScreenShareKeyFrame = false;
            VP8EncoderScreenShare.encoder.ForceKeyFrame = true;
        }

        if (LastSID != ApplicationConfig.SessionId)
        {
            LastSID = ApplicationConfig.SessionId;
            Debug.LogError("dynamic" + ApplicationConfig.SessionId + "High");
        }

        VP8EncoderScreenShare.Encode(data, f, bytes =>
        {
            if (bytes.Length > 0)
            {
                List<byte> vData = new List<byte>();
                FrameInfo vFrameInfo = new FrameInfo()
                {
                    Height = height,
                    Width = width,
                    Rotation = isPortrait && SELVEVIK.Static.ApplicationConfig.IsMobile() ? 1 : 0,
                    sid = ApplicationConfig.SessionId,
                    frameId = SupportARManager.Instance.LocalRemoteFrameCounter,
                    User = (AppUserShort)ApplicationConfig.ActiveUser,
                    TimeStamp = realtimeSinceStartup
                };
                byte[] vJsonBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(vFrameInfo));
                vData.AddRange(BitConverter.GetBytes(vJsonBytes.Length));
                vData.AddRange(vJsonBytes);
                vData.AddRange(bytes);

                RemoteSupportManager.EmitVideoMessage("dynamic" + ApplicationConfig.SessionId + "High",
                    vData.ToArray());
            }
            else
            {
                Debug.LogError("bytes.Length <= 0");
            }
        });
    }

    /// <summary>
    /// Looks at the head frame without removing it and hands it to EncodeThreaded with the encoder
    /// field for its tier. If that tier's encoder is still encoding, it returns and leaves the
    /// frame in place so a later call retries it. After a successful hand-off, or for a None frame,
    /// the head is removed. Everything runs under encoderLock, so only one frame is handed over at
    /// a time.
    /// </summary>
    public void EncodeCurrentFrame()
    {
        lock (encoderLock)
        if (QueuedFrames.Count > 0)
        {
            QueuedEncoderFrame frame;
            lock (QueuedFrames)
            {
                frame = QueuedFrames[0];
            }

            if (frame != null)
            {
                switch (frame.RequestedRes)
                {
                    case ConferenceApp.RequestedRes.Quarter:
                        if (VP8EncoderQuerter != null && VP8EncoderQuerter.encoder.IsEncodingFrame)
                            return;
                        EncodeThreaded(frame.Data, frame.width, frame.height, frame.VideoFormat, frame.RequestedRes,
                            ref VP8EncoderQuerter, frame.overrideEmitName, frame.emitName);
                        break;
                    case ConferenceApp.RequestedRes.Half:
                        if (VP8EncoderHalf != null && VP8EncoderHalf.encoder.IsEncodingFrame)
                            return;
                        EncodeThreaded(frame.Data, frame.width, frame.height, frame.VideoFormat, frame.RequestedRes,
                            ref VP8EncoderHalf, frame.overrideEmitName, frame.emitName);
                        break;
                    case ConferenceApp.RequestedRes.Full:
                        if (VP8EncoderFull != null && VP8EncoderFull.encoder.IsEncodingFrame)
                            return;
                        EncodeThreaded(frame.Data, frame.width, frame.height, frame.VideoFormat, frame.RequestedRes,
                            ref VP8EncoderFull, frame.overrideEmitName, frame.emitName);
                        break;
                    case ConferenceApp.RequestedRes.None:
                        break;
                    default:
                        return;
                }

                lock (QueuedFrames)
                {
                    QueuedFrames.RemoveAt(0);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the caller's encoder field, passed by reference, with a new initialized
    /// EncoderBridge when it is null or its size differs from the frame, then encodes. The callback
    /// builds each packet as a 4-byte JSON length, then the UTF-8 JSON FrameInfo, then the encoded
    /// bytes: a 120-byte header and 5,000 encoded bytes give 5,124 bytes.
    /// </summary>
    void EncodeThreaded(byte[] data, int width, int height, VideoFormat f, ConferenceApp.RequestedRes id,
        ref EncoderBridge encoder, bool overrideEmitName, string emitName)
    {
        if (encoder == null || encoder.Width != width || encoder.Height != height)
        {
            Debug.LogError(
                $"Creating encoder Isencoder={encoder != null} {data.Length} {width} {height} {id} {emitName} {overrideEmitName}");
            if (encoder != null)
            {
                encoder.Stop();
                encoder = null;
            }

            encoder = new EncoderBridge();
            encoder.Width = width;
            encoder.Height = height;
            encoder.Init();
        }


        if (LastSID != ApplicationConfig.SessionId)
        {
            LastSID = ApplicationConfig.SessionId;
            Debug.LogError("dynamic" + ApplicationConfig.SessionId + "High");
        }

        // Width, height, id and the emit settings are captured by the callback, so each packet
        // describes the frame it came from; Rotation, frameId, user and TimeStamp are read only
        // when the callback runs.
        encoder.Encode(data, f, bytes =>
        {
            if (bytes.Length > 0)
            {
                List<byte> vData = new List<byte>();
                FrameInfo vFrameInfo = new FrameInfo()
                {
                    Height = height,
                    Width = width,
                    Rotation = isPortrait && SELVEVIK.Static.ApplicationConfig.IsMobile() ? 1 : 0,
                    sid = ApplicationConfig.SessionId,
                    frameId = SupportARManager.Instance.LocalRemoteFrameCounter,
                    User = (AppUserShort)ApplicationConfig.ActiveUser,
                    TimeStamp = realtimeSinceStartup
                };
                byte[] vJsonBytes = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(vFrameInfo));
                // BitConverter writes the length prefix in the machine's own byte order.
                vData.AddRange(BitConverter.GetBytes(vJsonBytes.Length));
                vData.AddRange(vJsonBytes);
                vData.AddRange(bytes);
                // The channel is "dynamic" plus SessionId plus either emitName or the tier's enum
                // name, such as Full.
                if (overrideEmitName)
                {
                    RemoteSupportManager.EmitVideoMessage("dynamic" + ApplicationConfig.SessionId + emitName,
                        vData.ToArray());
                }
                else
                {
                    RemoteSupportManager.EmitVideoMessage("dynamic" + ApplicationConfig.SessionId + id, vData.ToArray());
                }


                // Only non-empty packets are counted; a None tier still counts toward FrameRate
                // but adds to no byte total.
                FrameCounter++;
                switch (id)
                {
                    case ConferenceApp.RequestedRes.Quarter:
                        LowBPS += bytes.Length;
                        break;
                    case ConferenceApp.RequestedRes.Half:
                        MidBPS += bytes.Length;
                        break;
                    case ConferenceApp.RequestedRes.Full:
                        HighBPS += bytes.Length;
                        break;
                    case ConferenceApp.RequestedRes.None:
                        break;
                }
            }
            else
            {
                Debug.LogError("XXXXXXXx bytes.Length <= 0");
            }
        });
    }

    /// <summary>
    /// Wraps the frame in a QueuedEncoderFrame and appends it; when three frames are already
    /// waiting, the queue is cleared first, so the backlog is dropped in favour of the newest
    /// frame. With UseThreads it makes sure an EncoderTask is running to drain the queue. Otherwise
    /// it processes the head frame at once on the calling thread, which may leave the new frame
    /// queued if its encoder is busy.
    /// </summary>
    public void Encode(byte[] data, int width, int height, VideoFormat f, ConferenceApp.RequestedRes id,
        ref EncoderBridge encoder, bool overrideEmitName = false, string emitName = "")
    {
        QueuedEncoderFrame frame = new QueuedEncoderFrame();
        frame.Data = data;
        frame.width = width;
        frame.height = height;
        frame.VideoFormat = f;
        frame.overrideEmitName = overrideEmitName;
        frame.RequestedRes = id;
        frame.emitName = emitName;
        lock (QueuedFrames)
        {
            if (QueuedFrames.Count > 2)
            {
                QueuedFrames.Clear();
            }

            QueuedFrames.Add(frame);
        }

        if (UseThreads)
        {
            if (EncoderTask == null ||
                EncoderTask.State == UnityTaskState.Completed ||
                EncoderTask.State == UnityTaskState.Canceled ||
                EncoderTask.State == UnityTaskState.Aborted)
            {
                Debug.Log("Creating Encoder Thread");
                EncoderTask = new UnityTask(EncodeQueued);
                EncoderTask.Start();
            }
        }
        else
        {
            EncodeCurrentFrame();
        }
    }

    #endregion

    /// <summary>
    /// Asks every existing encoder, screen share included, to make its next frame a key frame; null
    /// encoders are skipped, so an encoder created later is not affected.
    /// </summary>
    public void ForceKeyframe()
    {
        Debug.Log("ForceKeyframe");
        if (VP8EncoderFull != null)
        {
            Debug.Log("ForceKeyframe VP8EncoderFull");
            VP8EncoderFull.encoder.ForceKeyFrame = true;
        }

        if (VP8EncoderHalf != null)
        {
            Debug.Log("ForceKeyframe VP8EncoderHalf");
            VP8EncoderHalf.encoder.ForceKeyFrame = true;
        }

        if (VP8EncoderQuerter != null)
        {
            Debug.Log("ForceKeyframe VP8EncoderQuerter");
            VP8EncoderQuerter.encoder.ForceKeyFrame = true;
        }

        if (VP8EncoderScreenShare != null)
        {
            Debug.Log("ForceKeyframe VP8EncoderScreenShare");
            VP8EncoderScreenShare.encoder.ForceKeyFrame = true;
        }
    }

    /// <summary>
    /// The same request for one tier only; None and values without a case do nothing.
    /// </summary>
    public void ForceKeyframe(ConferenceApp.RequestedRes type)
    {
        switch (type)
        {
            case ConferenceApp.RequestedRes.Quarter:
                if (VP8EncoderQuerter != null)
                    VP8EncoderQuerter.encoder.ForceKeyFrame = true;
                break;
            case ConferenceApp.RequestedRes.Half:
                if (VP8EncoderHalf != null)
                    VP8EncoderHalf.encoder.ForceKeyFrame = true;
                break;
            case ConferenceApp.RequestedRes.Full:
                if (VP8EncoderFull != null)
                    VP8EncoderFull.encoder.ForceKeyFrame = true;
                break;
            case ConferenceApp.RequestedRes.None:
                break;
        }
    }
}
