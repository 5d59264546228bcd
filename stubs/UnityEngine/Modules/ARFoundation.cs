// Stand-in for Unity's AR Foundation and AR Subsystems packages (UnityEngine.XR.ARFoundation,
// UnityEngine.XR.ARSubsystems): there is no AR camera. The session's state stays None (no device)
// unless a test sets ARSession.state; anchors are only made while the session tracks. Managers are
// plain components holding their settings; planes and anchors hold what is set on them.
using System;

namespace UnityEngine.XR.ARSubsystems
{
    /// <summary>The id of a tracked thing (plane, anchor...): two numbers.</summary>
    [Serializable]
    public struct TrackableId : IEquatable<TrackableId>
    {
        public ulong subId1;
        public ulong subId2;

        public TrackableId(ulong subId1, ulong subId2)
        {
            this.subId1 = subId1;
            this.subId2 = subId2;
        }

        public bool Equals(TrackableId other) => subId1 == other.subId1 && subId2 == other.subId2;

        public override bool Equals(object obj) => obj is TrackableId other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(subId1, subId2);

        public override string ToString() => $"{subId1:X16}-{subId2:X16}";
    }

    public enum TrackingState
    {
        None = 0,
        Limited = 1,
        Tracking = 2,
    }

    public enum PlaneAlignment
    {
        None = 0,
        HorizontalUp = 100,
        HorizontalDown = 101,
        Vertical = 200,
        NotAxisAligned = 300,
    }

    public enum PlaneClassification
    {
        None = 0,
        Wall = 1,
        Floor = 2,
        Ceiling = 3,
        Table = 4,
        Seat = 5,
        Door = 6,
        Window = 7,
    }
}

namespace UnityEngine.XR.ARFoundation
{
    using UnityEngine.XR.ARSubsystems;

    public enum ARSessionState
    {
        None = 0,
        Unsupported = 1,
        CheckingAvailability = 2,
        NeedsInstall = 3,
        Installing = 4,
        Ready = 5,
        SessionInitializing = 6,
        SessionTracking = 7,
    }

    public enum TrackingMode
    {
        DontCare = 0,
        RotationOnly = 1,
        PositionAndRotation = 2,
    }

    public enum CameraFacingDirection
    {
        None = 0,
        World = 1,
        User = 2,
    }

    public class ARSession : MonoBehaviour
    {
        static ARSession()
        {
            StandIn.Player.Resetting += () => state = ARSessionState.None;
        }

        /// <summary>The AR session's state: None (no AR device) unless a test sets it.</summary>
        public static ARSessionState state { get; set; }

        public TrackingMode requestedTrackingMode { get; set; } = TrackingMode.PositionAndRotation;

        /// <summary>Drops what the session tracked: here, the anchors.</summary>
        public void Reset()
        {
            foreach (ARAnchor anchor in FindObjectsOfType<ARAnchor>())
            {
                Destroy(anchor.gameObject);
            }
        }
    }

    public class ARSessionOrigin : MonoBehaviour
    {
    }

    public class ARInputManager : MonoBehaviour
    {
    }

    public class ARPlaneManager : MonoBehaviour
    {
    }

    public class ARPointCloudManager : MonoBehaviour
    {
    }

    public class ARRaycastManager : MonoBehaviour
    {
    }

    public class ARCameraManager : MonoBehaviour
    {
        public CameraFacingDirection requestedFacingDirection { get; set; } = CameraFacingDirection.World;
        public bool autoFocusRequested { get; set; } = true;
    }

    public class ARPlane : MonoBehaviour
    {
        public TrackableId trackableId { get; set; }
        public PlaneClassification classification { get; set; }
        public PlaneAlignment alignment { get; set; }
        public TrackingState trackingState { get; set; }
    }

    public class ARPlaneMeshVisualizer : MonoBehaviour
    {
    }

    public class ARAnchor : MonoBehaviour
    {
    }

    public struct ARRaycastHit
    {
        public Pose pose { get; set; }
        public float distance { get; set; }
    }

    public class ARAnchorManager : MonoBehaviour
    {
        /// <summary>An anchor at the pose, under this manager's object; null while the session does not track.</summary>
        public ARAnchor AddAnchor(Pose pose)
        {
            if (ARSession.state != ARSessionState.SessionTracking)
            {
                return null;
            }
            GameObject go = new GameObject("Anchor");
            go.transform.SetParent(transform, false);
            go.transform.SetPositionAndRotation(pose.position, pose.rotation);
            return go.AddComponent<ARAnchor>();
        }

        public bool RemoveAnchor(ARAnchor anchor)
        {
            if (anchor == null)
            {
                return false;
            }
            Destroy(anchor.gameObject);
            return true;
        }
    }
}
