/*
 * Stores a target box size and search flags set in the Inspector, and copies a sample renderer's
 * bounds into that size.
 */
using SELVEVIK.ExtensionFuncs;
using UnityEngine;

public class MeshSelector : MonoBehaviour
{
    public MeshRenderer sampleObj;
    MeshRenderer prevSampleObj;
    
    public float width;
    public float height;
    public float depth;
    public bool findBigger;
    public bool compareByVolume;
    public bool searchAll;

    public void FillFromSample()
    {
        var bounds = sampleObj.bounds;
        // extents are half the world-space box size, so a sample 2 units wide gives width 1.
        width = bounds.extents.x;
        height = bounds.extents.y;
        depth = bounds.extents.z;
    }

    [ContextMenu("SelectObjects")]
    public void SelectObjects()
    {
    }
}
