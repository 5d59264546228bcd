/*
 * Plain holder for a Vector3's three components, with implicit conversions both ways so it can
 * stand in for a Vector3.
 */
using SELVEVIK.Tools;

namespace SELVEVIK.Tools
{
    public class SerializedVector3
    {
        public float x, y, z;
        public SerializedVector3() { }
        public SerializedVector3(UnityEngine.Vector3 vec) { setVector(vec); }

        /// <summary>
        /// Returns a new Vector3, so changing it does not change this object.
        /// </summary>
        public UnityEngine.Vector3 getVector()
        {
            return new UnityEngine.Vector3(x, y, z);
        }

        public void setVector(UnityEngine.Vector3 vec)
        {
            x = vec.x;
            y = vec.y;
            z = vec.z;
        }

        public override string ToString()
        {
            return string.Format("x: {0}, y: {1}, z:{2}", x, y, z);
        }

        public static implicit operator UnityEngine.Vector3(SerializedVector3 vec)
        {
            return vec.getVector();
        }

        /// <summary>
        /// Each conversion allocates a new instance holding a copy of the components.
        /// </summary>
        public static implicit operator SerializedVector3(UnityEngine.Vector3 vec)
        {
            return new SerializedVector3(vec);
        }
    }
}
