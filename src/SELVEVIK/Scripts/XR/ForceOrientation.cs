/*
 * Component exposing only a static Instance field, which nothing here assigns.
 */
using UnityEngine;

namespace SELVEVIK.Scripts.XR
{
    public class ForceOrientation : MonoBehaviour
    {
        public static ForceOrientation Instance;
    }
}
