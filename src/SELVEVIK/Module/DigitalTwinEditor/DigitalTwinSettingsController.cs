/*
 * Handles digital twin settings actions from the editor UI. These cover thumbnail capture, upload
 * and removal; storing the current model pose and camera view as defaults; and passing save and
 * publish requests to the network service. Each listener connected in Awake maps to one handler.
 * Thumbnail changes write a Sprite into the shared 3D settings variable and call Notify, while
 * pose and view defaults are written into the same settings object without Notify. Snapshots
 * render the main camera, cached in Start, into an off-screen 480x270 texture with the UI and
 * IsoLayer layers hidden.
 */
using System.IO;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using MaterialUI;
using SFB;
using UnityEngine;

namespace SELVEVIK.Module.DigitalTwinEditor
{
    public class DigitalTwinSettingsController : MonoBehaviour
    {
        [SerializeField] private DigitalTwinEditorNetworkService networkService;
        
        /// <summary>
        /// These extensions form the image filter that UploadCustomThumbnail passes to the file
        /// browser.
        /// </summary>
        private readonly string[] supportedImagesTypes = new[] { "png", "jpg", "jpeg", "bmp", "tiff", "tif" };

        [Header("Scriptable variables")]
        [SerializeField] private ScriptableVariable<ThreeDSettingsData> activeDigitalTwinThreeDSettings;
        [SerializeField] private ScriptableVariable<Transform> mainModelTransform;
        [SerializeField] private ScriptableVariable<Transform> digitalTwinMainCameraTransform;
        
        [Header("Scriptable events")]
        [SerializeField] private ScriptableEventListener digitalTwinChangeThumbnailEvent;
        [SerializeField] private ScriptableEventListener digitalTwinRemoveThumbnailEvent;
        [SerializeField] private ScriptableEventListener digitalTwinSetDefaultPositionEvent;
        [SerializeField] private ScriptableEventListener digitalTwinDefaultViewEvent;
        [SerializeField] private ScriptableEventListener digitalTwinEditorSaveComponentEvent;
        [SerializeField] private ScriptableEventListener digitalTwinUploadCustomThumbnailEvent;
        [SerializeField] private ScriptableEventListener<string, string> requestItemPublishEvent;
        
        /// <summary>
        /// Snapshot size in pixels, a 16:9 frame.
        /// </summary>
        private const int TARGET_TEXTURE_WIDTH = 480;
        private const int TARGET_TEXTURE_HEIGHT = 270;
        
        private Camera mainCamera;
        private Coroutine takeSnapshotCoroutine;
        
        private void Awake()
        {
            digitalTwinChangeThumbnailEvent.Connect(this, TakeSnapshot);
            digitalTwinRemoveThumbnailEvent.Connect(this, RemoveThumbnail);
            digitalTwinSetDefaultPositionEvent.Connect(this, SetDefaultPosition);
            digitalTwinDefaultViewEvent.Connect(this, SetDefaultView);
            digitalTwinEditorSaveComponentEvent.Connect(this, SaveDigitalTwinThreeDSettings);
            digitalTwinUploadCustomThumbnailEvent.Connect(this, UploadCustomThumbnail);
            requestItemPublishEvent.Connect<string, string>(this, PublishDigitalTwin);
        }

        private void Start()
        {
            // The camera is cached once here and then used by TakeSnapshot and CaptureTexture.
            mainCamera = Camera.main;
        }
        
        private void SetDefaultPosition()
        {
            // The settings object is changed in place without Notify, so listeners are not told
            // about the new default pose.
            var threeDSettingsData = activeDigitalTwinThreeDSettings.Value; 
            // Local values are used, so the pose is stored relative to the model's parent.
            threeDSettingsData.RootStartPosition = mainModelTransform.Value.localPosition;
            threeDSettingsData.RootStartEuler = mainModelTransform.Value.localEulerAngles;
            ToastManager.ShowInstantly("Default position set", 2, null);
        }
        
