using System;
using FM.LiveSwitch;
using FM.LiveSwitch.Vp8;
using FM.LiveSwitch.Yuv;
using UnityEngine;

/// <summary>
/// Encodes through LiveSwitch VP8. Each frame is delivered as one array joined from the payload's
/// two buffers.
/// </summary>
public class VP8Encoder : Encoderbase
{
	public VideoEncoder encoder;

	public override void Init()
	{
		encoder = new FM.LiveSwitch.Vp8.Encoder();

		encoder.Width = Width;
		encoder.Height = Height;
		
		ImageConverter = new ImageConverter(VideoFormat.Vp8);    // for upscaling and lower tje share memory (not on vp8... there downscaling)
		// Init
		encoder.Start();
	}

	public override void Encode(byte[] Frame, VideoFormat f, Action1<byte[]> EncodedFrame)
	{
		IsEncodingFrame = true;
		// The restart replaces the LiveSwitch encoder and the converter with new instances.
		if (FrameCounter++ > MaxEncodeFrames)
		{
			FrameCounter = 0;
			Stop();
			Init();	
		}

		// check force key frame start :
		if (ForceKeyFrame)
		{
			// but we reflesh the timer now.
			ForceKeyFrameAfterXFramesCounter = 0;
			encoder.ForceKeyFrame = true;
			ForceKeyFrame = false;
		}
		else if (Encoderbase.DoForceKeyFrameAfterXFrames)
		{
			// Counts frames since the last key frame request. With the default of 20, the 20th
			// frame without a request sets ForceKeyFrame.
			if (++ForceKeyFrameAfterXFramesCounter >= Encoderbase.ForceKeyFrameAfterXFrames)
			{
				ForceKeyFrameAfterXFramesCounter = 0;
				ForceKeyFrame = true;
			}
		}
			
		EncodeFrame = new VideoBuffer(Width, Height, DataBuffer.Wrap(Frame), f);
		ImageConverter.ProcessBuffer(EncodeFrame).Then(buffer =>                                  // Converts Input Image to specific Output Image Format
		{
			VideoBuffer encodedFramePayload = encoder.ProcessBuffer(buffer);                    // Create Encoded Payload with input buffer
					
			// for vp8 encoder - this is yuv data so we need to split up.
			if (encodedFramePayload.DataBuffers.Length > 2)
			{
				Debug.LogError("not allowed");
			}
			else
			{
				// add both to one and send over network
				var bufVp8 = new byte[encodedFramePayload.DataBuffers[0].Length + encodedFramePayload.DataBuffers[1].Length];
				Array.Copy(encodedFramePayload.DataBuffers[0].Data,encodedFramePayload.DataBuffers[0].Index,bufVp8, 0,encodedFramePayload.DataBuffers[0].Length);
				Array.Copy(encodedFramePayload.DataBuffers[1].Data,encodedFramePayload.DataBuffers[1].Index,bufVp8, encodedFramePayload.DataBuffers[0].Length,encodedFramePayload.DataBuffers[1].Length);
				
				if (EncodedFrame != null)
					EncodedFrame(bufVp8);
			}

			IsEncodingFrame = false;

			// release 
			encodedFramePayload.Free();
			EncodeFrame.Free();
		});
	}
	
	public override void Stop()
	{
		encoder?.Stop();
		encoder?.Destroy();
		ImageConverter?.Destroy();
	}
}
