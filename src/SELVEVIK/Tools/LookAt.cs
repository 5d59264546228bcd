/*
 * Turns this object to face a target transform, which can be the main camera taken from the
 * MixedReality Toolkit camera cache, each LateUpdate while IsLookAtOn is set. Three modes are
 * checked in order: rotate when the target drifts off the local forward axis, rotate when the
 * target's local angle leaves a band, or otherwise snap every few frames. UpdateLookAt either
 * snaps through ForceLookAt or starts an iTween rotation, and IsTwining stops further checks until
 * the tween's OnTweenDone callback clears it. Being manipulated overrides all of this and tracks
 * the target every frame.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace SELVEVIK.Tools
{
    public class LookAt : MonoBehaviour
    {
        public Transform LookAtTarget;
        public bool LookAtMainCamera;
        public int UpdateEveryXFrames;

        public bool IsLookAtOn = true;

        public float AngleDiffTrigger = 90f;

        public float PlayerPosTrigger = 0.1f;
        /// <summary>
        /// Start sets this to PlayerPosTrigger * 0.08, the smaller threshold that ends tracking;
        /// with a trigger of 0.1, rotation starts past 0.1 local units and continues until both
        /// offsets fall within 0.008.
        /// </summary>
        float PlayerPosTriggerActual = 0.1f;
        public float SmoothMulti = 10f;
        public bool IsUpdatingRotation;
        [FormerlySerializedAs("DoFLip180")] public bool DoFlip180 = false;
        public Vector3 PlayerPos;

        /// <summary>
        /// Frames counted since the last snap in the fallback mode of LateUpdate.
        /// </summary>
        int counter = 0;

        public float AngleDiff;

        public bool DoMoveonAngleDiff;
        public bool DoMoveonPlayerPosOffset = false;
        public bool IsManipulated;

        public bool DoSmoothLookAt;

        public Vector3 pos;

        // Use this for initialization
        void Start()
        {
            PlayerPosTriggerActual = PlayerPosTrigger * 0.08f;
            IsUpdatingRotation = true;
            // Runs LookAtCamera one second after Start, looked up by method name, so renaming that
            // method breaks the call.
            Invoke("LookAtCamera", 1);
        }

        void LookAtCamera()
        {
            if (LookAtMainCamera)
            {
                LookAtTarget = Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main.transform;
                ForceLookAt();
            }
        }

        /// <summary>
        /// Fetches the camera again each time the component is enabled, and goes through
        /// UpdateLookAt so that smoothing still applies.
        /// </summary>
        public void OnEnable()
        {
            if (LookAtMainCamera)
            {
                LookAtTarget = Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main.transform;
                UpdateLookAt();
            }
        }

        public void SetIsManipulated(bool state)
        {
            if (state)
            {
                IsManipulated = true;
                return;
            }

            IsManipulated = false;
        }

        public void SetDoMoveonPlayerPosOffset(bool state)
        {
            DoMoveonPlayerPosOffset = state;
        }

        void LateUpdate()
        {
            if (IsLookAtOn)
            {
                if (IsManipulated)
                {
                    UpdateLookAt();
                    return;
                }

                // While a smooth tween runs, all three modes are skipped, and only the manipulated
                // path above still rotates.
                if (IsTwining) return;
                if (DoMoveonPlayerPosOffset && !IsManipulated)
                {
                    if (LookAtTarget == null)
                        return;
                    // The target is expressed in this object's local space, so x and y measure how
                    // far it sits off the local forward axis.
                    PlayerPos = transform.InverseTransformPoint(LookAtTarget.transform.position);
                    if (IsUpdatingRotation)
                    {
                        // While updating, rotation continues until both offsets are within the
                        // smaller PlayerPosTriggerActual; once idle, the branch below restarts it
                        // only when an offset exceeds the full PlayerPosTrigger.
                        if ((Mathf.Abs(PlayerPos.x) > PlayerPosTriggerActual) ||
                            (Mathf.Abs(PlayerPos.y) > PlayerPosTriggerActual))
                        {
                            UpdateLookAt();
                        }
                        else
                        {
                            IsUpdatingRotation = false;
                        }
                    }
                    else
                    {
                        if ((Mathf.Abs(PlayerPos.x) > PlayerPosTrigger) ||
                            (Mathf.Abs(PlayerPos.y) > PlayerPosTrigger))
                        {
                            IsUpdatingRotation = true;
                        }
                    }
                }
                else if (DoMoveonAngleDiff && !IsManipulated)
                {
                    PlayerPos = transform.InverseTransformPoint(LookAtTarget.transform.position);
                    // Angle of the target in the local x-z plane, in degrees: 90 is straight ahead
                    // along local z, 0 is to the right, 180 is to the left, and negative values
                    // are behind.
                    AngleDiff = Mathf.Atan2(PlayerPos.z, PlayerPos.x) * Mathf.Rad2Deg;

                    // With a trigger of 60 the object rotates only when the angle falls outside 60
                    // to 120; with the default 90 the test passes for every angle except exactly
                    // 90.
                    if (AngleDiff < AngleDiffTrigger || AngleDiff > (180 - AngleDiffTrigger))
                    {
                        UpdateLookAt();
                    }
                    else
                    {
                        IsUpdatingRotation = false;
                    }
                }
                else
                {
                    counter++;

                    // An UpdateEveryXFrames of 0 snaps every frame, and a value of N snaps on
                    // every (N+1)th frame, because the counter must exceed N.
                    if (counter > UpdateEveryXFrames || IsManipulated)
                    {
                        counter = 0;
                        ForceLookAt();
                    }
                }
            }
        }

        /// <summary>
        /// Set when a smooth rotation tween starts, and cleared by OnTweenDone, which iTween calls
        /// on completion through the oncomplete name.
        /// </summary>
        private bool IsTwining = false;

        public void OnTweenDone()
        {
            IsTwining = false;
        }

        public void UpdateLookAt()
        {
            if (LookAtTarget)
            {
                if (DoSmoothLookAt && !IsManipulated)
                {
                    IsTwining = true;
                    // Finds the final orientation by really rotating, reading the local Euler
                    // angles and then restoring the originals, so the tween gets a target and the
                    // object shows no jump.
                    var originalAngle = this.transform.localEulerAngles;
                    
                    this.transform.LookAt(LookAtTarget);
                    if (DoFlip180)
                    {
                        this.transform.Rotate(new Vector3(0, 180, 0), Space.Self);
                    }
                    var newAngle = this.transform.localEulerAngles;
                    this.transform.localEulerAngles = originalAngle;
                    // Rotates to the computed local angles over one second and names OnTweenDone
                    // as the completion callback.
                    var hashTable = iTween.Hash("rotation", newAngle, "islocal", true, "time", 1f, "oncomplete",
                        "OnTweenDone");
                    iTween.RotateTo(this.gameObject, hashTable);
                }
                else
                    ForceLookAt();
            }
            else
            {
                // Without a target, this call only fetches the camera, and rotation happens on a
                // later call.
                if (LookAtMainCamera)
                {
                    LookAtTarget = Microsoft.MixedReality.Toolkit.Utilities.CameraCache.Main.transform;
                }   
            }
        }

        /// <summary>
        /// Snaps at once; DoFlip180 then turns 180 degrees about local Y, so that the local back,
        /// not the front, faces the target.
        /// </summary>
        public void ForceLookAt()
        {
            transform.LookAt(LookAtTarget);
            if (DoFlip180)
            {
                this.transform.Rotate(new Vector3(0, 180, 0), Space.Self);
            }
        }

        public void SetLookState(bool State)
        {
            IsLookAtOn = State;
        }
    }
}
