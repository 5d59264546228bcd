/*
 * Locates one mesh in the mesh file: Size bytes at Offset, loaded into MeshFilterRef.
 */
using System;
using UnityEngine;

[Serializable]
public class MeshMap
{
    public int MeshId;
    public int MeshFilterId;
    public MeshFilter MeshFilterRef;
    public int Size;
    public int Offset;
}
