using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes the RawImage to fit inside its parent, keeping the texture aspect ratio, and it recomputes
/// this every frame.
/// </summary>
public class ImgFitter : MonoBehaviour
{
    private RawImage image;
    private RectTransform ltransform;
    private RectTransform ptransform;    //layoutTransform ,layoutTransform's parent's RectTransform,
    // Start is called before the first frame update
    void Awake()
    {
        image = GetComponent<RawImage>();
        ltransform = GetComponent<RectTransform>();
        // Needs a parent with a RectTransform, or Awake throws.
        ptransform = ltransform.parent.GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ltransform == null || image == null || image.texture == null || ptransform == null)
        {
            return;
        }

        Vector2 rectSize = new Vector2(ptransform.rect.width, ptransform.rect.height);
        // The current rect is rotated by switch ,it is the rotation,so I can only use the camera's rotation
        Vector2 rectRotate = ltransform.localRotation * rectSize;
        rectRotate = Abs(rectRotate);

        int imgW = image.texture.width;
        int imgH = image.texture.height;
        float imgRatio = (float)imgW / (float)imgH;
        Vector2 sizeDeltaVector2 = new Vector2();

        // The smaller scale factor wins. For example, for a 600x800 area and a 1920x1080 texture,
        // 0.3125 < 0.74, so the size is 600x337.5.
        if (rectRotate.x / imgW < rectRotate.y / imgH)
        {
            sizeDeltaVector2.x = rectRotate.x;
            sizeDeltaVector2.y = rectRotate.x / imgRatio;
        }
        else
        {
            sizeDeltaVector2.x = rectRotate.y * imgRatio;
            sizeDeltaVector2.y = rectRotate.y;
        }
        ltransform.sizeDelta = sizeDeltaVector2;
        // Centered anchors and pivot make sizeDelta the real size, centered in the parent.
        ltransform.anchorMin = new Vector2(0.5f, 0.5f);
        ltransform.anchorMax = new Vector2(0.5f, 0.5f);
        ltransform.pivot = new Vector2(0.5f, 0.5f);
    }

    private Vector2 Abs(Vector2 v)
    {
        v.x = Mathf.Abs(v.x);
        v.y = Mathf.Abs(v.y);
        
        return v;
    }
}