        private void RemoveThumbnail()
        {
            activeDigitalTwinThreeDSettings.Value.Thumbnail = null;
            activeDigitalTwinThreeDSettings.Notify();
        }
        
        private void SetDefaultView()
        {
            var threeDSettingsData = activeDigitalTwinThreeDSettings.Value; 
            // The camera sits under a pivot. The parent's local position and rotation give the
            // view location, and the camera's own local z gives its distance along that pivot.
            threeDSettingsData.CameraLocationPosition = digitalTwinMainCameraTransform.Value.parent.localPosition;
            threeDSettingsData.CameraLocationEuler = digitalTwinMainCameraTransform.Value.parent.localEulerAngles;
            threeDSettingsData.ZDistance = digitalTwinMainCameraTransform.Value.localPosition.z;
            ToastManager.ShowInstantly("Current view set", 2, null);
        }

        private void UploadCustomThumbnail()
        {
            var extensions = new[]
            {
                new ExtensionFilter("Images", supportedImagesTypes),
            };
         
            // Opens a single-file picker that starts in the application data folder. The callback
            // runs once the user picks a file or cancels.
            StandaloneFileBrowser.OpenFilePanelAsync("Open File", Application.dataPath, extensions, false,
               (string[] files) => {
                   // A cancelled dialog gives no path or an empty one, and the current thumbnail
                   // is then kept.
                   if (files == null || files.Length == 0 || string.IsNullOrEmpty(files[0]))
                   {
                       return;
                   }

                   var imageBytes = File.ReadAllBytes( files[0] );
                   // The whole file is read and turned into a texture, which then goes through the
                   // same sprite path as a snapshot.
                   var texture = ES3.LoadImage( imageBytes );

                   SetThumbnailSpriteFromTexture(texture);
               });

        }
        
        private void TakeSnapshot()
        {
            int originalCullingMask = mainCamera.cullingMask;
            // Each line clears one layer's bit in the mask. For example, if UI is layer 5, the bit
            // 1 << 5 = 32 is removed, so that layer is left out of the thumbnail.
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
            mainCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("IsoLayer"));
            CaptureTexture(out var snapshot);
            
            // The mask can be restored right away because CaptureTexture renders synchronously
            // before it returns.
            mainCamera.cullingMask = originalCullingMask;
            
            SetThumbnailSpriteFromTexture(snapshot);
        }
        
        private void SetThumbnailSpriteFromTexture(Texture2D texture2D)
        {
            // The rect covers the whole texture and the pivot is its center, so a 480x270 snapshot
            // becomes a 480x270 sprite.
            var sprite =Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
            activeDigitalTwinThreeDSettings.Value.Thumbnail = sprite;
            activeDigitalTwinThreeDSettings.Notify();
        }
        
        private void CaptureTexture(out Texture2D snapshot)
        {
            int width = TARGET_TEXTURE_WIDTH;
            int height = TARGET_TEXTURE_HEIGHT;

            // The 24-bit depth buffer lets the model render with correct depth ordering.
            RenderTexture renderTexture = new RenderTexture(width, height, 24);
            mainCamera.targetTexture = renderTexture;
            mainCamera.Render();

            snapshot = new Texture2D(width, height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render texture, so the render texture has to be
            // made active first.
            RenderTexture.active = renderTexture;
            snapshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            // Apply uploads the pixels that were read, so the sprite built from this texture shows
            // them.
            snapshot.Apply();

            // The camera target and the active render texture are cleared before the texture is
            // destroyed, so neither still points at it.
            mainCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
        }
        
        private void SaveDigitalTwinThreeDSettings()
        {
            networkService.UpdateProcedure();
        }

        private void PublishDigitalTwin(string versionNumber, string changeNotes)
        {
            // The version number and change notes are passed straight from the publish request
            // event.
            networkService.PublishProcedure(versionNumber, changeNotes);
        }
    }
}
