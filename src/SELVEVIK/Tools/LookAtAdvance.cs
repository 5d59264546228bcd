/*
 * Each frame while IsLookAt is set, aims the object at a target by computing world Euler angles
 * from the direction vector with Atan2, one selected axis at a time. Axes that are not selected
 * are set to zero rather than kept, so the result replaces the whole rotation.
 */
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class LookAtAdvance : MonoBehaviour
    {
        public Transform LookAtTarget;

        public bool RotateX;

        public bool RotateY;

        public bool RotateZ;

        public bool IsLookAt;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (IsLookAt && LookAtTarget)
            {
                Vector3 dir = LookAtTarget.transform.position - transform.position;

                Vector3 Rot = Vector3.zero;

                if (RotateZ)
                {
                    // Z angle from x and y: a target straight above gives 90 degrees.
                    Rot.z = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                }

                if (RotateX)
                {
                    Rot.x = Mathf.Atan2(-dir.y, dir.z) * Mathf.Rad2Deg;
                }

                if (RotateY)
                {
                    // Y angle measured from world forward: a target directly along +x gives 90
                    // degrees.
                    Rot.y = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
                }

                transform.eulerAngles = Rot;
            }
        }

        public void SetLookAtState(bool state)
        {
            IsLookAt = state;
        }
    }
}
