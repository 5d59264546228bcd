/*
 * Holds the editable state of a material: each LocalMaterialData keeps a guid, the Unity Material
 * it changes and a set of (index, guid) part pairs. LocalStandardMaterialData pairs that Material
 * with a serializable StandardMaterialData, and its setters write each change into the data and
 * then onto the material, so the two stay in step. When built from JSON, the data is the source
 * and a fresh Standard-shader material is generated from it; when built from a live material, the
 * data is read from that material. LocalStandardMaterialData.GetCopy yields a separate object with
 * the same guid and parts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Data.MaterialEditor
{
    /// <summary>
    /// Local base class to contain guid and parts for each material loaded into local workspace or existing in library
    /// and pointers to the unity materials to mutate.
    /// </summary>
    [Serializable]
    public abstract class LocalMaterialData
    {
        /// <summary>
        /// Private but still serialized through JsonProperty. Two pairs count as the same part only
        /// if both index and guid match, so (0, "a") and (1, "a") are two parts.
        /// </summary>
        [JsonProperty]
        private HashSet<(int index, string guid)> partsHashSet;
        /// <summary>
        /// Not serialized; the standard subclass rebuilds it from data in its JSON constructor, and
        /// the other constructors set it directly.
        /// </summary>
        [JsonIgnore]
        protected Material material;
        /// <summary>
        /// Serialized, and carried unchanged into copies made by GetCopy.
        /// </summary>
        [JsonProperty]
        protected string guid;
        /// <summary>
        /// If this is a dirty material we know to save it to the queue on save.
        /// If this material has multiple states we know something has changed to this guy.
        /// </summary>
        [JsonIgnore]
        public bool IsDirty = false;
        /// <summary>
        /// If this material has multiple states we know the default state to return to.
        /// </summary>
        [JsonIgnore]
        public bool IsDeleted = false;

        /// <summary>
        /// Each subclass decides how deep the copy goes: the standard one builds a new Material,
        /// the workspace one shares it.
        /// </summary>
        public abstract LocalMaterialData GetCopy();

        /// <summary>
        /// Starts with an empty parts set; the base leaves material unset, so each subclass
        /// constructor assigns it.
        /// </summary>
        public LocalMaterialData(string guid)
        {
            partsHashSet = new HashSet<(int index, string guid)>();
            this.guid = guid;
        }
        public virtual Material GetMaterial()
        {
            return material;
        }

        public virtual string Name
        {
            get => material.name;
            set { return; }
        }

        public virtual string Guid
        {
            get => guid;
            set { guid = value; }
        }

        /// <summary>
        /// Returns the live set, not a copy, so changes a caller makes to it show up in this
        /// object.
        /// </summary>
        public HashSet<(int index, string guid)> GetPartsHashSet()
        {
            return partsHashSet;
        }

        /// <summary>
        /// Duplicates are ignored, so adding the same pair twice leaves one entry.
        /// </summary>
        public void AddPart((int index, string guid) partToAdd)
        {
            /*This hashing part occurs in the placement when the edited object is placed*/
            if (partsHashSet.Contains(partToAdd))
            {
                return;
            }

            partsHashSet.Add(partToAdd);
        }

        /// <summary>
        /// Removing a pair that is not in the set does nothing.
        /// </summary>
        public void RemovePart((int index, string guid) partToRemove)
        {
            partsHashSet.Remove(partToRemove);
        }

        public void AddMultipleParts(HashSet<(int index, string guid)> partsToAdd)
        {
            foreach ((int index, string guid) partToAdd in partsToAdd)
                AddPart(partToAdd);
        }

        public void RemoveMultipleParts(HashSet<(int index, string guid)> partsToRemove)
        {
            foreach ((int index, string guid) partToRemove in partsToRemove)
                RemovePart(partToRemove);
        }
    }

    [Serializable]
    public class LocalStandardMaterialData : LocalMaterialData
    {
        /// <summary>
        /// Serialized source of truth for the material's properties; the Material is regenerated
        /// from it on load.
        /// </summary>
        [JsonProperty]
        public StandardMaterialData data;

        /// <summary>
        /// Gets a new guid and keeps the given material as the one to mutate.
        /// </summary>
        public LocalStandardMaterialData(Material material) : base(System.Guid.NewGuid().ToString())
        {
            // Keeps the caller's Material by reference, so later setters change that live
            // material; data starts as a snapshot of it, under a fresh guid from the base call.
            this.material = material;
            data = new StandardMaterialData(material);
        }

        /// <summary>
        /// Builds a new Standard-shader material from the stored data, so a loaded item does not
        /// share a Material with another. The emission keyword, emission color and blend mode are
        /// derived from data, not stored.
        /// </summary>
        [JsonConstructor]
        public LocalStandardMaterialData(string guid, StandardMaterialData data) : base(guid)
        {
            this.data = data;
            material = new Material(Shader.Find("Standard"));
            material.name = data.materialName;
            material.SetColor("_Color", data.color);
            material.SetFloat("_Metallic", data.metallic);
            material.SetFloat("_Glossiness", data.smoothness);
            material.enableInstancing = true;
            SetMaterialEmission();
            SetMaterialRenderModer();
        }

        private void SetMaterialRenderModer()
        {
            // Alpha within 0.01 of 1 counts as opaque: an alpha of 0.995 gives opaque, 0.98 gives
            // transparent blending.
            if (Math.Abs(data.color.a - 1f) < 0.01f)
                SetOpaque();
            else
                SetTransparency();
        }

        /// <summary>
        /// Sets the Standard shader's Transparent mode: blend by source alpha, no depth writes,
        /// drawn in the transparent render queue.
        /// </summary>
        private void SetTransparency()
        {
            material.SetFloat("_Mode", 3);
            material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            material.SetInt("_ZWrite", 0);
            material.EnableKeyword("_ALPHABLEND_ON");
            material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
        }

        /// <summary>
        /// Undoes SetTransparency: no alpha blending, depth writes on, drawn in the geometry queue.
        /// </summary>
        private void SetOpaque()
        {
            material.SetFloat("_Mode", 0);
            material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
            material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
            material.SetInt("_ZWrite", 1);
            material.DisableKeyword("_ALPHABLEND_ON");
            material.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Geometry;
        }

        /// <summary>
        /// Writes go to both data and material, so the saved name and the Unity object name stay
        /// equal.
        /// </summary>
        public override string Name
        {
            get => data.materialName;
            set
            {
                data.materialName = value;
                material.name = value;
            }
        }

        /// <summary>
        /// Copies the data and builds a new Material through the JSON constructor, so edits to the
        /// copy leave this material untouched. Guid and parts carry over, while IsDirty and
        /// IsDeleted start false on the copy.
        /// </summary>
        public override LocalMaterialData GetCopy()
        {
            StandardMaterialData dataCopy = new StandardMaterialData(data);
            var copy = new LocalStandardMaterialData(Guid, dataCopy);
            copy.AddMultipleParts(GetPartsHashSet());
            return copy;
        }

        public override Material GetMaterial()
        {
            return material;
        }

        [JsonIgnore]
        public float Metallic
        {
            get => data.metallic;
            set => SetMetallic(value);
        }

        [JsonIgnore]
        public float Smoothness
        {
            get => data.smoothness;
            set => SetSmoothness(value);
        }

        /// <summary>
        /// Read-only here; changed through SetEmission or by setting EmissionIntensity.
        /// </summary>
        [JsonIgnore]
        public bool HaveEmission
        {
            get => data.haveEmission;
        }

        [JsonIgnore]
        public float EmissionIntensity
        {
            get => data.emissionIntensity;
            set => SetEmissionIntensity(value);
        }

        /// <summary>
        /// Re-checks the blend mode because the new alpha may cross the opaque threshold.
        /// </summary>
        public void SetColor(Color newColor)
        {
            data.color = newColor;
            material.SetColor("_Color", newColor);
            SetMaterialRenderModer();
        }

        public Color GetColor()
        {
            return data.color;
        }

        public Color GetEmissionColor()
        {
            return data.emissionColor;
        }

        private void SetMetallic(float newMetallic)
        {
            data.metallic = newMetallic;
            material.SetFloat("_Metallic", newMetallic);
        }

        private void SetSmoothness(float newSmoothness)
        {
            data.smoothness = newSmoothness;
            material.SetFloat("_Glossiness", newSmoothness);
        }

        /// <summary>
        /// The default emissionColor is new Color(), all components zero. The material's emission
        /// is then recomputed by SetMaterialEmission.
        /// </summary>
        public void SetEmission(bool haveEmission, Color emissionColor = new Color())
        {
            data.haveEmission = haveEmission;
            data.emissionColor = emissionColor;
            SetMaterialEmission();
        }

        /// <summary>
        /// An intensity of 0 turns emission off; any other value, negatives included, turns it on.
        /// </summary>
        private void SetEmissionIntensity(float value)
        {
            data.emissionIntensity = value;
            data.haveEmission = value != 0;
            SetMaterialEmission();
        }

        /// <summary>
        /// Toggles the _EMISSION keyword and GI flags, then sets _EmissionColor in both branches,
        /// so it is rewritten even when emission is off.
        /// </summary>
        private void SetMaterialEmission()
        {
            if (data.haveEmission)
            {
                material.EnableKeyword("_EMISSION");
                material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.None;
            }
            else
            {
                material.DisableKeyword("_EMISSION");
                material.globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
            }

            // Exponential scale: intensity 1 gives a factor of 2, 0 gives 1, and -1 gives 0.5.
            float intencityExp = Mathf.Pow(2f, data.emissionIntensity);
            Color emissionData = data.color;
            // The three-argument Color constructor sets alpha to 1, so the source alpha is not
            // carried into the emission color.
            Color emissionObjectData = new Color(emissionData.r * intencityExp, emissionData.g * intencityExp, emissionData.b * intencityExp);
            material.SetColor("_EmissionColor", emissionObjectData);
        }
    }
}
