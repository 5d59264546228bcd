/*
 * Keeps a pool of LineRenderer clones that point at a set of target objects. ShowLines hides every
 * line first. For each non-null target it then reuses an inactive pooled line or clones the
 * template, and records whether to aim at the target's bounds centre instead of its pivot.
 * UpdateLines runs on each show and every few frames from Update, moving child 1 of each active
 * line onto its aim point.
 */
using SELVEVIK.Tools;
using SELVEVIK.XR;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CueLineManager : MonoBehaviour
{
    public static CueLineManager Instance;

    public List<LineCueRenderr> AlLineRenderers = new List<LineCueRenderr>();

    public LineRenderer LineRendererRef;
    public Vector3 Point1Offset;
    public float Point1Precentage = 0.1f;
    public float Point2Precentage = 0.5f;

    public int UpdateEveryXframes = 3;
    private int UpdateCounter = 4;

    private int counter;
    private int NumberOfActiveLines;

    public float Spacing;

    public void ShowLines(GameObject[] Targets)
    {
        Debug.Log($"showing {Targets.Length} lines , {AlLineRenderers.Count} available");
        // Also drops entries whose renderer was destroyed, so the Find below only dereferences
        // live renderers.
        HideLines();


        int i = 0;
        
        foreach (GameObject target in Targets)
        {
            if (target)
            {
                LineCueRenderr lineRend = null;
                if (AlLineRenderers.Count > 0)
                {
                    lineRend = AlLineRenderers.Find(item => !item.lineRendererRef.gameObject.activeInHierarchy);
                }

                if (lineRend == null)
                {
                    lineRend = new LineCueRenderr();
                    // Clones the template under the same parent and keeps the new entry in the
                    // pool for later reuse.
                    lineRend.lineRendererRef = Instantiate(LineRendererRef, LineRendererRef.transform.parent);
                    AlLineRenderers.Add(lineRend);
                }

                lineRend.lineRendererRef.gameObject.SetActive(true);

                lineRend.TGT = target.transform;

                // Targets whose pivot lies outside their bounds are aimed at BoundsCenterDelta
                // instead, converted from the target's local space to world space in UpdateLines.
                if (lineRend.TGT.TryGetComponent<InteractableObject>(out var IO) && !IO.IsPivotInBounds)
                {
                    lineRend.IsOffset = true;
                    lineRend.OffsetRef = IO;
                }
                else
                {
                    lineRend.IsOffset = false;
                    lineRend.OffsetRef = null;
                }

                lineRend.lineRendererRef.transform.localPosition = Vector3.zero;
                UpdateLines();
                i++;
            }


        }




    }

    public void HideLines()
    {
        // Walks backwards so removing an entry does not skip the one after it.
        for (int i = AlLineRenderers.Count - 1; i >= 0; i--)
        {
            var item = AlLineRenderers[i];
            if (item.lineRendererRef)
            {
                item.lineRendererRef.gameObject.SetActive(false);
            }
            else
            {
                AlLineRenderers.Remove(item);
            }


        }

    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Starts disabled, so Update does not run until something activates this object.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // With UpdateEveryXframes at 3, the counter checks as 1, 2, 3, 4 after each refresh, so
        // lines refresh every fourth frame; starting at 4 makes the first frame refresh.
        if (UpdateCounter > UpdateEveryXframes)
        {
            UpdateCounter = 0;
            UpdateLines();
        }

        UpdateCounter++;
    }

    private void UpdateLines()
    {
        counter = 0;
        NumberOfActiveLines = AlLineRenderers.Where(o => o.lineRendererRef && o.lineRendererRef.gameObject.activeInHierarchy).Count();
        foreach (var lineRen in AlLineRenderers)
        {
            if (lineRen.lineRendererRef && lineRen.lineRendererRef.gameObject.activeInHierarchy)
            {
                if (lineRen.lineRendererRef)
                {
                    if (lineRen.IsOffset)
                    {
                        lineRen.lineRendererRef.transform.GetChild(1).transform.position = lineRen.OffsetRef.transform.TransformPoint(lineRen.OffsetRef.BoundsCenterDelta);
                    }
                    else
                    {
                        lineRen.lineRendererRef.transform.GetChild(1).transform.position = lineRen.TGT.transform.position;
                    }
                }

                counter++;
            }
        }
    }
}

[System.Serializable]
public class LineCueRenderr
{
    public string Name;
    public LineRenderer lineRendererRef;
    public Transform TGT;
    public bool IsOffset;
    public InteractableObject OffsetRef;
}
