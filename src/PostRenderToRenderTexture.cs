/*
 * Hooks a camera's post-render step to pass its image on, keep its own target sized to match the
 * virtual camera, and, while the virtual camera is processing, feed each frame to VirtualCamera
 * and ConferenceApp. Texture-array frames are first reduced to their first slice, so consumers get
 * a plain 2D texture. OnRenderChange listeners and an optional RawImage receive the raw source
 * each frame.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class UnityEventRenderTexture : UnityEvent<RenderTexture>
{
}
public class PostRenderToRenderTexture : MonoBehaviour
{
    public static PostRenderToRenderTexture Instance;
    public RenderTexture RenderTextureRef;
    [SerializeField] private Camera virtualCamera;
    [SerializeField] private int overrideSize;
    public RawImage RawImageTarget;
    public bool CopyToTarget;

    public RenderTexture SingleRenderTexture;


    public bool UpdateProcessCamera = true;
    public int rotation = 1;

    public UnityEventRenderTexture OnRenderChange = new UnityEventRenderTexture();
    private void Awake()
    {
        Instance = this;
    }

    public void SetCopyToTarget(bool state)
    {
        CopyToTarget = state;
    }

    /// <summary>
    /// Only true switches the camera to orthographic; false leaves it as it is.
    /// </summary>
    public void ChangeCameraToOrtho(bool state)
    {
        if (state)
        {
            GetComponent<Camera>().orthographic = true;
        }
    }

    void Start()
    {
    }

    void Update()
    {

    }

    /// <summary>
    /// Unity calls this after the camera renders, and src must reach dest for the image to show, so
    /// it is blitted both at the start and at the end.
    /// </summary>
    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        Graphics.Blit(src, dest);

        if (GetComponent<Camera>() != null && virtualCamera != null)
        {
            int vWidth = virtualCamera.targetTexture.width;
            int vHeight = virtualCamera.targetTexture.height;
            float aspectRatio = (float)vWidth / vHeight;
            // With a 720x404 virtual target and overrideSize 1024, the aspect is 1.782 and the
            // height is floor(1024 / 1.782) = 574.
            if (overrideSize > 0)
            {
                vWidth = overrideSize;
                vHeight = Mathf.FloorToInt(overrideSize / aspectRatio);
            }

            // The target is recreated only when its size differs, so frames of steady size reuse
            // the same target.
            if (GetComponent<Camera>().targetTexture == null ||
                GetComponent<Camera>().targetTexture.width != vWidth ||
                GetComponent<Camera>().targetTexture.height != vHeight)
            {
                GetComponent<Camera>().targetTexture = new RenderTexture(
                    vWidth,
                    vHeight,
                    virtualCamera.targetTexture.depth,
                    virtualCamera.targetTexture.format
                );
            }
        }
        OnRenderChange.Invoke(src);


        if (VirtualCamera.Instance != null && VirtualCamera.Instance.ProcessCamera && UpdateProcessCamera)
        {
            // Copies element 0 of the array into SingleRenderTexture, which is created once with
            // the size and format of the first array frame.
            if (src.dimension == UnityEngine.Rendering.TextureDimension.Tex2DArray)
            {
                if(SingleRenderTexture == null)
                {
                    SingleRenderTexture = new RenderTexture(src.width,src.height,0,src.format);
                }

                Graphics.CopyTexture(src, 0 ,SingleRenderTexture,0);
                VirtualCamera.Instance.SetLocalFeedTexture(SingleRenderTexture);
                ConferenceApp.Instance.OnLocalFrameUpdate(SingleRenderTexture);
            }
            else
            {
                VirtualCamera.Instance.SetLocalFeedTexture(src);
                ConferenceApp.Instance.OnLocalFrameUpdate(src);
            }
        }

        if (CopyToTarget && RawImageTarget)
        {
            RawImageTarget.texture = src;
        }

        Graphics.Blit(src, dest);
    }
}
