/*
 * Holds a follow target, position and rotation lerp speeds, and a connection flag; Update returns
 * at once while IsConnected is false.
 */
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class CameraAttach : MonoBehaviour
    {
        public GameObject AttachTo;

        public float PositionLerpSpeed = 0.01f;

        public float RotationLerpSpeed = 0.01f;

        public bool IsConnected = false;

        void Start()
        {
        }

        void Update()
        {
            if (IsConnected == false)
            {
                return;
            }
        }
    }
}
