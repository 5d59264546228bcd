// Stand-in for the VisionLib tracking SDK (Visometry.VisionLib.SDK.Core): there is no tracker. The
// tracking manager reports no initialized tracker unless a test sets TrackerInitialized; frames pushed
// to the synchronous manager are only kept (the last one). The licence path is held, never checked.
using System;
using UnityEngine;
using Visometry.VisionLib.SDK.Core.API.Native;
using Visometry.VisionLib.SDK.Core.Details;

namespace Visometry.VisionLib.SDK.Core
{
    public class TrackingManager : MonoBehaviour
    {
        private static TrackingManager s_Instance;

        /// <summary>The tracking manager in the scene.</summary>
        public static TrackingManager Instance => s_Instance != null ? s_Instance : (s_Instance = FindObjectOfType<TrackingManager>());

        /// <summary>Whether a tracker runs: never, unless a test says so.</summary>
        public bool TrackerInitialized { get; set; }

        public bool GetTrackerInitialized() => TrackerInitialized;

        protected virtual void Awake()
        {
            if (s_Instance == null)
            {
                s_Instance = this;
            }
        }
    }

    public class SynchronousTrackingManager : TrackingManager
    {
        public new static SynchronousTrackingManager Instance => TrackingManager.Instance as SynchronousTrackingManager;

        /// <summary>The last frame pushed.</summary>
        public Frame LastFrame { get; private set; }

        public void Push(Frame frame) => LastFrame = frame;
    }

    public class TrackingConfiguration : MonoBehaviour
    {
        [Serializable]
        public class FilePathReference
        {
            public enum FieldType
            {
                ExternalFile,
                TextAsset,
            }

            public string uri;
            public FieldType fieldType;
        }

        public static FilePathReference licenseFileReferenceStatic;
        public static string PathToLicenseFile;

        static TrackingConfiguration()
        {
            UnityEngine.StandIn.Player.Resetting += () =>
            {
                licenseFileReferenceStatic = null;
                PathToLicenseFile = null;
            };
        }
    }

    public static class CameraHelper
    {
        /// <summary>Turns the X and Y axes round.</summary>
        public static readonly Matrix4x4 flipXY = Matrix4x4.Scale(new Vector3(-1f, -1f, 1f));

        /// <summary>The pose a world-to-camera matrix gives: its translation column and rotation.</summary>
        public static void WorldToCameraMatrixToVLPose(Matrix4x4 worldToCameraMatrix, out Vector4 t, out Quaternion q)
        {
            t = worldToCameraMatrix.GetColumn(3);
            q = worldToCameraMatrix.rotation;
        }
    }
}

namespace Visometry.VisionLib.SDK.Core.API.Native
{
    /// <summary>A camera image in memory.</summary>
    public class Image
    {
        public byte[] Buffer { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Image CreateFromBuffer(byte[] buffer, int width, int height)
        {
            return new Image { Buffer = buffer, Width = width, Height = height };
        }
    }

    /// <summary>The camera's pose: rotation and position.</summary>
    public class ExtrinsicData
    {
        public ExtrinsicData(Quaternion rotation, Vector4 translation)
        {
            Rotation = rotation;
            Translation = translation;
        }

        public Quaternion Rotation { get; }
        public Vector4 Translation { get; }
    }

    /// <summary>The camera's lens (focal length, principal point); nothing is read from it here.</summary>
    public class IntrinsicData
    {
    }
}

namespace Visometry.VisionLib.SDK.Core.Details
{
    /// <summary>A frame for the synchronous tracker: the image and the camera's data.</summary>
    public class Frame
    {
        public Image image;
        public IntrinsicData intrinsicData;
        public ExtrinsicData extrinsicData;
    }
}
