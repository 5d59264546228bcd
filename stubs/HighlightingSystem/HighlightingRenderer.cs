// Stand-in for Highlighting System (HighlightingSystem): the camera component that draws the
// highlights. Nothing is drawn: it holds its glow and blur settings.
using UnityEngine;

namespace HighlightingSystem
{
    /// <summary>The directions the glow is blurred in.</summary>
    public enum BlurDirections
    {
        Diagonal,
        Straight,
        All,
    }

    public class HighlightingRenderer : MonoBehaviour
    {
        public float fillAlpha;
        public int downsampleFactor = 4;
        public int iterations = 2;
        public float blurMinSpread = 0.65f;
        public float blurSpread = 0.25f;
        public float blurIntensity = 0.3f;
        public BlurDirections blurDirections = BlurDirections.Diagonal;
    }
}
