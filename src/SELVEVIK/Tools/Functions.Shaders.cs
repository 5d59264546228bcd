using UnityEngine;

namespace SELVEVIK.Tools
{
    public partial class Functions
    {
        /// <summary>
        /// Content loaded from an asset bundle or addressable brings its own copies of the shaders
        /// it was built with. Each material of every renderer under the object (inactive ones too)
        /// gets the application's shader of the same name in their place.
        /// </summary>
        public static void CheckForShaderChanges(GameObject gameObject)
        {
            foreach (var renderer in gameObject.GetComponentsInChildren<Renderer>(true))
            {
                foreach (var material in renderer.sharedMaterials)
                {
                    if (material == null || material.shader == null)
                    {
                        continue;
                    }

                    var shader = Shader.Find(material.shader.name);
                    if (shader != null && shader != material.shader)
                    {
                        material.shader = shader;
                    }
                }
            }
        }
    }
}
