/*
 * Applies a render queue to every material of every Renderer under each listed object, group by
 * group, either in Start when applyOnStart is set or when ApplyRenderQueue is called. Each group
 * chooses shared materials, which change the asset, or per-renderer instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderQueueManager : MonoBehaviour
{
    [System.Serializable]
    public class RenderQueueItem
    {
        /// <summary>
        /// 3000 is Unity's transparent queue value.
        /// </summary>
        public int renderQueue = 3000;
        public bool useSharedMaterials;
        public List<GameObject> objects;

        public void ApplyRenderQueue()
        {
            foreach (var gameObj in objects)
            {
                if (gameObj != null)
                {
                    ApplyRenderQueue(gameObj);
                }
            }
        }

        private void ApplyRenderQueue(GameObject gameObj)
        {
            // Includes renderers on child objects as well, but not on inactive ones, since
            // GetComponentsInChildren is called without includeInactive.
            var renderers = gameObj.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                var materials = useSharedMaterials ? renderer.sharedMaterials : renderer.materials;

                if (materials != null)
                {
                    foreach (var mat in materials)
                    {
                        mat.renderQueue = renderQueue;
                    }
                }
            }
        }
    }

    public bool applyOnStart = true;

    public List<RenderQueueItem> renderQueueItems;

    void Start()
    {
        if (applyOnStart)
        {
            ApplyRenderQueue();
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, giving one group ready
    /// to fill in.
    /// </summary>
    void Reset()
    {
        renderQueueItems = new List<RenderQueueItem>() { new RenderQueueItem() };
    }

    public void ApplyRenderQueue()
    {
        foreach (var renderQueueItem in renderQueueItems)
        {
            renderQueueItem.ApplyRenderQueue();
        }
    }
}
