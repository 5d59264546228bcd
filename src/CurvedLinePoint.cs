/*
 * Marks a curve control point in the editor: it draws a sphere gizmo at its position when enabled,
 * and while selected asks a CurvedLineRenderer on its parent to refresh.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour
{

    [HideInInspector]
    public bool showGizmo = true;
    [HideInInspector]
    public float gizmoSize = 0.1f;
    [HideInInspector]
    public Color gizmoColor = new Color(1.0f, 0.0f, 0.0f, 0.5f);

    void OnDrawGizmos()
    {
        if (showGizmo)
        {
            Gizmos.color = gizmoColor;
            Gizmos.DrawSphere(this.transform.position, gizmoSize);
        }
    }

    void OnDrawGizmosSelected()
    {
        CurvedLineRenderer curvedLineRenderer = this.transform.parent.GetComponent<CurvedLineRenderer>();
        if (curvedLineRenderer != null)
        {
            curvedLineRenderer.Update();
        }
    }
}
