// Stand-in for the Unity engine (UnityEngine.SystemInfo): this machine as .NET sees it, with no GPU.
// The device id, type and battery come from the player's settings (UnityEngine.StandIn.Player).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;
using UnityEngine.StandIn;

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }

    [Flags]
    public enum CopyTextureSupport
    {
        None = 0
    }
}

namespace UnityEngine
{
    public enum DeviceType
    {
        Unknown,
        Handheld,
        Console,
        Desktop
    }

    public enum OperatingSystemFamily
    {
        Other,
        MacOSX,
        Windows,
        Linux
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Player.DeviceUniqueIdentifier;
        public static DeviceType deviceType => Player.DeviceType;
        public static float batteryLevel => Player.BatteryLevel;
        public static string deviceModel => "PC";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;

        public static OperatingSystemFamily operatingSystemFamily =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? OperatingSystemFamily.Windows
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OperatingSystemFamily.MacOSX
            : RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OperatingSystemFamily.Linux
            : OperatingSystemFamily.Other;

        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 0;
        /// <summary>In megabytes.</summary>
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));

        public static string graphicsDeviceName => "Null Device";
        public static string graphicsDeviceVendor => "";
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static int graphicsMemorySize => 0;
        public static bool supportsAsyncGPUReadback => false;
        public static CopyTextureSupport copyTextureSupport => CopyTextureSupport.None;

        /// <summary>A hex digest of the machine name: the same on every run on this machine.</summary>
        internal static string DefaultDeviceId()
        {
            using (var sha1 = SHA1.Create())
            {
                var hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
