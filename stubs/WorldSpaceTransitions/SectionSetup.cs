// Stand-in for the cross-section asset (WorldSpaceTransitions.SectionSetup): the model to section,
// the shader substitutes, and the swap of the model's materials for section materials (copies with
// the substitute shader) and back. The clipping itself is the renderer's and is not drawn here. Not
// the real library.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldSpaceTransitions
{
    [Serializable]
    public class ShaderSubstitute
    {
        public Shader original;
        public Shader substitute;
    }

    public class SectionSetup : MonoBehaviour
    {
        public bool makeTransparent;

        public List<ShaderSubstitute> shaderSubstitutes = new List<ShaderSubstitute>();

        private GameObject model;
        private readonly Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();

        public void SetModel(GameObject newModel)
        {
            RestoreOrigMaterials();
            model = newModel;
        }

        /// <summary>Logs the model's shaders that have no section substitute.</summary>
        public void CheckShaders()
        {
            if (model == null)
            {
                return;
            }
            foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>(true))
            {
                foreach (Material material in renderer.sharedMaterials)
                {
                    if (material != null && SubstituteOf(material.shader) == null)
                    {
                        Debug.LogWarning("No section shader substitute for " + material.shader?.name + " on " + renderer.name);
                    }
                }
            }
        }

        /// <summary>Gives the model's renderers copies of their materials with the substitute shaders.</summary>
        public void CreateSectionMaterials()
        {
            if (model == null)
            {
                return;
            }
            foreach (Renderer renderer in model.GetComponentsInChildren<Renderer>(true))
            {
                Material[] materials = renderer.sharedMaterials;
                if (!originalMaterials.ContainsKey(renderer))
                {
                    originalMaterials[renderer] = materials;
                }
                Material[] sectioned = new Material[materials.Length];
                for (int i = 0; i < materials.Length; i++)
                {
                    Shader substitute = materials[i] != null ? SubstituteOf(materials[i].shader) : null;
                    sectioned[i] = substitute != null ? new Material(materials[i]) { shader = substitute } : materials[i];
                }
                renderer.sharedMaterials = sectioned;
            }
        }

        /// <summary>Gives the renderers back the materials they had.</summary>
        public void RestoreOrigMaterials()
        {
            foreach (KeyValuePair<Renderer, Material[]> pair in originalMaterials)
            {
                if (pair.Key != null)
                {
                    pair.Key.sharedMaterials = pair.Value;
                }
            }
            originalMaterials.Clear();
        }

        private Shader SubstituteOf(Shader shader)
        {
            foreach (ShaderSubstitute entry in shaderSubstitutes)
            {
                if (entry != null && entry.original == shader)
                {
                    return entry.substitute;
                }
            }
            return null;
        }
    }
}
