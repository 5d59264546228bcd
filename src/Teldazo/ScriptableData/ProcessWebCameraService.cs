/*
 * Switches a webcam feed between a plain copy and a background-replacement path, depending on
 * whether a shared background texture variable holds a value. Init must run first: it builds the
 * material and segmentation model, subscribes to the variable and picks the initial processing
 * delegate. Each frame, callers pass their feed texture to ProcessWebCam and must keep the
 * returned texture, because a size mismatch replaces it. DisposeSegmentationOnQuit undoes what
 * Init set up.
 */
using Frontline.ScriptableData.Variables;
using Mediapipe.SelfieSegmentation;
using UnityEngine;
using UnityEngine.UI;

namespace Teldazo.ScriptableData
{
    [CreateAssetMenu(fileName = nameof(ProcessWebCameraService), menuName = "Scriptable Services/ProcessWebCameraService")]
    public class ProcessWebCameraService : ScriptableObject
    {
        // Camera Automazition Hash's
        private static readonly int InputImage = Shader.PropertyToID("_inputImage");
       
        private static readonly int BackImage = Shader.PropertyToID("_backImage");

        // Editor Serializations
        [SerializeField] private ScriptableVariable<Texture> backgroundTextureVariable;
        [SerializeField] private SelfieSegmentationResource resource;
        [SerializeField] private Shader shader;

        // Services
        private SelfieSegmentation aiModel;
        private Material material;

        // OOP State Pattern
        private System.Func<RenderTexture, WebCamTexture, RawImage, RenderTexture> processCamera;

        // Main Methods
        public void Init()
        {
            material = new Material(shader);
            aiModel = new SelfieSegmentation(resource);

            backgroundTextureVariable.OnValueChanged += OnBackgroundTextureChanged;

            // Runs the handler once so the delegate is chosen immediately rather than only after
            // the first change.
            OnBackgroundTextureChanged(backgroundTextureVariable.Value);
        }
        
        // State Pattern method
        private void OnBackgroundTextureChanged(Texture newBackgroundTexture)
        {
            // Reads the variable's current Value rather than the argument; a null background
            // selects the plain copy path.
            processCamera = backgroundTextureVariable.Value == null
                            ? ProcessCameraWithoutBackground
                            : ProcessCameraWithBackground;
        }

        // State Wrapper
        public RenderTexture ProcessWebCam(RenderTexture cameraFeed, WebCamTexture webCamTexture, RawImage videoImage)
        {
            return processCamera.Invoke(cameraFeed, webCamTexture, videoImage);
        }

        // State Variant #1
        private RenderTexture ProcessCameraWithBackground(RenderTexture cameraFeed, WebCamTexture webCamTexture, RawImage videoImage)
        {
            // For example, a 640x480 feed with a 1280x720 webcam is released and replaced by a
            // 1280x720 texture with no depth buffer.
            if (cameraFeed.width != webCamTexture.width ||
               cameraFeed.height != webCamTexture.height)
            {
                cameraFeed.Release();
                cameraFeed = new RenderTexture(webCamTexture.width, webCamTexture.height, 0);
            }

            SetupVideoImage(webCamTexture, videoImage);

            // Must run before the next line so the model's output texture reflects this frame.
            aiModel.ProcessImage(webCamTexture);

            // Overwrites the webcam texture assigned just above; the material set there stays on
            // the image.
            SetAIModelShaderTexture(videoImage);
            SetMaterialTextures(webCamTexture);

            return cameraFeed;
        }

        private void SetupVideoImage(WebCamTexture webCamTexture, RawImage videoImage)
        {
            videoImage.texture = webCamTexture;
            videoImage.material = material;
        }

        private void SetMaterialTextures(WebCamTexture webCamTexture)
        {
            material.SetTexture(InputImage, webCamTexture);
            material.SetTexture(BackImage, backgroundTextureVariable.Value);
        }

        private void SetAIModelShaderTexture(RawImage videoImage)
        {
            videoImage.texture = aiModel.texture;
        }

        // State Variant #2
        private RenderTexture ProcessCameraWithoutBackground(RenderTexture cameraFeed, WebCamTexture webCamTexture, RawImage videoImage)
        {
            if (cameraFeed.width != webCamTexture.width ||
               cameraFeed.height != webCamTexture.height)
            {
                cameraFeed.Release();
                cameraFeed = new RenderTexture(webCamTexture.width, webCamTexture.height, 0);
            }

            // Clears the segmentation material so the copied frame shows without blending.
            videoImage.material = null;
            videoImage.texture = cameraFeed;
            Graphics.Blit(webCamTexture, cameraFeed);
            
            return cameraFeed;
        }

        public void DisposeSegmentationOnQuit()
        {
            // After this, the with-background path fails until Init runs again.
            aiModel.Dispose();
            backgroundTextureVariable.OnValueChanged -= OnBackgroundTextureChanged;
            material = null;
            aiModel = null;
        }
    }
}
