using Newtonsoft.Json;
using SELVEVIK.Runtime.JsonUtils;
using System;
using UnityEngine;

namespace SELVEVIK.Data.MaterialEditor
{
    /// <summary>
    /// Base class for sharing state of materials between local, workspace and library shared content.
    /// </summary>
    [Serializable]
    public abstract class MaterialData
    {
        /// <summary>
        /// Shared by all material kinds and serialized under this field name.
        /// </summary>
        public string materialName;
    }

    [Serializable]
    public class StandardMaterialData : MaterialData
    {
        /// <summary>
        /// Includes transparency value
        /// </summary>
        [JsonConverter(typeof(ColorConverterSELVEVIK))]
        public Color color;

        /// <summary>
        /// NO DIELECTRIC, light reflecting
        /// </summary>
        public float metallic;

        /// <summary>
        /// If &lt; 0.6 BLURRY, if &gt; 0.9 LIKE MIRROR
        /// </summary>
        public float smoothness;

        public bool haveEmission;

        [JsonConverter(typeof(ColorConverterSELVEVIK))]
        public Color emissionColor;

        public float emissionIntensity;

        /// <summary>
        /// Defaults for a new material: white, non-metallic, mid smoothness, no emission;
        /// emissionIntensity stays 0.
        /// </summary>
        [JsonConstructor]
        public StandardMaterialData()
        {
            color = Color.white;
            metallic = 0f;
            smoothness = 0.5f;
            haveEmission = false;
            emissionColor = Color.black;
            materialName = "New Material";
        }
        /// <summary>
        /// Reads Standard shader properties; emissionIntensity is not read and stays 0.
        /// </summary>
        public StandardMaterialData(Material material)
        {
            materialName = material.name;
            color = material.GetColor("_Color");
            metallic = material.GetFloat("_Metallic");
            smoothness = material.GetFloat("_Glossiness");
            haveEmission = material.IsKeywordEnabled("_EMISSION");
            emissionColor = material.GetColor("_EmissionColor");
        }

        /// <summary>
        /// Field-by-field copy; Color is a struct, so the copy is independent.
        /// </summary>
        public StandardMaterialData(StandardMaterialData toCopy)
        {
            materialName = toCopy.materialName;
            color = toCopy.color;
            metallic = toCopy.metallic;
            smoothness = toCopy.smoothness;
            haveEmission = toCopy.haveEmission;
            emissionColor = toCopy.emissionColor;
            emissionIntensity = toCopy.emissionIntensity;
        }
    }

    /// <summary>
    /// Encapsulation for Command strategy pattern to undo and redo changes.
    /// </summary>
    public class StandardMaterialPropertyChangeData
    {
        /// <summary>
        /// Command record: NewValue and OldValue hold float properties, and NewColor and OldColor
        /// hold colour changes.
        /// </summary>
        public LocalStandardMaterialData DataToChange;

        /// <summary>
        /// Newly changed value to be stored.
        /// </summary>
        public float NewValue;

        /// <summary>
        /// Old value to be written should an Undo action occur.
        /// </summary>
        public float OldValue;

        public Color NewColor;
        public Color OldColor;

        /// <summary>
        /// Dirty state before the change, so undo can restore it.
        /// </summary>
        public bool WasDirty;

        public bool ChangeForPreview = true;
    }
}
