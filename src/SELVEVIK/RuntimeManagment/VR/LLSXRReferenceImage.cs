/*
 * Serializable pairing of a reference image texture with its physical size.
 */
using UnityEngine;

namespace SELVEVIK.RuntimeManagment.VR
{
    [System.Serializable]
    public class LLSXRReferenceImage
    {
        public Texture2D RefImage;
        public Vector2 PhysicalSize;
    }
}
