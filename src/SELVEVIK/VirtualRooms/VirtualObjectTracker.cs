using UnityEngine;
using UnityEngine.Events;
using SELVEVIK.Tools;

namespace SELVEVIK.VirtualRooms
{
    /// <summary>
    /// Is responsible to push a message if transform has changed
    /// </summary>
    public class VirtualObjectTracker
    {
        public Transform targetTransform;
        public SerializedTransform currTransform = new SerializedTransform(false);

        public class UnityEventVirtualObjectTracker : UnityEvent<VirtualObjectTracker> { }

        // handle to call whenever a transform was detected as changed
        public UnityEventVirtualObjectTracker onTransformChange = new UnityEventVirtualObjectTracker();

        // is this local transform or global one
        private bool isLocal;

        public VirtualObjectTracker(Transform target, UnityAction<VirtualObjectTracker> onChange, bool isLocal = false)
        {
            // store target and set up currTransform from it
            targetTransform = target;
            onTransformChange.AddListener(onChange);
            currTransform.SetFromTransform(target);
            this.isLocal = isLocal;
        }

        // start tracking right away
        public static VirtualObjectTracker track(Transform target, UnityAction<VirtualObjectTracker> onChange, bool isLocal = false)
        {
            return new VirtualObjectTracker(target, onChange, isLocal);
        }

        // check change and invoke handles if needed
        public bool checkChange()
        {
            // The snapshot is local or world space per isLocal, while the initial one in the field
            // is always built with false.
            SerializedTransform tmp = new SerializedTransform(isLocal);
            tmp.SetFromTransform(targetTransform);
            // A change on any one axis of rotation, position or scale counts; the new snapshot
            // replaces the old one before listeners run, so they read the new values.
            if (isSerializedVector3Diff(currTransform.euler, tmp.euler)
                || isSerializedVector3Diff(currTransform.position, tmp.position)
                || isSerializedVector3Diff(currTransform.scale, tmp.scale))
            {
                currTransform = tmp;
                invokeChangeCb();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Can be called directly to push the current snapshot without a detected change.
        /// </summary>
        public void invokeChangeCb()
        {
            if (onTransformChange != null)
                onTransformChange.Invoke(this);
        }

        private bool isSerializedVector3Diff(SerializedVector3 v1, SerializedVector3 v2)
        {
            // Mathf.Epsilon is the smallest positive float, so this is almost an exact comparison
            // and any float drift fires a change.
            if (Mathf.Abs(v1.x - v2.x) > Mathf.Epsilon || Mathf.Abs(v1.y - v2.y) > Mathf.Epsilon || Mathf.Abs(v1.z - v2.z) > Mathf.Epsilon)
                return true;

            return false;
        }
    }

}
