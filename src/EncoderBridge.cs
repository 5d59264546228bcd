/*
 * Init chooses VP8Encoder or H264EncoderWrapper from the static ForceVP8 and copies Width and
 * Height in. Encode forwards a raw frame together with a callback that receives the encoded bytes.
 */
using FM.LiveSwitch;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class EncoderBridge
{
	/// <summary>
	/// Static and also read by DecoderBridge, so it picks the codec on both the encode and decode
	/// side.
	/// </summary>
	public static bool ForceVP8 = true;


	public Encoderbase encoder;

	public int Width = 640;
	public int Height = 480;

	public virtual void Init()
	{
		if (ForceVP8)
		{
			encoder = new VP8Encoder();
		}
		else
		{
			encoder = new H264EncoderWrapper();
		}

		encoder.Width = Width;
		encoder.Height = Height;

		encoder.Init();
	}

	public void Encode(byte[] Frame, VideoFormat f, Action1<byte[]> EncodedFrame)
	{
		// Turning ForceVP8 on at runtime replaces an H264 encoder with a VP8 one on the next
		// Encode.
		if (encoder is H264EncoderWrapper && ForceVP8)
		{
			Stop();
			Init();
		}

		// The null-conditional call makes Encode before Init do nothing.
		encoder?.Encode(Frame, f, EncodedFrame);
	}
	
	public virtual void Stop()
	{
		encoder?.Stop();
	}
}
