/*
 * In each LateUpdate with ForceRect on, puts RectToKeep back on the camera when its viewport x or
 * width differs; y and height are not compared. Start falls back to the Camera on this object.
 */
using UnityEngine;

public class VrCameraExtender : MonoBehaviour
{
    public Rect RectToKeep;
    public Camera CamRef;

    public bool ForceRect = false;
    
    
    private void Start()
    {
        if (!CamRef)
        {
            CamRef = GetComponent<Camera>();
        }
    }

    private void LateUpdate()
    {
        if (ForceRect && CamRef)
        {
            if (CamRef.rect.x != RectToKeep.x
                || CamRef.rect.width != RectToKeep.width)
            {
                CamRef.rect = RectToKeep;
            }
        }
    }


}
