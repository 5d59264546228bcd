/*
 * Pairs a local position with local Euler angles, read from a Transform by implicit conversion and
 * written back by SetToTransform; both use local space, so results depend on the parent.
 */
using SELVEVIK.Runtime.JsonUtils;
using Newtonsoft.Json;
using UnityEngine;

namespace SELVEVIK.Data
{
    public struct LocationData
    {
        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 Position;

        [JsonConverter(typeof(Vector3Converter))]
        public Vector3 Euler;

        /// <summary>
        /// Unity reports localEulerAngles from 0 to 360, so -90 reads back as 270.
        /// </summary>
        public static implicit operator LocationData(Transform transform)
        {
            return new LocationData()
            {
                Position = transform.localPosition,
                Euler = transform.localEulerAngles,
            };
        }
        public void SetToTransform(Transform transform)
        {
            transform.localPosition = this.Position;
            transform.localEulerAngles = this.Euler;
        }
    }
}
