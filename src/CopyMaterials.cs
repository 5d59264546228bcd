/*
 * Copies shared materials from the MeshRenderers under a reference object onto the MeshRenderers
 * under this object. Each source is paired with the target whose full-size bounds lie closest. The
 * reference hierarchy is captured into dictionaries, each source is matched and copied, and then
 * the captured data and copyFrom are cleared, so copyFrom must be assigned again before another
 * call.
 */
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CopyMaterials : MonoBehaviour
{
    [SerializeField]
    private GameObject copyFrom;

    private Dictionary<Transform, Material[]> materials;
    private Dictionary<Transform, Material[]> skinnedMaterials;


    public void CopyMaterialsBetweenObjects()
    {
        if (copyFrom == null)
        {
            Debug.LogError("Cant copy mateials. Please pass the reference object");
            return;
        }
        ResetMaterialsDictionaries();

        var currentObjectPos = this.transform.position;

        // GetComponentsInChildren includes this object itself, so its own MeshRenderer is also a
        // candidate; if no candidate has a MeshRenderer, First below throws.
        var possibleReceivingObjects = GetAllChildrenTransforms();

        foreach (var mat in materials.Keys.ToList())
        {
            var toolBound = mat.GetObjectFullSize();
            // Candidates are sorted by bounds difference, and the smallest is taken.
            var changeTarget = possibleReceivingObjects.OrderBy(obj => CompareBounds(toolBound, obj.GetObjectFullSize())).First();

            var diff = CompareBounds(toolBound, changeTarget.GetObjectFullSize());

            // A source whose best match differs by more than 0.005 is skipped, so only
            // near-identical bounds receive materials.
            if (diff <= 0.005f)
            {
                changeTarget.GetComponent<MeshRenderer>().sharedMaterials = materials[mat];
            }
        }

        // Return back to the original position in case it moved because of parenting
        this.transform.position = currentObjectPos;

        ClearData();
    }
    private Vector3 GetCenter(Transform transform)
    {
        return transform.GetObjectFullSize().center;
    }

    private float GetBound(Transform transform) => transform.GetObjectFullSize().Volume();
    private void ResetMaterialsDictionaries()
    {
        var meshRenderers = copyFrom.GetComponentsInChildren<MeshRenderer>();
        PopulateMaterialsDictionary(meshRenderers);

        var skinnedMeshRenderers = copyFrom.GetComponentsInChildren<SkinnedMeshRenderer>();
        PopulateSkinnedMaterialsDictionary(skinnedMeshRenderers);
    }
    private void ClearData()
    {
        materials = null;
        skinnedMaterials = null;
        copyFrom = null;
    }
    private void MoveTargetToOriginal()
    {
        // The shift is the offset from this object's bounds center to its pivot, so adding it to
        // the reference's center lines up both bounds centers: pivot (0,0,0), center (0,1,0) and
        // reference center (5,1,0) place this object at (5,0,0).
        var shift = transform.position - GetCenter(transform);
        transform.position = GetCenter(copyFrom.transform) + shift;
    }
    private List<Transform> GetAllChildrenTransforms()
    {
        return gameObject.GetComponentsInChildren<Transform>().Where(obj => obj.GetComponent<MeshRenderer>() != null).ToList();
    }
    /// <summary>
    /// Returns 0 for identical bounds, otherwise center distance plus size distance: centers 0.003
    /// apart and sizes 0.001 apart give 0.004, which passes the 0.005 threshold.
    /// </summary>
    private float CompareBounds(Bounds b1, Bounds b2)
    {
        return b1.center == b2.center && b1.size == b2.size ? 0 : Vector3.Distance(b1.center, b2.center) + Vector3.Distance(b1.size, b2.size);
    }
    private void PopulateMaterialsDictionary(MeshRenderer[] renderers)
    {
        materials = new Dictionary<Transform, Material[]>();

        foreach (var renderer in renderers)
        {
            // A GameObject holds at most one MeshRenderer, so the transform keys do not collide in
            // Add.
            materials.Add(renderer.transform, renderer.sharedMaterials);
        }
    }
    private void PopulateSkinnedMaterialsDictionary(SkinnedMeshRenderer[] renderers)
    {
        skinnedMaterials = new Dictionary<Transform, Material[]>();
        foreach (var renderer in renderers)
        {
            skinnedMaterials.Add(renderer.transform, renderer.sharedMaterials);
        }
    }

    /// <summary>
    /// Draws this object's full-size bounds in green while it is selected, to help check matching
    /// by eye.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        var bound = this.transform.GetObjectFullSize();

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(bound.center, bound.size);
    }
}
