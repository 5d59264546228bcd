/*
 * Turns a Unity Mesh into poly vertex sets added to a ModelData_PolyRepresentation, one per
 * supported submesh. Mesh data is snapshotted into MeshData and SubMeshData on the main thread.
 * Convert then walks the submeshes and either reuses a set cached in the context for the same
 * mesh, section and appearance, or dispatches by topology to a handler that builds triangles,
 * polylines or points with scaled positions, adapted to the coordinate system when that option is
 * set. New sets are named and cached before being added, and the returned list follows submesh
 * order with unsupported topologies left out.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace evdarex
{

class UnityModelG_PolyRepresentationConverter
{
  private class SubMeshData
  {
    public UnityEngine.Rendering.SubMeshDescriptor myDescriptor;
    public int[] myIndices;
    public MeshTopology myTopology;

    public SubMeshData(Mesh theMesh, int theSubMeshIndex)
    {
      myDescriptor = theMesh.GetSubMesh(theSubMeshIndex);
      // true means indices come with baseVertex applied, so they address the whole mesh.
      myIndices = theMesh.GetIndices(theSubMeshIndex, true);
      myTopology = theMesh.GetTopology(theSubMeshIndex);
    }
  }

  private class MeshData
  {
    public string myName;
    public Vector3[] myVertices;
    public Vector3[] myNormals;
    public Vector2[] myUVCoords;
    public Color[] myColors;
    public SubMeshData[] mySubMeshDatas;

    /// <summary>
    /// Reads all Unity-side data at once so the handlers work on plain arrays; normals, UVs and
    /// colors are empty arrays when the mesh has none, which the triangle handler tests for.
    /// </summary>
    public MeshData(Mesh theSource) 
    {
      myName = theSource.name;
      myVertices = theSource.vertices;
      myNormals = theSource.normals;
      myUVCoords = theSource.uv;
      myColors = theSource.colors;
      int aSubMeshCount = theSource.subMeshCount;
      mySubMeshDatas = new SubMeshData[aSubMeshCount];
      for (int i=0; i < aSubMeshCount; ++i) 
      {
        mySubMeshDatas[i] = new SubMeshData(theSource, i);
      }
    }
  }

    public static List<ModelData_PolyVertexSet> Convert(Mesh theSource, ModelData_PolyRepresentation theTarget, List<ModelData_Appearance> theAppList, Unity_ModelFactoryContext theContext)
    {
      var aResult = new List<ModelData_PolyVertexSet>();
      
        MeshData aMeshData = null;
        // aMeshData is read right after this call, so Convert relies on the lambda having run by
        // then.
        Unity_Thread.ExecuteInMainThread(() =>
        {
            aMeshData = new MeshData(theSource);
        });

      int aSubMeshCount = aMeshData.mySubMeshDatas.Length;

      for (int aSectionIndex=0; aSectionIndex < aSubMeshCount; ++aSectionIndex)
      {
        var aMeshDataItem = aMeshData.mySubMeshDatas[aSectionIndex];
        ModelData_PolyVertexSet aPolyShape = null;

        // A cached set is looked up only when the section has an appearance; on a hit it is added
        // and returned as it is, without conversion or renaming.
        if (aSectionIndex < theAppList.Count && theContext.HasPVS(theSource, aSectionIndex, theAppList[aSectionIndex]))
        {
          aPolyShape = theContext.GetPVS(theSource, aSectionIndex, theAppList[aSectionIndex]);
          theTarget.Add(aPolyShape);
          aResult.Add(aPolyShape);
          continue;
        }

       var aTopology = aMeshDataItem.myTopology;
        switch (aTopology)
        {
          // A submesh of any other topology (quads) is skipped.
          case MeshTopology.Triangles:aPolyShape = TrianglesHandler(aMeshDataItem, aMeshData, theContext); break;
          case MeshTopology.LineStrip: aPolyShape = LineStripHandler(aMeshDataItem, aMeshData, theContext); break;
          case MeshTopology.Lines: aPolyShape = LinesHandler(aMeshDataItem, aMeshData, theContext); break;
          case MeshTopology.Points: aPolyShape = PointsHandler(aMeshDataItem, aMeshData, theContext); break;
          default: continue;
        }

        // Only meshes with several submeshes get the section index appended: a mesh named Cube
        // with three submeshes gives Cube0, Cube1 and Cube2, while a single-submesh mesh keeps
        // Cube.
        string aPolySetName = aMeshData.myName;
        if (aSubMeshCount > 1)
          aPolySetName += aSectionIndex.ToString();

        aPolyShape.SetName(new Base_UTF16String(aPolySetName));

        // Only sections with an appearance are cached, which matches the condition of the lookup
        // above.
        if (aSectionIndex < theAppList.Count)
        {
          theContext.AddPVS(theSource, aMeshData.mySubMeshDatas.Length, aSectionIndex, theAppList[aSectionIndex], aPolyShape);
        }

        theTarget.Add(aPolyShape);
        aResult.Add(aPolyShape);
      }

      return aResult;
    }

    /// <summary>
    /// Builds an indexed triangle set whose coordinates are the submesh's vertex range, with
    /// indices rebased to start at zero. When the mesh has normals, UVs or colors, they are taken
    /// from the same range and share the position index list.
    /// </summary>
    static private ModelData_PolyVertexSet TrianglesHandler (SubMeshData theSource, MeshData theMeshData, Unity_ModelFactoryContext theContext)
  {
    int aBaseIndex = theSource.myDescriptor.baseVertex;
    int aFirstIndex = theSource.myDescriptor.firstVertex;
    int aVertexCount = theSource.myDescriptor.vertexCount;
    int anIndexCount = theSource.myDescriptor.indexCount;

    float aScaleFactor = theContext.Parameters().ScaleFactor();
    bool anAdaptToRightHandedCoordinateSystem = theContext.Parameters().AdaptToRightHandedCoordinateSystem();
    var aResult = new ModelData_IndexedTriangleSet();

    // Indices from GetIndices already include baseVertex, so subtracting baseVertex plus
    // firstVertex makes them local: with baseVertex 0, firstVertex 10 and vertexCount 4, vertices
    // 10..13 become coordinates 0..3 and a source index of 12 becomes 2.
    int aFromIndex = aBaseIndex + aFirstIndex;

    ModelData_Point[] aCoords = new ModelData_Point[aVertexCount];
    for (int i=0; i < aVertexCount; ++i)
    {
      aCoords[i] = Unity_ModelFactoryHelper.ConvertToScaledPoint(theMeshData.myVertices[i+aFromIndex], aScaleFactor, anAdaptToRightHandedCoordinateSystem);
    }

    int[] aIndices = new int[anIndexCount];

    // When adapting the coordinate system, the second and third index of each triangle are
    // swapped, which reverses its winding: (0, 1, 2) becomes (0, 2, 1). The step of three expects
    // an index count that is a multiple of three.
    if (anAdaptToRightHandedCoordinateSystem)
    {
      for (int i=0; i < anIndexCount; i += 3)
      {
        aIndices[i] = theSource.myIndices[i] - aFromIndex;
        aIndices[i+1] = theSource.myIndices[i+2] - aFromIndex;
        aIndices[i+2] = theSource.myIndices[i+1] - aFromIndex;
      }
    }
    else
    {
      for (int i=0; i<anIndexCount; ++i)
      {
        aIndices[i] = theSource.myIndices[i] - aFromIndex;
      }
    }

    aResult.AddCoordinates(aCoords, aIndices);

    // One index list serves normals, UVs and colors, because these are per-vertex arrays aligned
    // with the coordinates.
    var aNIxs = new ModelData_IntList(aIndices);

    if (theMeshData.myNormals.Length > 0)
    {
      ModelData_VectorfList aNormals = new ModelData_VectorfList(aVertexCount);
      for (int i=0; i < aVertexCount; ++i)
      {
        aNormals.Add(Unity_ModelFactoryHelper.ConvertToVectorf(theMeshData.myNormals[i+aFromIndex], anAdaptToRightHandedCoordinateSystem));
      }

      aResult.AddNormals(aNormals, aNIxs);
    }

    if (theMeshData.myUVCoords.Length > 0)
    {
      ModelData_Point2dList aUVs = new ModelData_Point2dList(aVertexCount);
      for (int i=0; i<aVertexCount; ++i)
      {
        aUVs.Add(Unity_ModelFactoryHelper.ConvertToPoint2d(theMeshData.myUVCoords[i+aFromIndex]));
      }
      aResult.AddUVCoordinates(aUVs, aNIxs);
    }

    if (theMeshData.myColors.Length > 0)
    {
      ModelData_ColorList aColors = new ModelData_ColorList();
      for (int i=0; i<aVertexCount; ++i)
      {
        var aColor = theMeshData.myColors[i+aFromIndex];
        aColors.Add(new ModelData_Color(aColor.r, aColor.g, aColor.b, aColor.a));
      }
      aResult.AddColors(aColors, aNIxs);
    }

    return aResult;
  }

  /// <summary>
  /// Emits a single polyline through the indexed vertices in index order; the indices address the
  /// whole mesh, so no rebasing is needed. Indices [0, 1, 2] give one polyline of three points.
  /// </summary>
  static private ModelData_PolyVertexSet LineStripHandler (SubMeshData theSource, MeshData theMeshData, Unity_ModelFactoryContext theContext)
  {
    int anIndexCount = theSource.myDescriptor.indexCount;

    float aScaleFactor = theContext.Parameters().ScaleFactor();
    bool anAdaptToRightHandedCoordinateSystem = theContext.Parameters().AdaptToRightHandedCoordinateSystem();
    var aPolyline = new ModelData_PolyLineSet();

    ModelData_Point[] aCoords = new ModelData_Point[anIndexCount];
    for (int i=0; i < anIndexCount; ++i)
    {
      int anIndex = theSource.myIndices[i];
      aCoords[i] = Unity_ModelFactoryHelper.ConvertToScaledPoint(theMeshData.myVertices[anIndex], aScaleFactor, anAdaptToRightHandedCoordinateSystem);
    }

    aPolyline.AddPolyline(aCoords);

    return aPolyline;
  }

  static private ModelData_PolyVertexSet LinesHandler (SubMeshData theSource, MeshData theMeshData, Unity_ModelFactoryContext theContext)
  {
    int anIndexCount = theSource.myDescriptor.indexCount;

    float aScaleFactor = theContext.Parameters().ScaleFactor();
    bool anAdaptToRightHandedCoordinateSystem = theContext.Parameters().AdaptToRightHandedCoordinateSystem();

    var aPolyline = new ModelData_PolyLineSet();
    // An odd index count cannot form whole segment pairs, so an empty set is returned.
    if (anIndexCount % 2 != 0)
      return aPolyline;

    // Each index pair becomes a separate two-point polyline, so indices [0, 1, 1, 2] give two
    // segments.
    for (int i = 0; i < anIndexCount; i += 2)
    {
      ModelData_Point[] aCoords = new ModelData_Point[2];
      for (int j = 0; j < 2; ++j)
      {
        int anIndex = theSource.myIndices[i + j];
        aCoords[j] = Unity_ModelFactoryHelper.ConvertToScaledPoint(theMeshData.myVertices[anIndex], aScaleFactor, anAdaptToRightHandedCoordinateSystem);
      }

      aPolyline.AddPolyline(aCoords);
    }

    return aPolyline;
  }

  /// <summary>
  /// Collects one point per unit of the submesh's vertex count into a single point set, reading the
  /// vertices through the index list in order.
  /// </summary>
  static private ModelData_PolyVertexSet PointsHandler (SubMeshData theSource, MeshData theMeshData, Unity_ModelFactoryContext theContext)
  {
    int aVertexCount = theSource.myDescriptor.vertexCount;

    float aScaleFactor = theContext.Parameters().ScaleFactor();
    bool anAdaptToRightHandedCoordinateSystem = theContext.Parameters().AdaptToRightHandedCoordinateSystem();

    var aPoints = new ModelData_PolyPointSet();

    ModelData_Point[] aCoords = new ModelData_Point[aVertexCount];
    for (int i=0; i < aVertexCount; ++i)
    {
      int anIndex = theSource.myIndices[i];
      aCoords[i] = Unity_ModelFactoryHelper.ConvertToScaledPoint(theMeshData.myVertices[anIndex], aScaleFactor, anAdaptToRightHandedCoordinateSystem);
    }

    aPoints.Add(aCoords);

    return aPoints;
  }
}  // class UnityModelG_PolyRepresentationConverter
}  // namespace evdarex
