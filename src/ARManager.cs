/*
 * Connects AR UI controls to XR state. A dropdown index goes to the XR manager's tracking state,
 * and placing clears the isPlacingAr flag. OnAR shows or hides this object, and OnARPlace shows or
 * hides the AR panel.
 */
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.RuntimeManagment.VR;
using SELVEVIK.Static;
using UnityEngine;

public class ARManager : MonoBehaviour
{
    public Camera RaycastCamera;
    public GameObject ArPlacer;
    public GameObject ArUI;
    public RuntimeXrManager xrManager;

    [SerializeField]
    private ScriptableVariable<bool> isPlacingAr;

    public void OnARTypeDropDownChanged(int selected)
    {
        xrManager.SetTrackingState(selected);
    }

    public void OnPlaceClicked()
    {
        isPlacingAr.Value = false;
    }

    public void OnAR(bool ARstate)
    {
        gameObject.SetActive(ARstate);
        // Turning AR on leaves the panel's visibility to OnARPlace.
        if (!ARstate)
        {
            ArUI.SetActive(ARstate);
        }
    }

    public void OnARPlace(bool isPlacing)
    {
        ArUI.SetActive(isPlacing);
    }
}
