/*
 * Immutable camera resolution whose aspect ratio is computed once in the constructor.
 */
using UnityEngine;

namespace HoloLensCameraStream
{
    /// <summary>
    /// A resolution, containing width, height and frame rate if supported.
    /// </summary>
    public struct Resolution
    {
        public readonly int width;
        public readonly int height;
        public readonly int frameRate;
        public readonly float aspectRatio;
        
        public Resolution(int width, int height, int frameRate)
        {
            this.width = width;
            this.height = height;
            this.frameRate = frameRate;
            // Width is cast to float so the division keeps fractions, e.g. 1280 and 720 give about
            // 1.778; a height of 0 gives infinity, or NaN when width is also 0.
            this.aspectRatio = (float)width / height;
        }

        public override string ToString()
        {
            return width + "@" + height+ ":" + frameRate + "\n";
        }
    }
}
