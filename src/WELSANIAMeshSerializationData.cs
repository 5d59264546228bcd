using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mesh table of a digital twin file, saved under the key "Data" beside the scene: the mesh
/// entries and the materials they refer to by index.
/// </summary>
[Serializable]
public class WELSANIAMeshSerializationData
{
    public List<MeshEntry> meshEntries = new List<MeshEntry>();
    public List<Material> AllSceneMaterialsList = new List<Material>();

    /// <summary>
    /// Drops the entries and materials once the meshes are in the scene; safe to call twice.
    /// </summary>
    public void Clear()
    {
        meshEntries?.Clear();
        AllSceneMaterialsList?.Clear();
    }
}
