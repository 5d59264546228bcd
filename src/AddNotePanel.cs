/*
 * Shows a live webcam preview in a RawImage and shrinks the image's box so the camera picture
 * keeps its aspect ratio inside the box size recorded at Awake. Taking a picture replaces any
 * running camera texture, plays the new one and starts a coroutine that resizes the box once the
 * camera reports its real size. Enabling and disabling the panel resumes and stops the current
 * camera texture.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AddNotePanel : MonoBehaviour
{
    public TMP_InputField input;
    public RawImage       picImg;

    /// <summary>
    /// Box size from Awake; every resize is measured against it, so repeated captures do not shrink
    /// the box further.
    /// </summary>
    private Vector2 picImgStartSz;
    private void Awake()
    {
        picImgStartSz = picImg.rectTransform.sizeDelta;
    }

    public void OnSendClick()
    {
        string txt = input.text;
        
        
    }
    
    private WebCamTexture camTex;

    public void OnPicTakeClick()
    {
        if (camTex != null)
        {
            // The old camera is stopped and destroyed before a new one is made, so only one device
            // stream is held at a time.
            camTex.Stop();
            Destroy(camTex);
        }
        camTex        = new WebCamTexture();
        picImg.texture = camTex;
        camTex.Play();
        StartCoroutine(adjustCamPicSz());
    }
    
    void Update()
    {
    }

    private void OnEnable()
    {
        if (camTex != null)
            camTex.Play();
    }

    private void OnDisable()
    {
        if (camTex != null)
            camTex.Stop();
    }
    IEnumerator adjustCamPicSz()
    {
        if (camTex)
        {
            // Waits a frame so the started camera reports its real width and height.
            yield return new WaitForEndOfFrame();

            // Width that fits the starting height, e.g. a 1280x720 camera in a 400x300 box gives
            // 1280/720*300 = 533.3.
            float width = camTex.width * 1.0f / camTex.height * picImgStartSz.y;

            if (width < picImgStartSz.x)
            {
                picImg.rectTransform.sizeDelta =
                    new Vector2(width, picImg.rectTransform.sizeDelta.y);
            }
            else
            {
                // Width did not fit, so the width is kept and the height is fitted: 720/1280*400 =
                // 225, giving 400x225.
                float height = camTex.height * 1.0f / camTex.width * picImgStartSz.x;
                picImg.rectTransform.sizeDelta =
                    new Vector2(picImg.rectTransform.sizeDelta.x, height);
            }
        }
    }
    
    public void RemPic()
    {
    }
}
