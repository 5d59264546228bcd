/*
 * Sets the local position to one preset vector, chosen by index.
 */
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class MoveObjectToPosition : MonoBehaviour
    {
        public Vector3[] Locations;

        public void MoveToPos(int id)
        {
            transform.localPosition = Locations[id];
        }
    }
}
