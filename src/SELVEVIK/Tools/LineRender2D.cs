/*
 * Holds two endpoint objects and two integer clearance distances as inspector data, plus a
 * serializable PointDefines wrapper around a LineEntryType value.
 */
using System;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class LineRender2D : MonoBehaviour
    {
        public GameObject StartPoint;
        public GameObject EndPoint;
        public int StartClearDistance;
        public int EndClearDistance;
        private void Start()
        {
        }

        private void Update()
        {
        }
    }

    [Serializable]
    public class PointDefines
    {
        public LineEntryType EntryType;
    }

}
