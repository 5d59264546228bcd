/*
 * Value type bundling a Vector3 position, a Z distance, a duration and a rotation flag.
 */
using UnityEngine;

namespace Frontline.ScriptableData
{
	public struct CameraMoveData
	{
        public Vector3 Position;
        public float ZDistance;
        public float Duration;
        public bool Rotation;
    }
}
