/*
 * Lets the user measure the straight-line distance between two points picked on scene geometry
 * with the mouse. While measuring, Update casts a ray from the camera through the cursor each
 * frame and moves the start marker to the hit point, or the end marker after the first click. A
 * second click freezes both markers, and a third hides the end marker so a new pick begins.
 * UpdateLine places a stretched line and a distance label between the markers whenever both are
 * active, then raises OnChange. StartMeasure or ToggleMeasure(true) must run first, because it
 * creates the markers that the setters use.
 */
using SELVEVIK.XR;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class MeasureTool : MonoBehaviour
{
    public GameObject pointPrefab;
    public TextMeshPro sizeText;
    public GameObject measureLine;
    /// <summary>
    /// True while the cursor moves the start marker, false while it moves the end marker.
    /// </summary>
    bool isStartPoint = true;

    bool isMeasuring;
    public GameObject startPoint { get; private set; }
    public GameObject endPoint { get; private set; }
    /// <summary>
    /// Set by the second click; while true, the raycast no longer moves either marker.
    /// </summary>
    bool isMeasureEnd;

    public UnityEvent OnChange;
    public Camera currCam;

    /// <summary>
    /// Falls back to Camera.main only when no camera is assigned, and caches it in currCam so later
    /// calls reuse it.
    /// </summary>
    Camera GetCurrCam()
    {
        if(currCam==null)
        {
            currCam = Camera.main;
        }
        return currCam;
    }

    void UpdateTextSizeAndDir()
    {
        var distance = (GetCurrCam().transform.position - sizeText.transform.position).magnitude;
        // Scale grows linearly with camera distance so the label keeps a roughly constant
        // on-screen size; at 2 units away the scale is 3.
        sizeText.transform.localScale = Vector3.one* distance * 1.5f;
        // The label's parent is turned rather than the label itself, so the label must have a
        // parent.
        sizeText.transform.parent.LookAt(GetCurrCam().transform);
    }

    private void Update()
    {
        UpdateTextSizeAndDir();
        if (isMeasuring)
        {
            var ray = GetCurrCam().ScreenPointToRay(Input.mousePosition);
            // The ray has no distance limit; only colliders allowed by the mask built from the
            // Spatial and SpatialPoint layers can be hit.
            var mask = LayersManager.GetExcludingLayerMask(LayersManager.Layer.Spatial, LayersManager.Layer.SpatialPoint);
            if (Physics.Raycast(ray.origin, ray.direction, out RaycastHit hit, float.PositiveInfinity, mask))
            {
                if (!isMeasureEnd)
                {
                    if (isStartPoint)
                    {
                        SetStartPoint(hit.point);
                    }
                    else
                    {
                        SetEndPoint(hit.point);
                    }
                }
            }

            // Click cycle: the first click fixes the start, the second fixes the end, and the
            // third hides the end marker and restarts with the start marker following the cursor
            // again.
            if (Input.GetMouseButtonDown(0))
            {
                if (!isMeasureEnd)
                {
                    if (isStartPoint)
                    {
                        isStartPoint = false;
                    }
                    else
                    {
                        isStartPoint = true;
                        isMeasureEnd = true;
                    }
                }
                else
                {
                    isStartPoint = true;
                    endPoint.SetActive(false);
                    isMeasureEnd=false;
                }
            }
        }
    }

    /// <summary>
    /// Markers are created once from pointPrefab and parented here; later calls reuse them. The
    /// label stays hidden until UpdateLine sees both markers active.
    /// </summary>
    public void InstantiateIfNeeded()
    {
        if (startPoint == null)
        {
            startPoint = Instantiate(pointPrefab);
            startPoint.transform.parent = transform;
        }
        if (endPoint == null)
        {
            endPoint = Instantiate(pointPrefab);
            endPoint.transform.parent = transform;
        }
        sizeText.gameObject.SetActive(false);
    }

    public void StartMeasure()
    {
        InstantiateIfNeeded();
        // Hiding the end marker keeps the line hidden until the second point is first hit.
        endPoint?.SetActive(false);
        isStartPoint = true;
        isMeasuring = true;
    }

    public void ToggleMeasure(bool state)
    {
        if (state)
            StartMeasure();
        else
            StopMeasure();
    }

    public void SetStartPoint(Vector3 pos)
    {
        if(!startPoint.activeSelf)
        {
            startPoint.SetActive(true);
        }
        startPoint.transform.position = pos;
        UpdateLine();
    }

    public void SetEndPoint(Vector3 pos)
    {
        if(!endPoint.activeSelf)
        {
            endPoint.SetActive(true);
        }
        endPoint.transform.position = pos;
        UpdateLine();
    }

    public void StopMeasure()
    {
        isMeasuring = false;
        isStartPoint = true;
        isMeasureEnd = false;
        // With both markers hidden, UpdateLine hides the line and label and still raises OnChange.
        startPoint?.SetActive(false);
        endPoint?.SetActive(false);
        UpdateLine();
        Debug.Log("**Measure, currcam: " + currCam.gameObject.name);
    }

    /// <summary>
    /// Pass notify as false to refresh the visuals without raising OnChange.
    /// </summary>
    public void UpdateLine(bool notify = true)
    {
        if (startPoint != null && startPoint.activeSelf && endPoint != null && endPoint.activeSelf)
        {
            var dir = endPoint.transform.position - startPoint.transform.position;
            float mag = dir.magnitude;
            sizeText.gameObject.SetActive(true);
            // Three decimals in world units; 1.23456 shows as "1.235".
            sizeText.text = mag.ToString("0.000");

            measureLine.gameObject.SetActive(true);
            measureLine.transform.position = startPoint.transform.position;
            // The Y scale is half the distance, so 3 units apart gives 1.5; the line's up axis is
            // aimed along dir below.
            measureLine.transform.localScale = new Vector3(1, mag / 2, 1);
            // The label sits at the midpoint of the two markers.
            sizeText.transform.parent.position = startPoint.transform.position + dir / 2;

            measureLine.transform.up = dir;
            UpdateTextSizeAndDir();
        }
        else
        {
            measureLine.gameObject.SetActive(false);
            sizeText.gameObject.SetActive(false);
        }

        if (notify)
        {
            OnChange?.Invoke();
        }
    }
}
