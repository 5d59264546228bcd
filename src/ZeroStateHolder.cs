/*
 * Records an object's local transform, active state, layer and optionally its renderer's main
 * texture, and puts them back on request. RefreshData takes the snapshot and ResetState applies
 * it; both do nothing while IsEnabled is off. The inspector-default InitialActiveState is false,
 * so ResetState before any RefreshData deactivates the object.
 */
using UnityEngine;

/// <summary>
/// holding data and returns object to creator state.
/// </summary>
public class ZeroStateHolder : MonoBehaviour
{
    public bool IsEnabled = true;


    public  Vector3 InitialPosition;
    public  Vector3 InitialRotations;
    public  Vector3 InitialScale;
    public  bool InitialActiveState = false;

    public bool SaveTexture = false;
    public Texture InitialTexture;
    
    /// <summary>
    /// Layer of this object only; child layers are not recorded or restored.
    /// </summary>
    public int StartLayer;

    public void RefreshData()
    {
        if (!IsEnabled)
        {
            return;
        }
        InitialPosition = transform.localPosition;
        InitialRotations = transform.localEulerAngles;
        InitialScale = transform.localScale;
        InitialActiveState = gameObject.activeSelf;
        StartLayer = gameObject.layer;
        

        if (SaveTexture)
        {
            // Reading material gives this renderer its own material instance; a renderer without a
            // main texture keeps the previously stored texture.
            if (GetComponent<MeshRenderer>() && GetComponent<MeshRenderer>().material.mainTexture)
            {
                InitialTexture = GetComponent<MeshRenderer>().material.mainTexture;
            }
        }
        else
        {
            // With texture saving off, any stored texture is dropped so it is not held.
            if (InitialTexture)
            {
                InitialTexture = null;
            }
        }
    }
    public void ResetState()
    {
        if (!IsEnabled)
        {
            return;
        }
        transform.localPosition = InitialPosition;
        transform.localEulerAngles = InitialRotations;
        transform.localScale = InitialScale;
        // Active state is restored before the layer and texture, which are still applied to the
        // object when it has just been deactivated.
        gameObject.SetActive(InitialActiveState);

        gameObject.layer = StartLayer;

        if (SaveTexture && GetComponent<MeshRenderer>() && GetComponent<MeshRenderer>().material)
        {
            // Writes the stored texture back, including null when none was captured.
            GetComponent<MeshRenderer>().material.mainTexture = InitialTexture;
        }
        
    }
}
