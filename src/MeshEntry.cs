using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One distinct mesh of a saved digital twin: where its encrypted bytes sit in the mesh section of
/// the file (Offset counted from the end of the scene data, Size in bytes), and every filter that
/// shows it, each with the indices of its materials in the file's material list.
/// </summary>
[Serializable]
public class MeshEntry
{
    public long Offset;
    public int Size;
    public Dictionary<MeshFilter, List<int>> MeshFiltersAndMaterials = new Dictionary<MeshFilter, List<int>>();
}
