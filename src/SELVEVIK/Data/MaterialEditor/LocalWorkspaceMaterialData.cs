/*
 * Ties a workspace material's id to a live Material reference, keeping guid and parts from the
 * base class.
 */
using System;
using UnityEngine;

namespace SELVEVIK.Data.MaterialEditor
{
    /// <summary>
    /// Local instance to hold onto the states used in mutual exclusion and shared parts.
    /// </summary>
    [Serializable]
    public class LocalWorkspaceMaterialData : LocalMaterialData
    {
        /// <summary>
        /// Set once in the constructor and carried into copies.
        /// </summary>
        public readonly string workspaceMaterialID;
        public LocalWorkspaceMaterialData(string guid, string workspaceMaterialID, Material workspaceMaterialRef) : base(guid)
        {
            this.workspaceMaterialID = workspaceMaterialID;
            material = workspaceMaterialRef;
        }

        public void UpdateMaterial(Material material)
        {
            this.material = material;
        }

        /// <summary>
        /// The copy points at the same Material object, so material edits show in both, while its
        /// parts set is new.
        /// </summary>
        public override LocalMaterialData GetCopy()
        {
            var copy = new LocalWorkspaceMaterialData(guid, workspaceMaterialID, material);
            copy.AddMultipleParts(GetPartsHashSet());
            return copy;
        }
    }
}
