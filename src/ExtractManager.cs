/*
 * Tracks the one extract tool being dragged and switches movement and resets on every ExtractTool
 * found in the scene; other code reaches it through the static Instance.
 */
using UnityEngine;
using TMPro;

public class ExtractManager : MonoBehaviour
{
    public static ExtractManager Instance;
    public ExtractTool ActiveDragPart;
    public GameObject ActiveDragPartPivot;
    public float ReturnPartTime = 1;

    public Color HighlightColor;
    public Color ActiveColor;


    void Start()
    {
        // Callers running before this Start see a null Instance.
        Instance = this;
    }

    public void ActivateExtractTool(ExtractTool newExtractTool)
    {
        // The tracked tool is deactivated before it is replaced, so passing the same tool again
        // deactivates it and keeps tracking it.
        if (ActiveDragPart)
        {
            ActiveDragPart.DeactivatePart(true);
        }
        ActiveDragPart = newExtractTool;
    }

    public void SetExtractToolsState(bool state)
    {
        // FindObjectsOfType returns only active objects, so tools on inactive objects keep their
        // CanMove value.
        foreach (ExtractTool item in FindObjectsOfType<ExtractTool>())
        {
            item.CanMove = state;
        }

        if (!state)
        {
            ActiveDragPart = null;
            SetExtractoolHighlightState(false);
        }
    }

    public void SetExtractoolHighlightState(bool state)
    {
        foreach (ExtractTool item in FindObjectsOfType<ExtractTool>())
        {
        }
    }

    public void ResetActiveExtractTool()
    {
        // Needs a tracked tool, and SetExtractToolsState(false) leaves the field null.
        ActiveDragPart.GetComponent<ExtractTool>().ResetLocation();
    }

    public void ResetAllExtractTools()
    {
        foreach (ExtractTool item in FindObjectsOfType<ExtractTool>())
        {
            item.ResetLocation();
        }
        SetExtractoolHighlightState(false);
    }
    void Update()
    {

    }
}
