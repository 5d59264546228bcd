/*
 * Sets up a marker object in AR space. On Init it turns to face the camera, stores its pose in
 * ThisMarkerInfo, applies a valid or invalid placement material, and tints every child mesh
 * renderer with the marker colour. It can also show a number label. From 0.2 seconds after Start,
 * UpdateSize runs every 0.5 seconds and scales the marker in proportion to its distance from
 * CameraRef, which Init sets. UpdateInfo copies the current pose back into ThisMarkerInfo after
 * the marker moves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Microsoft.MixedReality.Toolkit;
using Newtonsoft.Json;
using Microsoft.MixedReality.Toolkit.Debug;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using Microsoft.MixedReality.Toolkit.UI;
using Microsoft.MixedReality.Toolkit.UI.BoundsControl;
using Microsoft.MixedReality.Toolkit.Utilities;
using System.Linq;
using SELVEVIK;
using SELVEVIK.Static;

public class MarkerManager : MonoBehaviour
{
    [Header("Data")]
    public MarkerInfo ThisMarkerInfo;
    public ARAnchor AnchorRef;
   
    public List<GameObject> ReleventCue = new List<GameObject>();
    public Camera CameraRef;
    public Transform MarkerRotator;
    public List<MeshRenderer> MarkerRendererRef = new List<MeshRenderer>();
    public Vector3 SizeMulti = Vector3.one;
    public bool AddmarkerNumber = false;
    
    [Header("UI Elements")]
    public Text3D MarkerId;
    //The materials to use when valid
    public Material validPlacementMaterial;

    public Material invalidPlacementMaterial;

    /// <summary>
    /// Shader property id cached once and shared by all instances.
    /// </summary>
    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");

    private float OldDis;
    private float RotateDelta = 50;
    private void Start()
    {
        InvokeRepeating(nameof(UpdateSize), 0.2f, 0.5f);
    }
    public void Init(bool valid = true, Camera camRef = null, bool addNumbers = true)
    {
        // Uses the given camera if one is passed, otherwise the cached main camera.
        CameraRef = (camRef) ? camRef : CameraCache.Main;
        transform.LookAt(CameraRef.transform);
        var delta = Random.Range(-RotateDelta, RotateDelta);
        ThisMarkerInfo.MarkerPos = transform.position;
        ThisMarkerInfo.MarkerEuler = transform.eulerAngles;
        // Text markers get twice the distance scale of other markers.
        if(ThisMarkerInfo.MarkerType == (int)MarkerType.Text)
        {
            SizeMulti = Vector3.one * 2;
        }
        // Collects child renderers only when none were assigned in the inspector.
        if(MarkerRendererRef.Count == 0) MarkerRendererRef = GetComponentsInChildren<MeshRenderer>().ToList();
        SetValidMaterial(valid);
        // The colour is built from the x, y and z of MarkerColor, and alpha defaults to 1.
        Color color = new Color(ThisMarkerInfo.MarkerColor.x, ThisMarkerInfo.MarkerColor.y, ThisMarkerInfo.MarkerColor.z);
        ThisMarkerInfo.MarkerColorRef = color;
        SetAllMeshRendererColor();
        if(MarkerId && AddmarkerNumber && addNumbers)
        {
            NumberMarker(color);
        }
        else
        {
            if(MarkerId) MarkerId.gameObject.SetActive(false);
        }
    }

    private void SetValidMaterial(bool isValid)
    {
        SetMaterial(isValid ? validPlacementMaterial : invalidPlacementMaterial);
    }

    private void SetMaterial(Material material)
    {
        if (material == null)
        {
            return;
        }
        
        foreach (var renderer in MarkerRendererRef)
        {
            // Only material slot 0 is replaced. The array is copied, edited and assigned back,
            // because Unity's sharedMaterials getter returns a copy.
            if (renderer.sharedMaterials.Length > 0)
            {
                var sharedMaterials = renderer.sharedMaterials;
                sharedMaterials[0] = material;
                renderer.sharedMaterials = sharedMaterials;
            }
        }
    }



    void NumberMarker(Color markerColor)
    {
         // The label is one more than the markers already in the scene; with 3 existing markers it
         // reads "4".
         MarkerId.Text = ((SupportARManager.Instance.AllSceneMarkers.Count)+1).ToString();
            MarkerId.GenerateText();
        
        // Only pure black markers get this, and only when DebugConfig.KeepMarkerMaterials is off.
        // The letters receive a copy of the valid material with a white base colour and emission
        // set to the marker colour.
        if (markerColor.r == 0 && markerColor.g == 0 && markerColor.b == 0 && !DebugConfig.KeepMarkerMaterials)
        {
            Material altMat = new Material(validPlacementMaterial.shader);
            altMat.CopyPropertiesFromMaterial(validPlacementMaterial);
            altMat.color = Color.white;
            altMat.SetColor(EmissionColor, markerColor);
            altMat.shaderKeywords = validPlacementMaterial.shaderKeywords;
            altMat.globalIlluminationFlags = validPlacementMaterial.globalIlluminationFlags;

            foreach (var letter in MarkerId.AllLetters)
            {
                letter.GetComponent<MeshRenderer>().material = altMat;
            }
        }
    }

    void SetAllMeshRendererColor()
    {
        var colorToSet = ThisMarkerInfo.MarkerColorRef;
        foreach (var renderer in MarkerRendererRef)
        {
            // Unity's renderer.materials gives per-renderer instances, so tinting does not change
            // the shared material assets.
            foreach (var mat in renderer.materials)
            {
                if (mat)
                {
                    // Each material keeps its own alpha, and emission is the colour multiplied by
                    // that alpha. Colour (1, 0.5, 0) at alpha 0.5 gives emission (0.5, 0.25, 0,
                    // 0.5).
                    colorToSet.a = mat.color.a;
                    mat.color = colorToSet;
                    mat.SetColor(EmissionColor, new Color(colorToSet.r * colorToSet.a, colorToSet.g * colorToSet.a,
                        colorToSet.b * colorToSet.a, colorToSet.a));
                    }
            }
        }
    }

    public void UpdateSize()
    {
        float dis = Vector3.Distance(CameraRef.transform.position, transform.position);
        // Rescales only when the distance has changed by more than 0.1 since the last rescale. At
        // 2 units away the scale is 2, or 4 for text markers.
        if (Mathf.Abs(dis - OldDis) > 0.1f)
        {
            OldDis = dis;
            transform.localScale = SizeMulti * dis;
        }
    }

    public virtual void UpdateInfo()
    {
        ThisMarkerInfo.MarkerPos = transform.position;
        ThisMarkerInfo.MarkerEuler = transform.eulerAngles;
    }
}
