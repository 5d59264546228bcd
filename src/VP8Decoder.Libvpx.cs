/*
 * Decodes VP8 frames with the LiveSwitch decoder and converts each one to RGB at a chosen scale,
 * keeping the newest pixels in LastDecodedData under DecoderLock. Init builds the decoder, a log
 * provider and the converter; Stop destroys the pipes that are initialized; Decode restarts both
 * after a set number of frames. Status flags tell the base class when decoding is running, when it
 * is done and when a new frame is ready.
 */
using FM.LiveSwitch;
using FM.LiveSwitch.Unity;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using System;
using UnityEngine;
using Action = FM.LiveSwitch.Action;
using ImageConverter = FM.LiveSwitch.Yuv.ImageConverter;
using Vp8Encoder = FM.LiveSwitch.Vp8.Encoder;
using VpxException = FM.LiveSwitch.Vpx.VpxException;

public class VP8Decoder : DecoderBase
{
    public FM.LiveSwitch.Vp8.Decoder _vp8Decoder;
    public FM.LiveSwitch.Unity.DebugLogProvider LibvpxDebugLogProvider;

    public override void Init()
    {
        Debug.Log("init decoder ");
        _vp8Decoder = new FM.LiveSwitch.Vp8.Decoder();

        RegisterLogProviderOfLiveSwitch();

        DecodeImageConverter = new ImageConverter(VideoFormat.Rgb);
    }

    /// <summary>
    /// Registers a LiveSwitch log provider at Error level only when none is held.
    /// </summary>
    void RegisterLogProviderOfLiveSwitch()
    {
        LogLevel _debugLevel = LogLevel.Error;

        if (LibvpxDebugLogProvider == null)
        {
            UnRegisterLogProviderOfLiveSwitch();

            LibvpxDebugLogProvider = new FM.LiveSwitch.Unity.DebugLogProvider(_debugLevel);
            Log.RegisterProvider(LibvpxDebugLogProvider);
            Debug.Log("Log.RegisterProvider ==> done registering");
        }
    }

    void UnRegisterLogProviderOfLiveSwitch()
    {
        if (LibvpxDebugLogProvider != null)
        {
            bool _isUnregisterResult = Log.UnregisterProvider(LibvpxDebugLogProvider);
            if (_isUnregisterResult)
            {
                Debug.Log("Log.UnregisterProvider ==> done unregistering");
                LibvpxDebugLogProvider = null;
            }
            else
            {
                Debug.LogError("Log.UnregisterProvider ==> failed");
            }
        }
        else
        {
            Debug.LogError("Log.RegisterProvider ==> _debugLogProvider is null");
        }
    }

    /// <summary>
    /// Counts frames and, once the count before incrementing exceeds MaxDecodeFrames, resets it to
    /// zero and rebuilds the decoder with Stop and Init.
    /// </summary>
    public override void Decode(VideoBuffer d)
    {
        IsDecodingFrame = true;
        IsDoneDecode = false;
        try
        {
            if (FrameCounter++ > MaxDecodeFrames)
            {
                FrameCounter = 0;

                Stop();

                Init();
            }

            _vp8Decoder.ProcessBuffer(d).Then((VideoBuffer buffer) =>
            {
                // On a scale change the converter is pinned to that scale and the target size is
                // floored and made even: 1279 wide at scale 1 gives 1279, then 1278.
                if (DecodeImageConverter.MaxOutputScale != Scale)
                {
                    DecodeImageConverter.TargetScale = Scale;

                    DecodeImageConverter.MinScale = Scale;

                    DecodeImageConverter.MaxScale = Scale;

                    TargetWidth = Mathf.FloorToInt(width * Scale);

                    TargetHeight = Mathf.FloorToInt(height * Scale);

                    TargetWidth -= TargetWidth % 2;

                    TargetHeight -= TargetHeight % 2;

                    Debug.Log("change scale " + Scale + " " + TargetWidth + " " + TargetHeight);

                }
                DecodeImageConverter.ProcessBuffer(buffer).Then((VideoBuffer videoBuffer) =>
                {
                    // While frozen, converted frames are dropped and LastDecodedData keeps the old
                    // picture.
                    if (!IsFreezed)
                    {
                        lock (DecoderLock)
                        {
                            LastDecodedData = videoBuffer.DataBuffer.ToArray();
                        }

                        IsNewFrameAvailable = true;
                    }
                }, (Exception ex) =>
                {
                    Debug.LogError("Failed to convert " + ex.Message);
                });
                // These flags are set right after the conversion is started, without waiting on
                // its Then callback.
                IsDoneDecode = true;

                IsDecodingFrame = false;
            }, (Exception ex) =>
            {
                IsDecodingFrame = false;
                Debug.LogError("Failed to decode " + ex.Message);
            });
        }
        catch (Exception e)
        {
            IsDecodingFrame = false;
            Debug.LogError("Failed to decode " + e.Message);
        }
    }

    /// <summary>
    /// Wraps the bytes as a VP8 buffer at the current width and height; no copy is made here.
    /// </summary>
    public override void Decode(byte[] data)
    {
        this.Decode(new VideoBuffer(width, height, DataBuffer.Wrap(data), VideoFormat.Vp8));
    }

    /// <summary>
    /// Only pipes in the Initialized state are destroyed, and the log provider is removed together
    /// with the decoder.
    /// </summary>
    public override void Stop()
    {
        if (_vp8Decoder != null && _vp8Decoder.State == MediaPipeState.Initialized)
        {
            UnRegisterLogProviderOfLiveSwitch();

            _vp8Decoder.Destroy();
        }

        if (DecodeImageConverter != null && DecodeImageConverter.State == MediaPipeState.Initialized)
        {
            DecodeImageConverter.Destroy();
        }
    }
}
