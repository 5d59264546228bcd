/*
 * Shows an image fetched from the server as a 2D scene object. The data class carries the file
 * reference. On init, the object downloads the bytes and turns them into a sprite. It then fits
 * the image's aspect ratio, sizes its collider to the rendered rect, and reports local creation.
 */
using Teldazo.Data.ImmersiveRoom;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SELVEVIK.NetworkManager;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    [System.Serializable]
    public class ImageSceneObjectData : SceneObjectData<ImageSceneObjectData>
    {
        public FileSchema FileSchema;

        protected override string AddressableName => "Image Scene Object";
    }

    public class ImageSceneObject : SceneObject2D<ImageSceneObjectData>
    {
        [SerializeField] private BoxCollider boxCollider;
        [SerializeField] private GameObject imageHolder;
        [SerializeField] private Image image;

        private bool isLoaded;

        protected override void OnInit(ImageSceneObjectData data)
        {
            // isLoaded is set only after the sprite has been applied and the collider sized, so an
            // init after that point does nothing.
            if (isLoaded)
                return;

            imageHolder.SetActive(true);
            
            try
            {
                NetworkManager.GetFileFromServer(data.FileSchema.FileId).Then( bytes =>
                {
                    image.sprite = NetworkManager.CreateSprite(bytes);
                    // The ratio is width over height, so a 1920x1080 texture gives 1920/1080 ≈
                    // 1.78.
                    image.GetComponent<AspectRatioFitter>().aspectRatio =
                        (float)image.sprite.texture.width / (float)image.sprite.texture.height;
                    
                    Canvas canvas = image.GetComponentInParent<Canvas>();
                    float canvasScale = canvas != null ? canvas.scaleFactor : 1f;
                    // The rect size is multiplied by the canvas scale factor so the collider
                    // matches the scaled size. The factor is 1 when there is no parent canvas, and
                    // the collider depth is fixed at 0.01.
                    boxCollider.size = new Vector3(image.rectTransform.rect.width * canvasScale, image.rectTransform.rect.height*canvasScale, 0.01f);

                    isLoaded = true;

                    // OnLocalCreated runs last, so whatever it triggers sees the final sprite and
                    // collider size.
                    OnLocalCreated();
                });
            }
            catch(System.Exception ex)
            {
                Debug.LogError($"ImageSceneObject {ex}");
            }
        }
    }
}
