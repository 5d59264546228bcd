/*
 * Carries one material button's state in the editor UI: its Material, guid, flags, thumbnail and
 * the parts using it, grouped per Material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELVEVIK.Data.MaterialEditor
{
    /// <summary>
    /// UI helper to toggle button elements with proper checks to save material data.
    /// </summary>
    public class LocalUIMaterialData
    {
        /// <summary>
        /// Read from the Material, so renaming the Material renames this item.
        /// </summary>
        public string Name => material.name;
        public string Guid;
        public Material material;
        public bool isWorkspace;
        public bool isEditable;
        /// <summary>
        /// The default selectionIndex of -1 means not selected; 0 and above mean selected.
        /// </summary>
        public bool isSelection => selectionIndex >= 0;
        /// <summary>
        /// True only when the item is neither editable nor selected, for example isEditable false
        /// with selectionIndex -1.
        /// </summary>
        public bool isLibraryMaterial => !isEditable && !isSelection;
        public Dictionary<Material, HashSet<(int index, string guid)>> parts = new Dictionary<Material, HashSet<(int index, string guid)>>();
        public int selectionIndex = -1;
        public Texture2D texture2D;

        public LocalUIMaterialData(Material material, string materialName, string guid = "")
        {
            this.material = material;
            Guid = guid;
        }

        /// <summary>
        /// Creates the material's set on first use; a repeated (index, guid) pair is ignored.
        /// </summary>
        public void AddPart(int index, string partGUID, Material material)
        {
            if (!parts.ContainsKey(material))
            {
                parts[material] = new HashSet<(int index, string guid)>();
            }

            if (parts[material].Contains((index, partGUID)))
                return;

            parts[material].Add((index, partGUID));
        }

        /// <summary>
        /// Merges through AddPart, so existing pairs stay single and new materials get their own
        /// sets.
        /// </summary>
        public void AddMultipleParts(Dictionary<Material, HashSet<(int index, string guid)>> partsDictionaryToAdd)
        {
            foreach (KeyValuePair<Material, HashSet<(int index, string guid)>> keyValuePair in partsDictionaryToAdd)
            {
                foreach ((int index, string guid) part in keyValuePair.Value)
                {
                    AddPart(part.index, part.guid, keyValuePair.Key);
                }
            }
        }
    }
}
