/*
 * Captures microphone audio with Unity's Microphone API and removes speaker echo through
 * EchoCancellation. StartRecording sets the shared EchoCancellation settings, creates the
 * instance, opens a looping one-second clip and subscribes to AudioListnerExtender.OnLoopback,
 * adding that component to the listener when it is missing. Each Update polls the clip position,
 * appends newly written samples to _buffer and cuts them into ChunkTime frames; with DoAEC these
 * go to RegisterFrameRecorded, and processed bytes leave through OnDataAvailable. Loopback buffers
 * are downmixed, resampled to SampleRate, prefixed once with DelaySize ms of silence and cut into
 * ChunkTimePlayBack frames for RegisterFramePlayed.
 */
using System;
using System.Collections.Generic;
using FrostweepGames.VoicePro;
using UnityEngine;
using UnityEngine.Events;

public class MobileMicRecorder : MicrophoneInterface
{
    public bool IsRecording = false;

    /// <summary>
    /// Microphone samples copied out of the looping clip and still waiting to fill a whole
    /// ChunkTime frame.
    /// </summary>
    public List<float> _buffer = new List<float>();
    public float PassValue = 0.4f;
    public float GainAdded = 2;
    public bool DebugAudio = false;
    private AudioClip TestClip;
    public AudioSource TestSource;
    
    /// <summary>
    /// When not -1, ProcessRecording uses this in place of the live microphone position.
    /// </summary>
    private int _stopRecordPosition = -1;
    
    public AudioClip _workingClip;
    public string DeviceName;
    public int _lastPosition = 0;
    public int SampleRate = 16000;
    public int ChunkTime = 200;
    public int ChunkTimePlayBack = 32;
    public int DelaySize = 200;
    public int DelaySizemobile = 160;
    public bool AddDelay = true;
    public float PosMulti = 0.0001f;

    private static AudioListener _listener;
    public int Latency;
    public static AudioListener listener => FrostweepGames.VoicePro.Recorder.listener;
    
    /// <summary>
    /// Seconds counted down by Time.deltaTime; while it is positive, samples keep collecting in
    /// _buffer but no frames are sent.
    /// </summary>
    public float DelaySizeFloat;

    public List<float> RecordedBuffer = new List<float>();
    public bool DoAEC = true;
    public int DeviceId = 1;
    /// <summary>
    /// Resampled output samples waiting to fill a whole ChunkTimePlayBack frame; cleared by
    /// StopRecording.
    /// </summary>
    public List<float> LoopbackCaptureBuffer= new List<float>();
    public int outputSampleRate;
    public static int DspBufferSIze;
    public static int DspBufferNumber;
    public EchoCancellation echoCancellation;

    public override void StartRecording(int deviceId) {
        // The id is an index into Microphone.devices, used when StartRecording looks up
        // DeviceName.
        DeviceId = deviceId;
        StartRecording();
    }

    public override void StartRecording()
    {
        if(IsRecording)
            return;
      
        outputSampleRate = AudioSettings.outputSampleRate;

        AudioSettings.GetDSPBufferSize(out DspBufferSIze, out DspBufferNumber);
        
        Debug.Log($"outputSampleRate {outputSampleRate} {DspBufferSIze} {DspBufferNumber}");

        // The shared settings are assigned before the instance is constructed below; recorded and
        // played frames both use SampleRate and one channel.
        EchoCancellation.SampleRate = SampleRate;
        EchoCancellation.SampleRatePlayback = SampleRate;
        EchoCancellation.Latency = Latency;
        EchoCancellation.ChunkTime = ChunkTime;
        EchoCancellation.ChunkTimePlayBack = ChunkTimePlayBack;
        EchoCancellation.Channels = 1;
        EchoCancellation.ChannelsPlayback = 1;
        EchoCancellation.echoCancellationEnableDenoise = false;
        EchoCancellation.echoCancellationEnableAgc = true;
        
        FrostweepGames.VoicePro.DSP.WebRTC.WebRtcFilter.DefaultMode =  FrostweepGames.VoicePro.DSP.WebRTC.AecNlpMode.KAecNlpAggressive;

        echoCancellation = new EchoCancellation();
        
        int minFreq, maxFreq;
        // An id outside Microphone.devices throws here, before the loopback subscription or the
        // microphone has started.
        DeviceName = Microphone.devices[DeviceId];
        Microphone.GetDeviceCaps(DeviceName, out minFreq, out maxFreq);

        // Loopback frames arrive only through an AudioListnerExtender on the listener; with no
        // listener, nothing is registered as played.
        if (listener && !listener.GetComponent<AudioListnerExtender>())
        {
            listener.gameObject.AddComponent<AudioListnerExtender>();
        }

        AudioListnerExtender.OnLoopback.AddListener(LoopbackCaptureOnDataAvailable);
        // A looping one-second clip at SampleRate holds SampleRate samples, so the position wraps
        // each second, and ProcessRecording reads a buffer of that same size.
        _workingClip = Microphone.Start(DeviceName, /*loop*/true, /*lengthSec*/1, /*frequency*/SampleRate);
        
        Debug.Log($"{DeviceName} {minFreq} {maxFreq} {_workingClip.frequency} {SampleRate} ");
        
        IsRecording = true;

        SetupDevice();
    }

    public void SetupDevice()
    {
    }

