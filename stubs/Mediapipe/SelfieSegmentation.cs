// Stand-in for the MediaPipe selfie segmentation model (Mediapipe.SelfieSegmentation): there is no
// model to run. ProcessImage sizes the output mask to the input image; the mask itself is not
// computed (a blank texture).
using System;
using UnityEngine;

namespace Mediapipe.SelfieSegmentation
{
    /// <summary>The model's asset (weights and shaders): nothing is read from it here.</summary>
    public class SelfieSegmentationResource : ScriptableObject
    {
    }

    public class SelfieSegmentation : IDisposable
    {
        private readonly SelfieSegmentationResource m_Resource;

        public SelfieSegmentation(SelfieSegmentationResource resource)
        {
            m_Resource = resource;
        }

        /// <summary>The segmentation mask of the last image processed.</summary>
        public RenderTexture texture { get; private set; }

        public void ProcessImage(Texture inputTexture)
        {
            if (texture == null || texture.width != inputTexture.width || texture.height != inputTexture.height)
            {
                texture?.Release();
                texture = new RenderTexture(inputTexture.width, inputTexture.height, 0);
            }
        }

        public void Dispose()
        {
            texture?.Release();
            texture = null;
        }
    }
}
