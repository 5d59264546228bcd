/*
 * Wraps a LiveSwitch VP8 encoder as an Encoderbase: raw frames are converted to I420 and encoded,
 * and the encoded bytes go to a callback. Init builds the encoder and converter and sets the
 * bitrate and end-usage mode; Stop destroys them. Encode restarts the pair after MaxEncodeFrames
 * frames and forces keyframes on request or periodically. A static LiveSwitch log provider is
 * registered by each Init and removed when Stop destroys the encoder.
 */
using FM.LiveSwitch;
using FM.LiveSwitch.Unity;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using UnityEngine;
using UnityEngine.UI;

public class VP8Encoder : Encoderbase
{
    public Encoder _vp8Encoder;
    public static DebugLogProvider _debugLogProvider;

    public override void Init()
    {
        Debug.Log($"init encoder with these parameters {Width} {Height} {Bitrate} {KeyframeDistance}");

        _vp8Encoder = new Encoder();

        RegisterLogProviderOfLiveSwitch();

        ImageConverter = new ImageConverter(VideoFormat.I420);
        _vp8Encoder.MaxBitrate = Bitrate;
        _vp8Encoder.TargetBitrate = Bitrate;
        // Minimum is 80% of Bitrate, rounded down: 1000 gives 800, while maximum and target equal
        // Bitrate.
        _vp8Encoder.MinBitrate = Mathf.FloorToInt(Bitrate * 0.8f);
        _vp8Encoder.StaticOutputBitrate = false;
        _vp8Encoder.TargetBitrate = Bitrate;
        var config = _vp8Encoder.CodecConfig;
        // 0 selects CBR, 1 VBR and 2 constrained quality; any other value leaves the config's mode
        // unchanged.
        switch (EndUseMode)
        {
            case 0:
                config.EndUsageMode = FM.LiveSwitch.Vpx.EndUsageMode.Cbr;
                break;
            case 1:
                config.EndUsageMode = FM.LiveSwitch.Vpx.EndUsageMode.Vbr;
                break;
            case 2:
                config.EndUsageMode = FM.LiveSwitch.Vpx.EndUsageMode.CQ;
                break;
        }

        // The edited config takes effect only once it is passed back; the returned code appears in
        // the log below.
        int err = _vp8Encoder.SetCodecConfig(config);

        Debug.Log(
            $"Starting encoder with these parameters {_vp8Encoder.Quality} {_vp8Encoder.TargetBitrate} {_vp8Encoder.TargetOutputBitrate} {_vp8Encoder.Bitrate}  {config.BitDepth.Value} {config.EndUsageMode} {err}  ");

        _vp8Encoder.Quality = Encoderbase.DefaultQuality;
    }

    private void RegisterLogProviderOfLiveSwitch()
    {
        // Unregistering any previous provider first keeps a single provider from this class
        // registered across repeated Inits.
        if (_debugLogProvider != null)
        {
            UnRegisterLogProviderOfLiveSwitch();
        }

        _debugLogProvider = new DebugLogProvider(LogLevel.Info);
        Log.RegisterProvider(_debugLogProvider);
        Debug.Log($"Log.RegisterProvider ==> done registering");
    }

    private void UnRegisterLogProviderOfLiveSwitch()
    {
        if (_debugLogProvider != null)
        {
            // Dont forget to unregister the log provider when done
            if (Log.UnregisterProvider(_debugLogProvider))
            {
                Debug.Log($"Log.UnregisterProvider ==> done unregistering");
                // The field is cleared only when unregistering succeeds, so a failed attempt
                // leaves it in place for a later try.
                _debugLogProvider = null;
            }
            else
            {
                Debug.LogError($"Log.UnregisterProvider ==> failed");
            }
        }
        else
        {
            Debug.LogError($"Log.RegisterProvider ==> _debugLogProvider is null");
        }
    }

    public override void Encode(byte[] Frame, VideoFormat f, Action1<byte[]> EncodedFrame)
    {
        IsEncodingFrame = true;


        // Post-increment compares the old count: with MaxEncodeFrames 100, the restart happens
        // when the counter was 101, and counting then starts again at 0.
        if (FrameCounter++ > MaxEncodeFrames)
        {
            FrameCounter = 0;

            Stop();
            Init();
        }

        // A requested keyframe is one-shot and also restarts the periodic count.
        if (ForceKeyFrame)
        {
            _vp8Encoder.ForceKeyFrame = true;
            ForceKeyFrame = false;
            ForceKeyFrameAfterXFramesCounter = 0;
        }
        else if (DoForceKeyFrameAfterXFrames)
        {
            ForceKeyFrameAfterXFramesCounter++;
            // With ForceKeyFrameAfterXFrames 30, every 30th frame since the last forced keyframe
            // is forced.
            if (ForceKeyFrameAfterXFramesCounter >= ForceKeyFrameAfterXFrames)
            {
                ForceKeyFrameAfterXFramesCounter = 0;
                _vp8Encoder.ForceKeyFrame = true;
            }
        }

        EncodeFrame = new VideoBuffer(Width, Height, DataBuffer.Wrap(Frame), f);


        // Each stage frees its output after use: the encoded buffer after the callback, and the
        // I420 buffer after handing it to the encoder.
        ImageConverter.ProcessBuffer(EncodeFrame).Then((ab) =>
        {
            _vp8Encoder.ProcessBuffer(ab).Then((b) =>
            {
                EncodedFrame?.Invoke(b.DataBuffer.Data);
                b.Free();
                IsEncodingFrame = false;
            });
            ab.Free();
        });

        EncodeFrame.Free();
        IsEncodingFrame = false;
    }

    public override void Stop()
    {
        Debug.Log($"stopping encoder");


        var e = _vp8Encoder;
        if (e != null)
        {
            // Only an Initialized encoder is destroyed, and the log provider is removed along with
            // it.
            if (e.State == MediaPipeState.Initialized)
            {
                e.Destroy();

                UnRegisterLogProviderOfLiveSwitch();
            }
        }

        var imageConverter = ImageConverter;
        if (imageConverter != null)
        {
            if (imageConverter.State == MediaPipeState.Initialized)
            {
                ImageConverter.Destroy();
            }
        }
    }
}
