/*
 * Draws a blue wireframe gizmo around the combined renderer bounds of the selected object.
 */
using UnityEngine;
using SELVEVIK.Tools;

public class DrawRendererBounds : MonoBehaviour
{
    public void OnDrawGizmosSelected ()
    {
        Bounds bounds = Functions.GetMaxBounds(gameObject);
        Gizmos.matrix = Matrix4x4.identity;
        Gizmos.color = Color.blue;
        // DrawWireCube takes the full size, so the half-size extents are doubled.
        Gizmos.DrawWireCube(bounds.center, bounds.extents * 2);
    }
}
