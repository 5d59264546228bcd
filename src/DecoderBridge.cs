/*
 * Init picks VP8Decoder or H264DecoderWrapper from EncoderBridge.ForceVP8 and copies width and
 * height in first. Decode then forwards frames to that decoder, so Init must run before Decode.
 */
using FM.LiveSwitch.Vp8;
using UnityEngine;

public class DecoderBridge
{
	public DecoderBase Decoder;
	public Texture2D Texture2DRef;
	public int width, height;
	
	public virtual void Decode(byte[] data)
	{
		// If ForceVP8 was turned on after an H264 decoder was made, the decoder is rebuilt as VP8
		// before this frame; the opposite switch is not checked.
		if (Decoder is H264DecoderWrapper && EncoderBridge.ForceVP8)
		{
			Stop();
			Init();	
		}
		Decoder.Decode(data);
	}

	public virtual void Stop()
	{
		if (Decoder != null)
		{
			Decoder.Stop();	
		}

		if (Texture2DRef != null)
		{
			Texture2DRef = null;
		}
	}
	
	public virtual void Init()
	{
		if (EncoderBridge.ForceVP8)
		{
			Decoder = new VP8Decoder();
		}
		else
		{
			Decoder = new H264DecoderWrapper();
		}

		Decoder.width = width;
		Decoder.height = height;
		
		Decoder.Init();
		
	}
}
