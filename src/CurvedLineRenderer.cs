using System.Linq;
using UnityEngine;

/// <summary>
/// Draws a smooth line through its child CurvedLinePoints with the LineRenderer beside it; the
/// line is rebuilt whenever a point moves, is added or is removed.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class CurvedLineRenderer : MonoBehaviour
{
    [Header("Line")]
    [SerializeField] private float lineSegmentSize = 0.15f;
    [SerializeField] private float lineWidth = 0.1f;

    private Vector3[] linePositions = new Vector3[0];

    public void Update()
    {
        Vector3[] points = GetComponentsInChildren<CurvedLinePoint>()
            .Select(point => point.transform.position)
            .ToArray();

        if (points.SequenceEqual(linePositions))
        {
            return;
        }

        linePositions = points;
        Vector3[] smoothedPoints = LineSmoother.SmoothLine(linePositions, lineSegmentSize);

        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.positionCount = smoothedPoints.Length;
        lineRenderer.SetPositions(smoothedPoints);
        lineRenderer.startWidth = lineWidth;
        lineRenderer.endWidth = lineWidth;
    }
}
