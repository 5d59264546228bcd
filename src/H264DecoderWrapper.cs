/*
 * Decodes H.264 through a native library. Init creates a native decoder for the given size plus an
 * NV12-to-RGB ImageConverter. Decode pushes a compressed frame and pops one NV12 frame, then wraps
 * and converts it and stores the RGB bytes in LastDecodedData. decoderId names the native decoder,
 * with -1 meaning none; Stop disposes it and frees the last frame buffer.
 */
using System;
using System.Runtime.InteropServices;
using FM.LiveSwitch;
using FM.LiveSwitch.Yuv;
using UnityEngine;

public class H264DecoderWrapper : DecoderBase
{
    private const string DllName = "H264X_FL";
    
    // Declare external methods
    [DllImport(DllName)]
    private static extern int CreateH264Decoder(ushort width, ushort height);
    
    [DllImport(DllName)]
    private static extern IntPtr PushH264Frame(int decoderId, byte[] frameData, uint dataSize);

    [DllImport(DllName)]
    private static extern int PopDecodedFrame(int decoderId, byte[] frameData, ref uint frameSize);

    [DllImport(DllName)]
    private static extern void DisposeDecoder(int decoderId);

	/// <summary>
	/// Any negative value, including a failed create, makes DecodeFrame and GetDecodedFrame return
	/// without calling native code.
	/// </summary>
	public int decoderId = -1; // Decoder ID received from the library
	/// <summary>
	/// Set by DecodeFrame and cleared only by a successful pop, so GetDecodedFrame returns null
	/// unless a frame was pushed.
	/// </summary>
	public bool IsWaitingForFrame = false;
	public VideoBuffer DecoderFrame;
	

	public void InitDecoder(int width, int height)
	{
		decoderId = CreateH264Decoder((ushort)width, (ushort)height);
		// A failure is only logged; decoderId stays negative and later DecodeFrame calls return
		// the not-initialized message.
		if (decoderId < 0)
		{
			Debug.LogError("Failed to create H264 Decoder");
		}
	}
	
    public string DecodeFrame(byte[] frameData)
    {
        if (decoderId < 0)
        {
            return "Decoder not initialized";
        }
        IntPtr result = PushH264Frame(decoderId, frameData, (uint)frameData.Length);
        // Set whatever status string the push returned.
        IsWaitingForFrame = true;
        return Marshal.PtrToStringAnsi(result);
    }

    public byte[] GetDecodedFrame()
    {
        if (decoderId < 0 || !IsWaitingForFrame)
        {
            return null;
        }

        uint frameSize = 0;
        // 4 mb possible decoded frame.
        byte[] frameData = new byte[4 * 1024 * 1024];

        // On failure IsWaitingForFrame stays set.
        if (PopDecodedFrame(decoderId, frameData, ref frameSize) != 0 || frameSize <= 0)
        {
            return null;
        }

        // Trims the 4 MB buffer to the reported size; a 640x480 NV12 frame is 640 * 480 * 1.5 =
        // 460800 bytes.
        Array.Resize(ref frameData, (int)frameSize); 
        IsWaitingForFrame = false;  // reset and wait new frame
        return frameData; // Return the resized array, not the original buffer
    }

    public void DisposeDecoder()
    {
        if (decoderId >= 0)
        {
            DisposeDecoder(decoderId);
            // Resetting the id makes a second dispose do nothing.
            decoderId = -1;
        }
    }
    
    void OnApplicationQuit()
    {
        DisposeDecoder();
    }

    public override void Decode(byte[] data)
    {
	    // With no native decoder, DecodeFrame returns before it sets IsWaitingForFrame.
	    DecodeFrame(data);
	    
        if (IsWaitingForFrame)
        {
            IsDecodingFrame = true;
            IsDoneDecode = false;
            
            byte[] decodedData = GetDecodedFrame();

            if (decodedData != null)
            {
                try
                {
                    // The post-increment compares the old count, so with MaxDecodeFrames at 9000
                    // the rebuild happens on the 9002nd decoded frame (9001 > 9000). This frame is
                    // still converted afterwards.
                    if (FrameCounter++ > MaxDecodeFrames)
                    {
                        FrameCounter = 0;
                        Stop();
                        Init();	
                    }
			
                    // because we can change the frame size at any time
                    if (DecodeImageConverter.MaxOutputScale != Scale)
                    {
                        DecodeImageConverter.TargetScale = Scale;
                        DecodeImageConverter.MinScale = Scale;
                        DecodeImageConverter.MaxScale = Scale;
					
                        // Target sizes are floored and then made even; height 480 at Scale 0.52
                        // gives 249.6, then 249, then 248.
                        TargetWidth = Mathf.FloorToInt(width * Scale);
                        TargetHeight = Mathf.FloorToInt(height * Scale);

                        TargetWidth -= (TargetWidth % 2);
                        TargetHeight -= (TargetHeight % 2);
					
                        Debug.Log("change scale " + Scale + " " + TargetWidth + " " + TargetHeight);
                    }
                    
                    // Wrapped at the full width and height; the converter applies Scale.
                    DecoderFrame = new VideoBuffer(width, height, DataBuffer.Wrap(decodedData), VideoFormat.Nv12);

                    DecodeImageConverter.ProcessBuffer(DecoderFrame).Then(videoBuffer =>                            // Converts Input Image to specific Output Image Format
                    {
                        // While IsFreezed is set, converted frames are dropped and LastDecodedData
                        // keeps the last one.
                        if (!this.IsFreezed)
                        {
                            lock (DecoderLock)
                            {
                                // Assigned under DecoderLock, so code that takes the same lock
                                // while reading sees one stable array.
                                LastDecodedData = videoBuffer.DataBuffer.ToArray();
                            }
							
                            IsNewFrameAvailable = true;
                        }

                    });
				
                }
                catch (Exception e)
                {
                    // IsDoneDecode is still set below after an exception.
                    IsDecodingFrame = false;
                    Debug.LogError("Failed to decode " + e.Message);
                }
            }

            IsDoneDecode = true;
            IsDecodingFrame = false;
        }
    }

    public override void Stop()
    {
	    // DecodeImageConverter is kept here; Init replaces it.
	    DisposeDecoder();
	    
	    if(DecoderFrame != null)
		    DecoderFrame.Free();
	    DecoderFrame = null;
    }

    public override void Init()
    {
		// The native decoder is created before the converter; Decode needs both.
		InitDecoder(width,height);

		DecodeImageConverter = new ImageConverter(VideoFormat.Nv12, VideoFormat.Rgb);
    }
}
