/*
 * Gives an object a MeshCollider shaped like a snapshot of its SkinnedMeshRenderer's current pose,
 * replacing the collider mesh on each bake and adding the collider if it is absent.
 */
using UnityEngine;

//https://forum.unity.com/threads/creating-collider-mesh-out-of-skinned-mesh-renderer-in-rebuilding-phase-skinning-cache-is-invalid.985317/#post-6329115:~:text=Required%20for%20SkinnedMesh%20collider%20to%20work%20in%20ReadyPlayerMe

public class SkinnedMeshColliderFixer : MonoBehaviour
{
    private Mesh colliderMesh;
    private MeshCollider collider;
    private SkinnedMeshRenderer skinnedMeshRenderer;

    private void OnSkinnedMeshBake()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        collider = gameObject.GetOrAddComponent<MeshCollider>();
        BakeMesh();
    }

    private void BakeMesh()
    {
        // A fresh Mesh is created on every bake.
        colliderMesh = new Mesh();
        
        // useScale true bakes the renderer transform's scale into the vertices, so the collider
        // matches the rendered size.
        skinnedMeshRenderer.BakeMesh(colliderMesh, true);
        collider.sharedMesh = null;
        collider.sharedMesh = colliderMesh;
    }
}
