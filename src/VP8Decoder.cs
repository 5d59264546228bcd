/*
 * Decodes VP8 frames with the LiveSwitch Vp8 decoder and converts the output to RGB in
 * LastDecodedData. A Decode call with no decoder yet only runs Init and drops that frame. Later
 * calls restart the decoder when the incoming size changes, refresh the target size when Scale
 * changes, decode, and free the previous decoded buffer. Byte input is wrapped with the current
 * width and height, so it never triggers the resize path by itself.
 */
using System;
using FM.LiveSwitch;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using UnityEngine;

public class VP8Decoder : DecoderBase
{
	public VideoDecoder decoder;
	public VideoBuffer DecoderFrame;

	public VP8Decoder()
	{
	}
	
	public override void Decode(byte[] data)
	{
		Decode(new VideoBuffer(width, height, DataBuffer.Wrap(data), VideoFormat.Vp8));
	}
	
	public override void Decode(VideoBuffer buffer)
	{
		IsDecodingFrame = true;
		IsDoneDecode = false;
		try
		{
			
			// DecoderBridge.Init already calls Init, so frames arriving through the bridge do not
			// take this branch.
			if (decoder == null)
			{
				IsDoneDecode = true;
				Init();
				IsDoneDecode = false;
				return;
			}
			else
			{
				// Only reachable through Decode(VideoBuffer) with a buffer of a different size.
				if (buffer.Width != width || buffer.Height != height)
				{
					width = buffer.Width;
					height = buffer.Height;
				
					decoder.Stop();
					decoder.Width = width;
					decoder.Height = height;
					decoder.Start();
					
					TargetWidth = Mathf.FloorToInt(width * Scale);
					TargetHeight = Mathf.FloorToInt(height * Scale);
					TargetWidth -= (TargetWidth % 2);
					TargetHeight -= (TargetHeight % 2);
					
					Debug.Log("reinit decoder " + width + " " + height);
				}
			}

			
			// because we can change the frame size at any time
			if (DecodeImageConverter.MaxOutputScale != Scale)
			{
				DecodeImageConverter.TargetScale = Scale;
				DecodeImageConverter.MinScale = Scale;
				DecodeImageConverter.MaxScale = Scale;
					
				TargetWidth = Mathf.FloorToInt(width * Scale);
				TargetHeight = Mathf.FloorToInt(height * Scale);

				TargetWidth -= (TargetWidth % 2);
				TargetHeight -= (TargetHeight % 2);
					
				Debug.Log("change scale " + Scale + " " + TargetWidth + " " + TargetHeight);
			}
				
			// The previous frame is freed only after the new one is obtained, so DecoderFrame
			// holds the latest output until Stop.
			VideoBuffer previousFrame = DecoderFrame;
			DecoderFrame = decoder?.ProcessBuffer(buffer);
			previousFrame?.Free();
					
			DecodeImageConverter.ProcessBuffer(DecoderFrame).Then(videoBuffer =>                            // Converts Input Image to specific Output Image Format
			{
				if (!this.IsFreezed)
				{
					lock (DecoderLock)
					{
						LastDecodedData = videoBuffer.DataBuffer.ToArray();
					}
							
					IsNewFrameAvailable = true;
				}
			});
		}
		catch (Exception e)
		{
			IsDecodingFrame = false;
			Debug.LogError("Failed to decode " + e.Message);
		}

		IsDoneDecode = true;
		IsDecodingFrame = false;
	}

	public override void Stop()
	{
        // Requires Init to have run, since decoder is used without a null check.
        this.decoder.Stop();
		
		if(DecoderFrame != null)
			DecoderFrame.Free();
		DecoderFrame = null;
	}

	public override void Init()
	{
		// Decoder
		decoder = new FM.LiveSwitch.Vp8.Decoder();
		decoder.Width = width;
		decoder.Height = height;
		decoder.Start();
		
		// Converts from VP8 to RGB.
		DecodeImageConverter = new ImageConverter(VideoFormat.Vp8, VideoFormat.Rgb);
	}
}
