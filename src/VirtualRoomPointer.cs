/*
 * Draws a beam between two points with a cylinder that Start creates as a child. Set aims the
 * cylinder's up axis from one point to the other, centres it between them and stretches its
 * height. Because Set uses that cylinder, Start must have run first. Test draws a random beam from
 * the context menu.
 */
using UnityEngine;

public class VirtualRoomPointer : MonoBehaviour
{
    public Color color = Color.red;
    private Transform body;
    public Material material;
    public float scale;

    void Start()
    {
        var bodyObject = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        Renderer renderer = bodyObject.GetComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        // Reading renderer.material gives this renderer its own material copy, so the colour
        // change does not alter the shared material.
        renderer.material.color = color;
        bodyObject.name = "PointerBody";
        body = bodyObject.transform;
        body.parent = transform;
    }

    [ContextMenu("Test")]
    public void Test()
    {
        var from = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), Random.Range(-5f, 5f));
        var to = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), Random.Range(-5f, 5f));
        Set(from, to);
    }

    public void Set(Vector3 from, Vector3 to)
    {
        var modelDir = (to - from).normalized;
        float mag = Vector3.Distance(from, to);
        body.up = modelDir;
        // Placing the body half the length back from the target centres it between the two points.
        body.position = to - modelDir * mag / 2;
        // Unity's cylinder is 2 units tall, so a Y scale of mag/2 spans the full distance; points
        // 4 apart give a Y scale of 2.
        body.localScale = new Vector3(scale, mag / 2, scale);
    }
}
