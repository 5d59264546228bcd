// Stand-in for the Unity engine (UnityEngine): WebCamTexture. This machine has no camera devices: the
// device list is empty and a started texture keeps its placeholder size (16 x 16, as the engine
// reports before the first frame) and its cleared pixels.
using System;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    public sealed class WebCamTexture : Texture
    {
        public WebCamTexture() : this(string.Empty, 0, 0, 0)
        {
        }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.deviceName = deviceName;
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
            Resize(16, 16);
        }

        public static WebCamDevice[] devices => Array.Empty<WebCamDevice>();

        public string deviceName { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;

        public Color[] GetPixels()
        {
            var p = Pixels;
            var result = new Color[p.Length];
            for (int i = 0; i < p.Length; i++)
            {
                result[i] = p[i];
            }
            return result;
        }
    }
}
