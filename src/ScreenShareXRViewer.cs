/*
 * XR panel that shows received screen-share frames, either on a material or on a RawImage, and
 * closes itself when frames stop arriving. SetActiveView opens it at the anchor's pose.
 * OnTextureUpdate pushes each frame and refreshes the timestamp that Update checks.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class ScreenShareXRViewer : MonoBehaviour
{
    public static ScreenShareXRViewer Instance;

    public RemoteViewHolder ActiveView;

    public RawImage RawImageRef;
    public AspectRatioFitter AspectRatioFitterRef;

    public Material ScreenShareMat;

    public bool UseMaterial = true;


    public bool IsOpened = false;

    public GameObject DataHolder;

    public GameObject BCG;

    public Transform AttachedToinitialPoint;

    public Vector3 initScale;

    private void Start()
    {
        Instance = this;
        initScale = transform.localScale;
    }

    private void Update()
    {
        // Closes once more than MinLastScreenShareThreshold seconds, 3 by default, pass without a
        // frame.
        if (IsOpen && Time.realtimeSinceStartupAsDouble - LastScreenShareFrame > MinLastScreenShareThreshold)
        {
            CloseScreen();
        }
    }

    
    public int MinLastScreenShareThreshold = 3;

    public void ResetSize()
    {
        transform.localScale = initScale;
    }

    public void SetActiveView(RemoteViewHolder view)
    {
        IsOpen = true;
        ActiveView = view;
        // The timestamp is reset on open so Update does not close the panel before the first frame
        // arrives.
        LastScreenShareFrame = Time.realtimeSinceStartupAsDouble;

        SerState(true);

        gameObject.transform.position = AttachedToinitialPoint.transform.position;
        gameObject.transform.eulerAngles = AttachedToinitialPoint.transform.eulerAngles;
        ResetSize();
    }

    public void CloseScreen()
    {
        IsOpen = false;
        ActiveView = null;
        SerState(false);
    }

    public void SerState(bool state)
    {
        if (UseMaterial)
        {
            // In RawImage mode DataHolder is left alone; only the background and IsOpened follow
            // the state.
            DataHolder.SetActive(state);
        }

        IsOpened = state;
        BCG?.SetActive(state);
    }

    public Texture2D ScreeShareTex;
    public double LastScreenShareFrame;
    public float Aspect;
    public bool IsOpen;

    public void OnTextureUpdate(Texture2D tex)
    {
        LastScreenShareFrame = Time.realtimeSinceStartupAsDouble;
        var aspect = (float)tex.width / (float)tex.height;
        if (UseMaterial)
        {
            ScreenShareMat.mainTexture = tex;

            ScreenShareMat.SetTexture("_EmissionMap", tex);

            // Height is rescaled only when the ratio changes: an x scale of 1.6 with a 16:9 frame
            // gives a y scale of 0.9.
            if (aspect != Aspect)
            {
                Aspect = aspect;

                var scale = DataHolder.transform.localScale;
                scale.y = scale.x / Aspect;
                DataHolder.transform.localScale = scale;
            }
        }
        else
        {
            RawImageRef.texture = tex;
            AspectRatioFitterRef.aspectRatio = aspect;
        }
    }
}
