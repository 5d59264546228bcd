/*
 * Resizes this RectTransform to fit the video texture inside the uGui rect while keeping the
 * video's aspect ratio, then moves it to uGui's position. Update checks every frame but only
 * recomputes when the view rect size or the texture size has changed since the last fit. The
 * optional controls are shown only while the player has a texture with nonzero width and height.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Video;
using SELVEVIK.ExtensionFuncs;

public class VideoFitter : MonoBehaviour
{
    [SerializeField] private RectTransform uGui;
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private RectTransform controlsRectTrans;
    private RectTransform videoRectTrans;
    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = (RectTransform)transform;
        if (uGui != null)
            videoRectTrans = (RectTransform)uGui.transform;
    }

    Vector2 prevVideoSize = Vector2.zero;
    Vector2 prevTexSize = Vector2.zero;

    void Update()
    {
        if (uGui == null)
            return;
        var newVideoSize = videoRectTrans.rect.size;
        var vidTex = videoPlayer.texture;
        bool hasVideoTexture = vidTex != null && vidTex.width != 0 && vidTex.height != 0;

        if (controlsRectTrans != null)
        {
            controlsRectTrans.gameObject.SetActive(hasVideoTexture);
        }

        if (vidTex != null && vidTex.width != 0 && vidTex.height != 0)
        {
            var newTexSize = new Vector2(vidTex.width, vidTex.height);
            if (prevVideoSize != newVideoSize || newTexSize != prevTexSize)
            {
                prevTexSize = newTexSize;
                prevVideoSize = newVideoSize;

                float texAspect = (float)vidTex.width / (float)vidTex.height;
                float viewAspect = videoRectTrans.rect.width / videoRectTrans.rect.height;

                float w;
                float h;
                // Example: a 1920x1080 texture (aspect 1.78) in an 800x600 view (aspect 1.33) is
                // wider than the view, so it takes width 800 and height 800 / 1.78 = 450. A
                // narrower texture takes the full height instead.
                if (texAspect < viewAspect)
                {
                    h = videoRectTrans.rect.height;
                    w = h * texAspect;
                }
                else
                {
                    w = videoRectTrans.rect.width;
                    h = w / texAspect;
                }
                
                rectTransform.SetWidthHeight(w,h);
                rectTransform.position = uGui.transform.position;
            }
        }
    }
}
