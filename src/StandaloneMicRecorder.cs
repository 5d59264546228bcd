/*
 * Desktop capture through CSCore: WaveIn records 16 kHz 16-bit mono PCM from the chosen device,
 * while WASAPI loopback capture supplies what is being played. With DoAEC, microphone bytes go to
 * EchoCancellation.RegisterFrameRecorded and processed frames leave through OnDataAvailable;
 * loopback audio is reduced to its first channel, resampled to 16 kHz and cut into 20 ms frames
 * for RegisterFramePlayed. DebugAudio also plays the processed bytes back through a streamed clip.
 * StopRecording detaches both handlers, then stops and disposes both captures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CSCore;
using CSCore.CoreAudioAPI;
using CSCore.SoundOut;
using FrostweepGames.VoicePro;
using UnityEngine;
 
public class StandaloneMicRecorder : MicrophoneInterface
{
    public bool IsRecording = false;
    /// <summary>
    /// Processed bytes queued only when DebugAudio is set and drained by Pcmreadercallback.
    /// </summary>
    public List<byte> _buffer = new List<byte>();
    public bool DebugAudio = false;
    private AudioClip TestClip;
    public AudioSource TestSource;
    private CSCore.SoundIn.WaveIn Recorder;
    private WaveOut waveOut;
    public CSCore.Streams.SoundInSource _soundInSource;
    private CSCore.SoundIn.WasapiLoopbackCapture _loopbackCapture;
    private EchoCancellation _echoCancellation;
    public int PlaySampleRate = 16000;
    public int SampleSize = 16000;
    public int Latency = 200;
    public int ChunkTime = 100;
    public bool DoAEC = true;
    public override void StartRecording(int deviceid = 0)
    {
        int outputSampleRate = AudioSettings.outputSampleRate;
        int bufferLength;
        int numBuffers = 0;
        AudioSettings.GetDSPBufferSize(out bufferLength, out numBuffers);

        // The buffer duration is converted to milliseconds before flooring; for example, 1024
        // samples at 48000 Hz gives floor(21.3) = 21.
        Latency = Mathf.FloorToInt((float) bufferLength / (float) outputSampleRate * 1000);

        // Both rates match the WaveIn format and the loopback resampling target.
        EchoCancellation.SampleRate = 16000;
        EchoCancellation.SampleRatePlayback = 16000;
        EchoCancellation.Channels = 1;
        EchoCancellation.Channels = 1;
        EchoCancellation.Latency = Latency;
        EchoCancellation.ChunkTime = ChunkTime;
        // 20 ms at 16000 Hz gives loopback frames of 320 samples.
        EchoCancellation.ChunkTimePlayBack = 20;

        _echoCancellation = new EchoCancellation();
        
        if(IsRecording)
            return;

        var enumerator = new MMDeviceEnumerator();
        try
        {
            // Recorder.Latency takes ChunkTime, so each DataAvailable event carries roughly
            // ChunkTime ms of 16-bit mono PCM.
            Recorder = new CSCore.SoundIn.WaveIn(new WaveFormat(16000, 16, 1, AudioEncoding.Pcm));
            Recorder.Latency = ChunkTime;
            
            var capture_collection = CSCore.SoundIn.WaveInDevice.EnumerateDevices().ToList();
            // deviceid indexes the list of WaveIn devices; a bad index, like any other setup
            // error, is caught below.
            Recorder.Device = capture_collection[deviceid];
            Recorder.DataAvailable += RecorderDataAvailable;
            
            Recorder.Initialize();
            
            Recorder.Start();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            // A null Recorder tells StopRecording to skip the microphone capture.
            Recorder = null;
        }

        var _waveFormat = new WaveFormat(16000, 16, 1);

        var _loopbackCollection =
            enumerator.EnumAudioEndpoints(
                DataFlow.Render, DeviceState.Active);

        try
        {
            _loopbackCapture = new CSCore.SoundIn.WasapiLoopbackCapture(0, _waveFormat);
            _loopbackCapture.Initialize();
            _loopbackCapture.Start();
            _loopbackCapture.DataAvailable += LoopbackCaptureOnDataAvailable;
        }
        catch (Exception e) {
            Debug.LogError($" _loopbackCapture issue {e}");
            _loopbackCapture = null;
        }

        // This flag is set even when either capture failed; a failed recorder is left null and
        // StopRecording skips it.
        IsRecording = true;

        // The streamed clip holds SampleSize samples at PlaySampleRate and loops, pulling its data
        // from Pcmreadercallback.
        if (DebugAudio)
        {
            TestClip = AudioClip.Create("BufferedClip_", SampleSize, 1, PlaySampleRate, true,
                Pcmreadercallback);

            if (!TestSource)
            {
                // When no TestSource was assigned, one is created on a new GameObject.
                TestSource = new GameObject("Souce").AddComponent<AudioSource>();
            }
            
            TestSource.clip = TestClip; 
            TestSource.loop = true;
            TestSource.Play();

        }
    }

    private List<float> LoopbackCaptureBuffer = new List<float>();
    
    private void RecorderDataAvailable(object sender, CSCore.SoundIn.DataAvailableEventArgs e)
    {
        if (DoAEC)
        {
            // Registering and processing use the same EchoCancellation instance, so each recorded
            // buffer yields its processed frames through this callback.
            Action<byte[]> OnAECFrame = delegate(byte[] array)
            {
                    
                if (DebugAudio)
                {
                    _buffer.AddRange(array);
                }
                
                OnDataAvailable?.Invoke(array);
            };
            
            // OUTGOING PART OF VOICE CHAT
            _echoCancellation.RegisterFrameRecorded(e.Data);
            _echoCancellation.GetProcessEchoCancellationFrame(OnAECFrame);
        }

        else {
            // Without AEC, the raw 16-bit PCM bytes are passed on unchanged.
            OnDataAvailable?.Invoke(e.Data);
        }
    }

    
    private void LoopbackCaptureOnDataAvailable(object sender, CSCore.SoundIn.DataAvailableEventArgs e)
    {
        // Only the first channel is kept; unlike Resampler.StereoToMono, the other channels are
        // not averaged in.
        int channel = 0;
        // Convert bytes to float samples
        int bytesPerSample = _loopbackCapture.WaveFormat.BitsPerSample / 8;
        // Counts frames across all channels: 3840 bytes of 4-byte samples in 2 channels give 480
        // frames.
        int numSamples = e.ByteCount / bytesPerSample / _loopbackCapture.WaveFormat.Channels;
        float[] samples = new float[numSamples];
        
        for (int n = 0; n < numSamples; n++)
        {
            // Frame n starts at n times bytesPerSample times the channel count: byte 8n for 4-byte
            // stereo.
            int sampleIndex = n * bytesPerSample * _loopbackCapture.WaveFormat.Channels + channel * bytesPerSample;
            // Decoding reads each sample as a 32-bit float, whatever bit depth the capture
            // reports.
            samples[n] = BitConverter.ToSingle(e.Data, e.Offset + sampleIndex);
        }
        
            // Resample to target sample rate
       var outputSamples = Resampler.ResampleMono(samples, e.Format.SampleRate, 16000);

       LoopbackCaptureBuffer.AddRange(outputSamples);

       int bufferLength = EchoCancellation.ChunkTimePlayBack * EchoCancellation.SampleRatePlayback / 1000;
       // INCOMING PART OF VOICE CHAT
       while (LoopbackCaptureBuffer.Count >= bufferLength)
       {
           var correctFrame = LoopbackCaptureBuffer.GetRange(0, bufferLength).ToArray();

           _echoCancellation.RegisterFramePlayed(correctFrame);

           LoopbackCaptureBuffer.RemoveRange(0, bufferLength);
       }
    }
    /// <summary>
    /// Reads 16-bit samples in machine byte order and divides by 32767, so a trailing odd byte is
    /// ignored and -32768 lands just below -1.
    /// </summary>
    public static float[] ByteToFloat(byte[] bytesData)
    {
        var floats = new float[bytesData.Length / 2];
        for (int i = 0; i < floats.Length; i++)
        {
            floats[i] = BitConverter.ToInt16(bytesData, i * 2) / 32767f;
        }

        return floats;
    }

    public override void StopRecording()
    {
        if (IsRecording)
        {
            // Handlers are detached before Stop and Dispose so that no callback runs against
            // disposed captures.
            if (_loopbackCapture != null)
                _loopbackCapture.DataAvailable -= LoopbackCaptureOnDataAvailable;
            if (Recorder != null)
                Recorder.DataAvailable -= RecorderDataAvailable;

            IsRecording = false;

            _loopbackCapture?.Stop();
            _loopbackCapture?.Dispose();
            
            Recorder?.Stop();
            Recorder?.Dispose();
        }
    }

    /// <summary>
    /// Fills the clip the same way SpeakerAudioListner fills its buffer, taking each queued byte as
    /// one sample value and padding with zeros when the queue runs out.
    /// </summary>
    private void Pcmreadercallback(float[] data)
    {
        if (_buffer.Count >= data.Length)
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = _buffer[i];
            }

            _buffer.RemoveRange(0, data.Length);
        }
        else if (_buffer.Count > 0)
        {
            for (int i = 0; i < _buffer.Count; i++)
            {
                data[i] = _buffer[i];
            }

            for (int i = _buffer.Count; i < data.Length; i++)
            {
                data[i] = 0;
            }

            _buffer.Clear();
        }
        else
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0;
            }
        }
    }

    /// <summary>
    /// Converts two <see cref="byte"/> into an equivalent <see cref="float"/> value.
    /// </summary>
    /// <param name="firstByte">Left-most byte to be converted.</param>
    /// <param name="secondByte">Right-most byte to be converted.</param>
    private static float bytesToFloat(byte firstByte, byte secondByte)
    {
        // Convert two bytes to one short (little endian)
        short s = (short)((secondByte << 8) | firstByte);
        // Convert to range from -1 to (just below) 1
        return s / 32768.0F;
    }
}
