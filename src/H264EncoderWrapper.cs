/*
 * Encodes frames to H.264 through a native library identified by encoderId. Encode counts frames
 * and restarts the encoder past MaxEncodeFrames. It decides whether this frame must be a key
 * frame, then pushes NV12 input directly or first converts other formats to NV12 and joins the
 * planes into one array. EncodeNv12 pushes the frame, pops the encoded bytes and hands them to the
 * caller's callback. Init must run before Encode.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using FM.LiveSwitch;
using FM.LiveSwitch.Yuv;
using UnityEngine;

public class H264EncoderWrapper : Encoderbase
{
    private const string DllName = "H264X_FL";

    // Declare external methods
    [DllImport(DllName)]
    private static extern int CreateH264Encoder(ushort width, ushort height, uint bitrate, uint keyFrameDistance);

    [DllImport(DllName)]
    private static extern IntPtr PushFrame(int encoderId, byte[] frameData, uint width, uint height, bool forceKeyframe);

    [DllImport(DllName)]
    private static extern int PopFrame(int encoderId, byte[] dataBuffer, ref uint dataSize);

    [DllImport(DllName)]
    private static extern void DisposeEncoder(int encoderId);

    /// <summary>
    /// -1 means no native encoder; every native call is skipped while it is negative.
    /// </summary>
    private int encoderId = -1; // Encoder ID received from the library
    public bool IsWaitingForFrame = false;
    
    public void InitEncoder(int width, int height, int bitrate, int keyFrameDistance)
    {
        encoderId = CreateH264Encoder((ushort)width, (ushort)height, (uint)bitrate, (uint)keyFrameDistance);
        if (encoderId < 0)
        {
            Debug.LogError("Failed to create H264 Encoder");
        }
        
        // The converter is created even when encoder creation failed.
        ImageConverter = new ImageConverter(VideoFormat.Nv12);    // for upscaling and lower tje share memory
    }

    public string EncodeFrameInternal(byte[] frameData, int width, int height)
    {
        if (encoderId < 0)
        {
            return "Encoder not initialized";
        }

        IntPtr result = PushFrame(encoderId, frameData, (uint)width, (uint)height, ForceKeyFrame);
        // On a null pointer, ForceKeyFrame stays set, so the key-frame request carries over to the
        // next frame.
        if (result == IntPtr.Zero)
        {
            return "Failed to push frame";
        }

        string statusMessage = Marshal.PtrToStringAnsi(result);
        // The encoder has taken the key frame request with this frame.
        ForceKeyFrame = false;

        // Any status other than OK returns null, which EncodeNv12 treats as no output.
        if (statusMessage == "OK")
        {
            IsWaitingForFrame = true;
            return "OK";
        }

        return null;
    }

    public byte[] GetEncodedFrame()
    {
        if (encoderId < 0 || !IsWaitingForFrame)
        {
            return null;
        }

        uint dataSize = 0;
        // 4mb max per frame
        byte[] dataBuffer = new byte[4 * 1024 * 1024];

        // try to pop now
        if (PopFrame(encoderId, dataBuffer, ref dataSize) != 0 || dataSize == 0)
        {
            // IsWaitingForFrame stays set after a failed pop.
            Debug.LogError("Failed to pop encoded frame");
            return null;
        }

        IsWaitingForFrame = false;

        Array.Resize(ref dataBuffer, (int)dataSize);
        return dataBuffer; // Return the resized array, not the original buffer
    }

    public void DisposeEncoder()
    {
        if (encoderId < 0)
        {
            return;
        }

        DisposeEncoder(encoderId);
        encoderId = -1;
    }

    public override void Encode(byte[] Frame, VideoFormat f, Action1<byte[]> EncodedFrame)
    {
        IsEncodingFrame = true;
        // As in the decoder, the old count is compared, so the restart comes on the 9002nd frame
        // with the default 9000.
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
        }
        else if (Encoderbase.DoForceKeyFrameAfterXFrames)
        {
            // With ForceKeyFrameAfterXFrames at 20 and no outside request, the counter reaches 20
            // on every 20th frame and that frame is pushed as a key frame; an outside request
            // resets the count to 0.
            if (++ForceKeyFrameAfterXFramesCounter >= Encoderbase.ForceKeyFrameAfterXFrames)
            {
                ForceKeyFrameAfterXFramesCounter = 0;
                ForceKeyFrame = true;
            }
        }

        // NV12 input skips the converter.
        if (f == VideoFormat.Nv12)
        {
            EncodeNv12(Frame, EncodedFrame);
            return;
        }
        // Width and Height describe the input frame as well as the encoder size.
        EncodeFrame = new VideoBuffer(Width, Height, DataBuffer.Wrap(Frame), f);

        ImageConverter.ProcessBuffer(EncodeFrame).Then(buffer =>                                  // Converts Input Image to specific Output Image Format
        {
            byte[] d = null;
            // Multi-plane output is copied plane after plane into one array; for 640x480 NV12 that
            // is 307200 + 153600 = 460800 bytes.
            if (buffer.DataBuffers.Length > 1)
            {
                d = new byte[buffer.DataBuffers[0].Length + buffer.DataBuffers[1].Length];
                Array.Copy(buffer.DataBuffers[0].Data,buffer.DataBuffers[0].Index,d, 0,buffer.DataBuffers[0].Length);
                Array.Copy(buffer.DataBuffers[1].Data,buffer.DataBuffers[1].Index,d, buffer.DataBuffers[0].Length,buffer.DataBuffers[1].Length);
            }
            else
            {
                d = buffer.DataBuffer.ToBytes(); // Nv12
            }
            EncodeNv12(d, EncodedFrame);
            // The input wrapper is freed only after the encode in this callback has run.
            EncodeFrame.Free();
        });
    }

    private void EncodeNv12(byte[] buffer, Action1<byte[]> EncodedFrame)
    {
        string result = EncodeFrameInternal(buffer, Width, Height);

        // The callback may receive null when the pop fails.
        if (result != null && result == "OK")
        {
            byte[] encodedFrame = GetEncodedFrame();
            if (EncodedFrame != null)
                EncodedFrame(encodedFrame);
        }
        // On the converter path this runs inside the conversion callback.
        IsEncodingFrame = false;
    }

    public override void Init()
    {
        InitEncoder(Width, Height, Bitrate, KeyframeDistance);
    }

    public override void Stop()
    {
        DisposeEncoder();
    }

    void OnApplicationQuit()
    {
        DisposeEncoder();
    }
}
