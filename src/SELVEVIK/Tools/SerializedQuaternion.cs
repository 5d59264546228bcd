/*
 * Plain holder for a quaternion's four components that converts to and from Unity's Quaternion.
 */
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class SerializedQuaternion
    {
        /// <summary>
        /// w defaults to 1 and x, y, z to 0, so a default instance is the identity rotation.
        /// </summary>
        public float x, y, z, w = 1;

        public SerializedQuaternion() { }
        public SerializedQuaternion(Quaternion quaternion) { setQuaternion(quaternion); }
        public Quaternion getQuaternion()
        {
            return new Quaternion(x, y, z, w);
        }

        public Vector3 EulerAngles()
        {
            // Euler angles in degrees, from Unity's conversion.
            var q = getQuaternion();
            return q.eulerAngles;
        }

        public void setQuaternion(Quaternion quaternion)
        {
            x = quaternion.x;
            y = quaternion.y;
            z = quaternion.z;
            w = quaternion.w;
        }

        public override string ToString()
        {
            return string.Format("x: {0}, y: {1}, z:{2}, w:{3}", x, y, z, w);
        }
    }
}
