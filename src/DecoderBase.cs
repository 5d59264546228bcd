/*
 * Base class for frame decoders. It holds the decode state flags, the target size and scale, and
 * the last RGB output, with virtual Decode, Init and Stop for subclasses. Subclasses write decoded
 * bytes into LastDecodedData under DecoderLock and signal them with IsNewFrameAvailable;
 * ClearLastDecodedData resets both.
 */
using FM.LiveSwitch.Yuv;

public class DecoderBase
{
    public ImageConverter DecodeImageConverter;
    public bool IsNewFrameAvailable = false;
    public bool IsDecodingFrame = false;
    public int FrameCounter = 0;
    public int TargetWidth = 0;
    public int TargetHeight = 0;
    public bool IsFreezed = false;
    public bool IsDoneDecode = false;

    /// <summary>
    /// Defaults to 640x480; DecoderBridge overwrites these from its own width and height before
    /// calling Init.
    /// </summary>
    public int width = 640;
    public int height = 480;

    public object DecoderLock = new object();    // make lock for decoder to be able to freeze
    public byte[] LastDecodedData = new byte[0];
    
    /// <summary>
    /// H264DecoderWrapper rebuilds its native decoder once FrameCounter passes this value.
    /// </summary>
    public int MaxDecodeFrames = 9000;
    public float Scale = 1.0f; 


    public virtual void Decode(byte[] data)
    {
    }

    public virtual void Decode(FM.LiveSwitch.VideoBuffer buffer)
    {
        
    }

    public virtual void ClearLastDecodedData()
    {
        IsNewFrameAvailable = false;
        // Uses an empty array rather than null, so readers can test Length.
        LastDecodedData = new byte[0];
    }
    
    public virtual void Stop() { }

    public virtual void Init() {}
    public virtual void SetScale(float scale)
    {
	    Scale = scale;
    }
}
