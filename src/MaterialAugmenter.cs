/*
 * Sets renderQueue on every material of this object's Renderer once, in Start, and logs an error
 * if no Renderer exists. Shared materials change the asset for everyone using it, while
 * Renderer.materials hands back per-renderer instances.
 */
using UnityEngine;

public class MaterialAugmenter : MonoBehaviour
{
    public int renderQueue = 0;
    public bool useSharedMaterials;
    
    Renderer renderer;

    void Awake()
    {
        TryGetComponent(out renderer);
    }
    
    void Start()
    {
        if (renderer)
        {
            var materials = useSharedMaterials ? renderer.sharedMaterials : renderer.materials;

            foreach (var mat in materials)
            {
                mat.renderQueue = renderQueue;
            }
        }
        else
        {
            Debug.LogError("No renderer found!");
        }
    }
}
