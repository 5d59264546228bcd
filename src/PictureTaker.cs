/*
 * Gets an image either from disk through the file browser or from the native camera, and hands it
 * on as a Sprite. The gallery, camera and Clear paths all end in onImageChanged, which updates the
 * preview and raises onImageLoaded. A null sprite hides the preview.
 */
using SELVEVIK.Generic;
using MaterialUI;
using System.IO;
using UnityEngine;

[System.Serializable]
public class UnityEventSprite : UnityEngine.Events.UnityEvent<Sprite> { }

public class PictureTaker : MonoBehaviour
{
    public UnityEventSprite onImageLoaded;
    public FrontlineButton openGalleryButton;
    public FrontlineButton takePictureButton;

    [SerializeField]
    GameObject previewContainer;
    [SerializeField]
    FileBrowser fileBrowser;
    [SerializeField]
    FrontlineText pictureFileName;

    void Awake()
    {
        openGalleryButton.clicked += TakeImageFromDisk;
        takePictureButton.clicked += TakeImageFromCam;
    }

    void Start()
    {
        ShowPreview(false);
        // The camera button starts hidden, and the gallery button is hidden on headsets.
        takePictureButton.gameObject.SetActive(false);
        if (pictureFileName)
        {
            pictureFileName.text = "";
        }

        if (SELVEVIK.Static.ApplicationConfig.IsHeadset())
            openGalleryButton.gameObject.SetActive(false);
    }

    public void TakeImageFromDisk()
    {
        fileBrowser.LoadPic(onImageChanged, true, 250);
    }

    public void TakeImageFromCam()
    {
        NativeCamera.TakePicture((path) =>
        {
            // An empty or whitespace path means no picture was taken; the user is told, and no
            // event is raised.
            if (string.IsNullOrWhiteSpace(path))
            {
                ToastManager.Show("Unable to take picture");
                Debug.LogError("Couldn't take picture");
                return;
            }

            Debug.Log($"Got image {path}");
            Sprite sprite = SpriteFromTex(TexFromPath(path));
            onImageChanged(sprite);
        });
    }

    public void Clear()
    {
        onImageChanged(null);
    }

    public void ShowPreview(bool showPreview)
    {
        previewContainer.SetActive(showPreview);
    }

    public void SetPreviewImage(Sprite sprite)
    {
        if (pictureFileName)
        {
            // The label shows the file browser's current file name.
            pictureFileName.text = fileBrowser.GetFileName();
        }

        // A null sprite, as sent by Clear, hides the preview.
        ShowPreview(sprite != null);
    }

    private void onImageChanged(Sprite sprite)
    {
        SetPreviewImage(sprite);
        onImageLoaded.Invoke(sprite);
    }
    Texture2D TexFromPath(string path)
    {
        var bytes = System.IO.File.ReadAllBytes(path);
        // The 2x2 size is only a starting size; LoadImage replaces it with the decoded image's
        // dimensions.
        Texture2D texture2D = new Texture2D(2, 2);
        texture2D.LoadImage(bytes);
        return texture2D;
    }

    Sprite SpriteFromTex(Texture2D tex)
    {
        // Uses the whole texture as the sprite, with its pivot at the centre (0.5, 0.5).
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * .5f);
    }
}
