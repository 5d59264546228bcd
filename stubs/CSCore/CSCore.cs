// Stand-in for the CSCore audio library (CSCore, CSCore.SoundIn, CSCore.CoreAudioAPI): there are no
// audio devices. Wave-in devices enumerate to none, the endpoint enumerator finds none, and a loopback
// capture fails to initialize; no data is ever raised.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CSCore
{
    public enum AudioEncoding : short
    {
        Unknown = 0,
        Pcm = 1,
        IeeeFloat = 3,
    }

    public class WaveFormat
    {
        public WaveFormat(int sampleRate, int bits, int channels, AudioEncoding encoding = AudioEncoding.Pcm)
        {
            SampleRate = sampleRate;
            BitsPerSample = bits;
            Channels = channels;
        }

        public int SampleRate { get; }
        public int BitsPerSample { get; }
        public int Channels { get; }
    }
}

namespace CSCore.CoreAudioAPI
{
    public enum DataFlow
    {
        Render = 0,
        Capture = 1,
        All = 2,
    }

    [Flags]
    public enum DeviceState
    {
        Active = 1,
        Disabled = 2,
        NotPresent = 4,
        UnPlugged = 8,
        All = 15,
    }

    public class MMDevice
    {
    }

    public class MMDeviceCollection : IEnumerable<MMDevice>
    {
        private readonly List<MMDevice> m_Devices = new List<MMDevice>();

        public IEnumerator<MMDevice> GetEnumerator() => m_Devices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MMDeviceEnumerator
    {
        /// <summary>The audio endpoints of that flow and state: none here.</summary>
        public MMDeviceCollection EnumAudioEndpoints(DataFlow dataFlow, DeviceState stateMask) => new MMDeviceCollection();
    }
}

namespace CSCore.SoundIn
{
    public class DataAvailableEventArgs : EventArgs
    {
        public DataAvailableEventArgs(byte[] data, int offset, int byteCount, WaveFormat format)
        {
            Data = data;
            Offset = offset;
            ByteCount = byteCount;
            Format = format;
        }

        public byte[] Data { get; }
        public int Offset { get; }
        public int ByteCount { get; }
        public WaveFormat Format { get; }
    }

    public class WaveInDevice
    {
        /// <summary>The wave-in (microphone) devices: none here.</summary>
        public static IEnumerable<WaveInDevice> EnumerateDevices()
        {
            yield break;
        }
    }

    public class WaveIn : IDisposable
    {
        public WaveIn(WaveFormat waveFormat)
        {
            WaveFormat = waveFormat;
        }

        public event EventHandler<DataAvailableEventArgs> DataAvailable;

        public WaveFormat WaveFormat { get; }
        public int Latency { get; set; } = 100;
        public WaveInDevice Device { get; set; }

        public void Initialize()
        {
            if (Device == null)
            {
                throw new InvalidOperationException("No wave-in device.");
            }
        }

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Captures what the speakers play: with no render device it cannot initialize.</summary>
    public class WasapiLoopbackCapture : IDisposable
    {
        public WasapiLoopbackCapture(int latency, WaveFormat defaultFormat)
        {
            WaveFormat = defaultFormat;
        }

        public event EventHandler<DataAvailableEventArgs> DataAvailable;

        public WaveFormat WaveFormat { get; }

        public void Initialize() => throw new InvalidOperationException("No audio render device.");

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace CSCore.SoundOut
{
    public class WaveOut
    {
    }
}

namespace CSCore.Streams
{
    public class SoundInSource
    {
    }
}
