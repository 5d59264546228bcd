/*
 * Shared settings and per-instance state for encoders. Static fields such as Bitrate and the
 * key-frame interval apply to every instance; subclasses override Init, Encode and Stop.
 */
using FM.LiveSwitch;
using FM.LiveSwitch.Yuv;

public class Encoderbase
{
    public int Width = 640;
    public int Height = 480;
    /// <summary>
    /// Passed to the native H264 encoder as its key-frame distance.
    /// </summary>
    public int KeyframeDistance = 100;

    public static int Bitrate = 5000;
    public static double DefaultQuality = 0.8f;
    public static int EndUseMode = 0;
    
    public bool ForceKeyFrame = false;
    /// <summary>
    /// When true, encoders raise ForceKeyFrame every ForceKeyFrameAfterXFrames frames, counting per
    /// instance in ForceKeyFrameAfterXFramesCounter.
    /// </summary>
    public static bool DoForceKeyFrameAfterXFrames = true; 
    public static int ForceKeyFrameAfterXFrames = 20;
    public int ForceKeyFrameAfterXFramesCounter = 0;


    public int MaxEncodeFrames = 9000;
    public int FrameCounter = 0;
    public bool IsEncodingFrame = false;
    public VideoBuffer EncodeFrame;

    public ImageConverter ImageConverter;



    public virtual void Encode(byte[] Frame, VideoFormat f, Action1<byte[]> EncodedFrame)
    {
    }

    public virtual void Stop()
    {
    }

    public virtual void Init()
    {
    }

}