    private void LoopbackCaptureOnDataAvailable(float[] loopback)
    {
        if(!IsRecording)
        {
            return;
        }
        
        // Resample to match desired format.
        var outputSamples = Resampler.ResampleStereoToMono(loopback, outputSampleRate , SampleRate);

        // Once per session, the played reference gets a head start of DelaySize ms of silence: 200
        // ms at 16000 Hz adds 3200 zeros.
        if (!WasDelayAdded)
        {
            WasDelayAdded = true;
            if (DelaySize > 0)
            {
                var array = new float[(int) (DelaySize / 1000f * SampleRate)];
                LoopbackCaptureBuffer.AddRange(array);
            }
        }
        
        LoopbackCaptureBuffer.AddRange(outputSamples);

        // With ChunkTimePlayBack 32 and 16000 Hz, frames are 512 samples; any remainder waits for
        // the next callback.
        int bufferLength = EchoCancellation.ChunkTimePlayBack * EchoCancellation.SampleRatePlayback / 1000;
        // INCOMING PART OF VOICE CHAT
        while (LoopbackCaptureBuffer.Count >= bufferLength)
        {
            var correctFrame = LoopbackCaptureBuffer.GetRange(0, bufferLength).ToArray();
            
            echoCancellation.RegisterFramePlayed(correctFrame);

            LoopbackCaptureBuffer.RemoveRange(0, bufferLength);
        }
    }

    public override void Update()
    {
        if (IsRecording) {
            ProcessRecording();
        }
    }

    private void ProcessRecording() {
        // Position, in samples, of the microphone's write head inside the looping clip.
        int pos = Microphone.GetPosition(DeviceName);

        if (_stopRecordPosition != -1)
            pos = _stopRecordPosition;
        
        // Recorded only so the log line below can show how the buffer changed during this poll.
        startBuffer = _buffer.Count;
        
        if (IsRecording || pos != _lastPosition) {
            
            // The whole one-second clip is copied from sample 0 each poll; only the part between
            // the last and current positions is kept.
            float[] buffer = new float[SampleRate];
            _workingClip.GetData(buffer, 0);
            
            if (_lastPosition != pos) {
                
                if (buffer.Length > 0) {

                    // The write head has wrapped past the clip's end: for example, last 15000 and
                    // pos 1000 take 1000 samples from the tail, then 1000 from the start.
                    if (_lastPosition > pos) {

                        _buffer.AddRange(GetChunk(buffer, _lastPosition, buffer.Length - _lastPosition));
                        _buffer.AddRange(GetChunk(buffer, 0, pos));

                    }
                    else {
                        _buffer.AddRange(GetChunk(buffer, _lastPosition, pos - _lastPosition));
                    }
                }
            }
            
            if(DelaySizeFloat  > 0) {
                DelaySizeFloat -= Time.deltaTime;
            }
            
            else {
                
                // With ChunkTime 200 at 16000 Hz, each recorded frame is 3200 samples.
                int bufferLength =  EchoCancellation.ChunkTime * EchoCancellation.SampleRate / 1000;

                while (_buffer.Count >= bufferLength)
                {
                    var inFrame = _buffer.GetRange(0, bufferLength).ToArray();

                    RecorderDataAvailable(inFrame);

                    _buffer.RemoveRange(0, bufferLength);
                    
                    Debug.Log($"Recorder {_buffer.Count - startBuffer} {_buffer.Count} {startBuffer} {pos} {inFrame.Length} ");
                }
                
            }

            _lastPosition = pos;
        } else {
            _lastPosition = pos;
        }
    }

    private int startBuffer = 0;

    /// <summary>
    /// Copies length elements starting at index into a new array and throws when that range runs
    /// past the source; a length of 0 gives an empty array.
    /// </summary>
    T[] GetChunk<T>(T[] data, int index, int length) {
        
        if(data.Length < index + length)
            throw new Exception("Input array less than parameters income!");
        
        T[] result = new T[length];
        Array.Copy(data, index, result, 0, length);

        return result;
    }

    private bool WasDelayAdded = false;
    
    private void RecorderDataAvailable(float[] chunk)
    {
        var inFrame = chunk;

        // With DoAEC, the frame is registered and processed output is delivered through
        // OnAECFrame; otherwise samples are only kept in RecordedBuffer, and only when DebugAudio
        // is set.
        if (DoAEC)
        {
            echoCancellation.RegisterFrameRecorded(inFrame);
        
            echoCancellation.GetProcessEchoCancellationFrame(OnAECFrame);
        }
        
        else if(DebugAudio){
            RecordedBuffer.AddRange(chunk);
        }
    }

    private void OnAECFrame(byte[] frames)
    {
        // Processed frames arrive as bytes and are passed on unchanged.
        OnDataAvailable?.Invoke(frames);
    }

    public override void StopRecording()
    {
        if (IsRecording)
        {
            Debug.Log($"MobileMicrophoneRecorder: StopRecording");
            Microphone.End(DeviceName);
            // Detaching from the static loopback event stops audio-thread callbacks from reaching
            // this recorder after the microphone ends.
            AudioListnerExtender.OnLoopback.RemoveListener(LoopbackCaptureOnDataAvailable);
            IsRecording = false;

            // OnEnd fires after IsRecording is cleared but before the buffers below are reset.
            OnEnd?.Invoke();
            
            // _lastPosition and the reference buffer are reset here, so a restart begins from a
            // clean state.
            _buffer?.Clear();
            _lastPosition = 0;
            LoopbackCaptureBuffer.Clear();
            // Clearing this makes the next StartRecording add the silence prefix again.
            WasDelayAdded = false;
        }
    }

    public UnityEvent OnEnd;
}
