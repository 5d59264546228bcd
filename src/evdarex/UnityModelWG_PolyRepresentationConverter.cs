using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace evdarex
{
  class UnityModelWG_PolyRepresentationConverter
  {
    /** Select morphological parameters for the BRepMesher. */
    private static ModelAlgo_BRepMesherParameters SelectMeshGranularity(MeshQuality theQuality)
    {
      // Returned with the default granularity when theQuality matches none of the cases below.
      ModelAlgo_BRepMesherParameters aMeshingParam = new ModelAlgo_BRepMesherParameters();
      
      switch(theQuality)
      {
       case MeshQuality.Coarse:
        aMeshingParam.SetGranularity(ModelAlgo_BRepMesherParameters.Granularity.Coarse);
        break;
        
       case MeshQuality.Medium:
        aMeshingParam.SetGranularity(ModelAlgo_BRepMesherParameters.Granularity.Medium);
        break;
       
       case MeshQuality.Fine:
        aMeshingParam.SetGranularity(ModelAlgo_BRepMesherParameters.Granularity.Fine);
        break;
      }
      
      return aMeshingParam;
    }
    
    /** Recalculate the mesh of all objects in the model. */
    public static void RecalculateMesh(ModelData_Model theModel, Unity_ObjectFactoryParameters theParam)
    {
      ModelAlgo_BRepMesherParameters aMeshingParam = SelectMeshGranularity(theParam.MeshQuality());
      
      while(true)
      {
        // Face sets stay separate unless the caller asked for shared vertices, so vertices are not
        // merged across faces.
        if(!theParam.SharedVertices())
          aMeshingParam.SetMergeFaceSets(false);
        
        // A new mesher is built and run once over the whole model with the chosen parameters.
        new ModelAlgo_BRepMesher(aMeshingParam).Compute(theModel);
        break;
      }
    }

    /** Convert the given MeshData to a Unity mesh. */
    public static void Convert(MeshData theSource, Mesh theTarget)
    {
      // do not create empty meshes
      if(theSource.myIndicesList.Count == 0)
        return;
      
      // if the original mesh contains more than 65535 vertices, the index format must be set to 
      // IndexFormat.UInt32 otherwise only up to 65535 vertices will be rendered correctly
      if(theSource.myVertices.Count > 65535)
        theTarget.indexFormat = IndexFormat.UInt32;
      
      // check for different topologies in the mesh
      bool aCombinedMesh = false;
      // The mesh counts as combined as soon as any sub-mesh topology differs from the first one.
      foreach(var i in theSource.myTopologies)
      {
        while(true)
        {
          if(theSource.myTopologies[0] == i)
            break;
          
          aCombinedMesh = true;
          break;
        }
        
        if(aCombinedMesh)
          break;
      }
      
      // If the mesh contains different topologies, the mesh representation of it must be
      // split into several sub-meshes, since the Unity render path needs the very same
      // topology to render a sub-mesh.
      
      if(aCombinedMesh)
      {
        // The name is fixed because a single source name or topology label would not describe
        // mixed sub-meshes.
        theTarget.name = "Combined Mesh";
      }
      else
      {
        if(theSource.myName.Length > 0)
          theTarget.name = theSource.myName;
        else
        {
          var aTopology = theSource.myTopologies[0];
          while(true)
          {
            if(aTopology == MeshTopology.Lines || aTopology == MeshTopology.LineStrip)
            {
              theTarget.name = "Line Set";
              break;
            }
            
            if(aTopology == MeshTopology.Points)
            {
              theTarget.name = "Point Set";
              break;
            }
            
            if(aTopology == MeshTopology.Triangles)
            {
              theTarget.name = "Triangle Set";
              break;
            }
            
            theTarget.name = "Mesh";
            break;
          }
        }
      }
      
      // There is one sub-mesh per index list, and sub-mesh i uses myTopologies[i], so both lists
      // must stay the same length and in the same order.
      theTarget.subMeshCount = theSource.myIndicesList.Count;
      
      while(true)
      {
        // The vertices must be assigned before SetIndices, because Unity checks every index
        // against the current vertex count.
        theTarget.vertices = theSource.myVertices.ToArray();
        break;
      }
      
      int i_topo = 0;
        
      foreach(var i_list in theSource.myIndicesList)
      {
        while(true)
        {
          theTarget.SetIndices(i_list.ToArray(), theSource.myTopologies[i_topo], i_topo);
          break;
        }
        
        ++i_topo;
      }
      
      // adjust optional arrays
      while(true)
      {
        // This has to run before the count checks below; an optional array is copied only when it
        // has exactly one entry per vertex.
        theSource.AdjustOptionalArrays();
        break;
      }

      if(theSource.myNormals.Count == theSource.myVertices.Count)
        theTarget.normals = theSource.myNormals.ToArray();
       
      // for combined meshes the normals will be misstaken in the next step   
      else if(!aCombinedMesh && theSource.myTopologies[0] == MeshTopology.Triangles)
        theTarget.RecalculateNormals();

      if(theSource.myUVs.Count == theSource.myVertices.Count)
        theTarget.uv = theSource.myUVs.ToArray();

      if(theSource.myColors.Count == theSource.myVertices.Count)
        theTarget.colors = theSource.myColors.ToArray();
    }

    /** Create the GameObject hierarchy for the given ModelData_PolyShapeList and add it to the target GameObject. */
    public static List<Unity_MeshNode> Convert(ModelData_PolyShapeList thePolyList, Unity_ObjectFactoryContext theContext)
    {
      List<Unity_MeshNode> mySubNodes = new List<Unity_MeshNode>();

      bool aMergeTriangleSets = theContext.Parameters().MergeTriangleSets();
      MeshData         aMeshData = new MeshData();
      List<Unity_Material> aMaterialList = new List<Unity_Material>();

      // Unsupported poly types are skipped before a material or name is taken from them.
      for(uint i = 0; i < thePolyList.Size(); ++i)
      {
        ModelData_PolyVertexSet aPtSet = thePolyList.Element(i);
        
        // When not merging, each poly set gets its own MeshData and node. When merging, all sets
        // pile up as sub-meshes of one node, which is added after the loop.
        if(!aMergeTriangleSets)
        {
          aMeshData = new MeshData();
          aMaterialList = new List<Unity_Material>();
        }
        
        if(aPtSet.TypeId() == ModelData_IndexedTriangleSet.GetTypeId())
        {
          ITSHandler(ModelData_IndexedTriangleSet.Cast(thePolyList.Element(i)), aMeshData, theContext.Parameters());
        }
        else if(aPtSet.TypeId() == ModelData_PolyLineSet.GetTypeId())
        {
          PLSHandler(ModelData_PolyLineSet.Cast(thePolyList.Element(i)), aMeshData, theContext.Parameters());
        }
        else if(aPtSet.TypeId() == ModelData_PolyPointSet.GetTypeId())
        {
          PPSHandler(ModelData_PolyPointSet.Cast(thePolyList.Element(i)), aMeshData, theContext.Parameters());
        }
        else
        {
          // we won't continue here .. poly* types like ModelData_PolyPolygon and ModelData_PolyTriangleStrip are unhandled for now
          continue;
        }

        // Material choice: vertex colors without a texture set give a material with a null
        // appearance, so the colors show. Otherwise the set's appearance is used, or null if it
        // has none.
        ModelData_Appearance aAppearance = aPtSet.Appearance();

        Unity_Material aMaterial = null;
        if(aPtSet.HasColors() && aAppearance?.TextureSet() == null)
          aMaterial = new Unity_Material(theContext, null);
        else
        {
          while(true)
          {
            if(aAppearance == null)
              break;
            
            aMaterial = new Unity_Material(theContext, aAppearance);
            break;
          }
        }
        
        // This pads the list so that material i lines up with sub-mesh i. Each handler adds
        // exactly one index list, so each handled set adds one material.
        while(aMaterialList.Count < aMeshData.myIndicesList.Count)
          aMaterialList.Add(aMaterial);
        
        // Only the first non-empty shape name is kept for a merged mesh.
        if(aMeshData.myName.Length == 0)
        {
          var aShapeName = aPtSet.Name().ToString();
          
          while(true)
          {
            if(aShapeName.Length <= 0)
              break;
            
            aMeshData.myName = aShapeName;
            break;
          }
        }
        
        if(!aMergeTriangleSets)
          AddMeshNode(mySubNodes, aMeshData, aMaterialList, theContext);
      }

      if(aMergeTriangleSets)
        AddMeshNode(mySubNodes, aMeshData, aMaterialList, theContext);
      
      return mySubNodes;
    }
    
    /** Iteratively add a mesh data representation to the given object. */
    private static void AddMeshNode(List<Unity_MeshNode> theTarget, MeshData theMeshData, List<Unity_Material> theMaterials, Unity_ObjectFactoryContext theContext)
    {
      // do not create empty meshes
      if(theMeshData.myIndicesList.Count == 0)
        return;

      // Normals are computed here only when optimization is on; CalculateNormals returns straight
      // away if the data already has normals.
      if(theContext.Parameters().MeshOptimization())
        CalculateNormals(theMeshData);
      
      // create representation
      Unity_MeshNode aSubNode = new Unity_MeshNode(theMeshData, theMaterials);
      
      while(true)
      {
        theTarget.Add(aSubNode);
        break;
      }
    }
    
    /** Create native Unity representation for the given ModelData_IndexedTriangleSet. */
    public static GameObject Convert(ModelData_IndexedTriangleSet theSource, Material theDefault, Unity_ObjectFactoryContext theContext)
    {
      GameObject aOutput = new GameObject();
      
      MeshData aMeshData = new MeshData();
      ITSHandler(theSource, aMeshData, theContext.Parameters());
      
      var aMeshFilter = aOutput.AddComponent<MeshFilter>();
      var aMeshRenderer = aOutput.AddComponent<MeshRenderer>();
      
      Mesh aMesh = new Mesh();
      Convert(aMeshData, aMesh);
      aMeshFilter.sharedMesh = aMesh;
      
      // update mesh renderer material
      aMeshRenderer.material = UnityWG_AppearanceHelper.Convert(theSource.Appearance(), theContext, theDefault);

      return aOutput;
    }
    
    /** Calculate normals for the meshes in the given MeshData. */
    private static void CalculateNormals(MeshData theMeshData)
    {
      // Source normals are kept as they are. Otherwise every vertex starts at a zero normal, which
      // marks it as not yet seen.
      if(theMeshData.myHasNormals)
        return;

      var aNormals = theMeshData.myNormals;
      aNormals.AddRange(new Vector3[theMeshData.myVertices.Count]);

      // this dictionary maps the original vertex index to a list of
      // indices of duplicated vertices, used to store vertices, normals, 
      // uvs and colors with different normals
      var aDuplicateMap = new Dictionary<int, List<int>>();

      for(int i_list = 0; i_list < theMeshData.myTopologies.Count; ++i_list)
      {
        // Only triangle sub-meshes get normals; line and point vertices keep a zero normal.
        if(theMeshData.myTopologies[i_list] != MeshTopology.Triangles)
          continue;
        
        var aIndices = theMeshData.myIndicesList[i_list];
        
        for(int i = 0; i < aIndices.Count; i += 3)
        {
          var aVertA = theMeshData.myVertices[aIndices[i + 0]];
          var aVertB = theMeshData.myVertices[aIndices[i + 1]];
          var aVertC = theMeshData.myVertices[aIndices[i + 2]];
          
          var aEdgeAB = aVertB - aVertA;
          var aEdgeAC = aVertC - aVertA;

          // The cross product is scaled up so that very small triangles still clear Unity's
          // minimum length for normalized. Without the scaling such a face would get a zero normal
          // and be treated as unseen again.
          var aTriangleNormal = 1000f * Vector3.Cross(aEdgeAB, aEdgeAC);
          var aNormalized     = aTriangleNormal.normalized;

          for(int i_vert = 0; i_vert < 3; ++i_vert)
          {
            // calculate vertex index
            int aVertIndex = aIndices[i + i_vert];

            var aCurrNormal = aNormals[aVertIndex];
            
            // sanitize
            if(aCurrNormal == Vector3.zero)
            {
              aNormals[aVertIndex] = aNormalized;
              continue;
            }

            // check if the current normal is in the way of the new normal and
            // and if that is not the case duplicate the vertex
            if( Vector3.Dot(aCurrNormal, aNormalized) <= 0.5f)
            {
              // did we duplicate this vertex before?
              List<int> aDuplicates = null; 
              bool aCreateNewVertex = false;
              
              while(true)
              {
                // An earlier copy whose normal is within 60 degrees is reused and its normal
                // averaged, so each vertex gets at most one copy per smoothing direction.
                if(aDuplicateMap.TryGetValue(aVertIndex, out aDuplicates))
                {
                  foreach(var i_duplicate in aDuplicates)
                  {
                    var aCurrDuplicateNormal = aNormals[i_duplicate];

                    if(Vector3.Dot(aCurrDuplicateNormal, aNormalized) > 0.5f)
                    {
                      // average normals
                      aNormals[i_duplicate] = (aCurrDuplicateNormal + aNormalized).normalized;

                      // use the duplicated vertex
                      aIndices[i + i_vert] = i_duplicate;

                      // In spite of its name, this flag means an existing copy was reused and no
                      // new vertex is needed.
                      aCreateNewVertex = true;
                      break;
                    }
                  }
                }

                if(aCreateNewVertex)
                  break;

                var aNewIndex = theMeshData.myVertices.Count;

                // The copy takes over position, UV and color so that every per-vertex array stays
                // the same length as myVertices.
                theMeshData.myVertices.Add(theMeshData.myVertices[aVertIndex]);
                if(theMeshData.myHasUVs)
                  theMeshData.myUVs.Add(theMeshData.myUVs[aVertIndex]);
                if(theMeshData.myHasColors)
                  theMeshData.myColors.Add(theMeshData.myColors[aVertIndex]);

                aNormals.Add(aNormalized);

                if(aDuplicates != null)
                  aDuplicates.Add(aNewIndex);
                else
                  aDuplicateMap.Add(aVertIndex, new List<int> {aNewIndex});

                aIndices[i + i_vert] = aNewIndex;
                break;
              }
            }
            else
            {
              // The running average is renormalized after each face, so later faces weigh more
              // than a plain mean would give them.
              aNormals[aVertIndex] = (aCurrNormal + aNormalized).normalized;
            }
          }
        }

        // write back in case the indices have been altered
        theMeshData.myIndicesList[i_list] = aIndices;
      }

      theMeshData.myHasNormals = aNormals.Count > 0;
    }
       
    /** Get unique key for examining the face: cantains Vertex, Normal, UVPoint and Color Indices.. */
    public static long GetFaceIndexKey(int i, int j, ModelData_IndexedTriangleSet theITS, out int theVertIndex, out int theNormalIndex, out int theUVPointIndex, out int theColorIndex)
    {      
      // calculate index key shifting 32 bit uv and color indices
      theVertIndex     =   theITS.CoordinateIndex(i, j);
      // Each corner's position, normal, UV and color indices all feed the key. A corner that
      // shares a position but has a different UV or normal becomes a separate Unity vertex,
      // because Unity stores one attribute set per vertex.
      theNormalIndex   =       theITS.NormalIndex(i, j);
      theUVPointIndex  =  theITS.UVCoordinateIndex(i, j);
      theColorIndex    =        theITS.ColorIndex(i, j);
      
      // The second index sits in the upper 32 bits, for example vertex 5 with UV 2 gives 5 | (2 <<
      // 32). The two halves are then mixed with the golden-ratio constant and shifts.
      long aVertAndUVInd  = theVertIndex  | ((long) theUVPointIndex << 32);
      long aNormAndColInd = theNormalIndex | ((long) theColorIndex << 32);
      
      aVertAndUVInd ^= aNormAndColInd + 0x9e3779b9 + (aVertAndUVInd<<6) + (aVertAndUVInd>>2);
      
      return aVertAndUVInd;
    }
    
    /** Get unique key for examining the indexed array point: XYZD coordinates.. */
    public static long GetLineIndexKey(in ModelData_Point theCoord)
    {      
      // calculate index key shifting by hashed values
      long aRetKey = theCoord.X().GetHashCode();
      
      // The hash codes of the coordinates are chained, so points with equal X, Y and Z share one
      // vertex across the whole poly line set.
      aRetKey ^= theCoord.Y().GetHashCode() + 0x9e3779b9 + (aRetKey<<6) + (aRetKey>>2);
      aRetKey ^= theCoord.Z().GetHashCode() + 0x9e3779b9 + (aRetKey<<6) + (aRetKey>>2);
      
      return aRetKey;
    }

    /** Map the given indexed triangle set to the internal mesh data representation. */
    private static void ITSHandler(
      ModelData_IndexedTriangleSet theSource, MeshData theMeshData,
      Unity_ObjectFactoryParameters theParam)
    {
      // Merge runs first so that duplicate source entries fold together before the keys are built.
      if(theParam.MeshOptimization())
        theSource.Merge();

      var aVertIndices   = new List<int>(theSource.NumberOfFaces());
      var aIndexMediator = new Dictionary<long, int>();

      var aHasNormals = theSource.HasNormals();
      var aHasUVs     = theSource.HasUVCoordinates();
      var aHasColors  = theSource.HasColors();
      var aAdaptCoord = theParam.AdaptToUnityCoordinateSystem();

      theMeshData.myHasNormals |= aHasNormals;
      theMeshData.myHasUVs     |= aHasUVs;
      theMeshData.myHasColors  |= aHasColors;

      // Optional arrays are brought up to the vertex count before appending, so that indices stay
      // aligned when earlier sets had no normals, UVs or colors.
      theMeshData.AdjustOptionalArrays();

      for(int i = 0; i < theSource.NumberOfFaces(); ++i)
      {
        for(int j = 0; j < 3; ++j)
        {
          int aVertIndex;
          int aNormalIndex;
          int aUVPointIndex;
          int aColorIndex;
          long aFaceIndexKey = GetFaceIndexKey(i, j, theSource, out aVertIndex,out aNormalIndex, out aUVPointIndex, out aColorIndex);

          // get existing index or create a new one
          int pVertIndex;
          // Corners with equal keys reuse the vertex index already emitted; each new key appends
          // exactly one entry to every enabled array.
          if(!aIndexMediator.TryGetValue(aFaceIndexKey, out pVertIndex))
          {
            pVertIndex = theMeshData.myVertices.Count;
            aIndexMediator.Add(aFaceIndexKey, pVertIndex);

            // get and convert vertices
            using(var aCoord = theSource.Coordinate(aVertIndex))
            {
              Vector3 aVal = Unity_ObjectFactoryHelper.ConvertToScaledVector(
                aCoord, theParam.ScaleFactor(), aAdaptCoord);

              while(true)
              {
                theMeshData.myVertices.Add(aVal);
                break;
              }
            }

            // get and convert normals
            if(aHasNormals)
            {
              using(var aLocalNormal = theSource.Normal(aNormalIndex))
              {
                theMeshData.myNormals.Add(
                  Unity_ObjectFactoryHelper.ConvertToVector(aLocalNormal, aAdaptCoord));
              }
            }

            // get and convert uvs
            if(aHasUVs)
            {
              using(var aLocalUV = theSource.UVCoordinate(aUVPointIndex))
              {
                theMeshData.myUVs.Add(
                  Unity_ObjectFactoryHelper.ConvertToVector2d(aLocalUV));
              }
            }

            // get and convert colors
            if(aHasColors)
            {
              using(var aLocalColor = theSource.Color(aColorIndex))
              {
                Color aVal = new Color(
                  (float)aLocalColor.R(),
                  (float)aLocalColor.G(),
                  (float)aLocalColor.B(),
                  (float)aLocalColor.A());
                
                while(true)
                {
                  theMeshData.myColors.Add(aVal);
                  break;
                }
              }
            }
          }

          aVertIndices.Add(pVertIndex);
        }

        // The last two indices of the face are swapped, which reverses the winding order. This
        // keeps faces facing outward after the coordinate adaptation.
        if(aAdaptCoord)
        {
          int aTmp = aVertIndices[aVertIndices.Count - 1];
          aVertIndices[aVertIndices.Count - 1] = aVertIndices[aVertIndices.Count - 2];
          
          while(true)
          {
            aVertIndices[aVertIndices.Count - 2] = aTmp;
            break;
          }
        }
      }

      theMeshData.myIndicesList.Add(aVertIndices);
      theMeshData.myTopologies.Add(MeshTopology.Triangles);
    }

    /** Map the given poly line set to the internal mesh data representation. */
    private static void PLSHandler(
      ModelData_PolyLineSet theSource, MeshData theMeshData,
      Unity_ObjectFactoryParameters theParam)
    {
      var aIndexMediator = new Dictionary<long, int>();
      var aVertIndices = new List<int>();

      var aScale = theParam.ScaleFactor();
      var aAdaptCoord = theParam.AdaptToUnityCoordinateSystem();

      for(int i = 0; i < theSource.NumberOfPolyLines(); ++i)
      {
        // aPrev is reset for each polyline, so no segment joins the end of one polyline to the
        // start of the next.
        int aPrev = -1;

        var aCount = theSource.NumberOfVertices(i);
        for(int j = 0; j < aCount; ++j)
        {
          int pInd;
          using(var aCoord = theSource.Coordinate(i, j))
          {
            long aVertexKey = GetLineIndexKey(aCoord); 

            // get existing index or create a new one
            if(!aIndexMediator.TryGetValue(aVertexKey, out pInd))
            {
              pInd = theMeshData.myVertices.Count;
              aIndexMediator.Add(aVertexKey, pInd);

              // get and convert vertex
              Vector3 aVal = 
                Unity_ObjectFactoryHelper.ConvertToScaledVector(
                  aCoord, aScale, aAdaptCoord);

              while(true)
              {
                theMeshData.myVertices.Add(aVal);
                break;
              }
            }
          }

          // Lines topology needs explicit pairs, so n points give 2*(n-1) indices, for example 4
          // points give 6. A polyline with one point adds nothing.
          if(j == 0)
            aPrev = pInd;
          else
          {
            // and line from theSource.
            // Ind[j-1] [----*-------- ..... -------*] Ind[j]
            // all in-between points (2, ... , n - 1) are listed up twice(first as beginning of line second as end)
            aVertIndices.Add(aPrev);
            aVertIndices.Add(pInd);

            aPrev = pInd;
          }
        }
      }

      theMeshData.myIndicesList.Add(aVertIndices);
      theMeshData.myTopologies.Add(MeshTopology.Lines);
    }

    /** Map the given point set to the internal mesh data representation. */
    private static void PPSHandler(
      ModelData_PolyPointSet theSource, MeshData theMeshData,
      Unity_ObjectFactoryParameters theParam)
    {
      // Point sets bring no normals or UVs; only the color flag is raised here.
      var aHasColors = theSource.HasColors();

      theMeshData.myHasColors |= aHasColors;
      theMeshData.AdjustOptionalArrays();

      var aCount   = theSource.NumberOfVertices();
      var aIndices = new List<int>(aCount);

      var aScaleFactor = theParam.ScaleFactor();
      var aAdaptCoord = theParam.AdaptToUnityCoordinateSystem();

      for(int i = 0; i < aCount; ++i)
      {
        using(var aCoord = theSource.Coordinate(i))
        {
          Vector3 aVal = Unity_ObjectFactoryHelper.ConvertToScaledVector(aCoord, aScaleFactor, aAdaptCoord);
          
          while(true)
          {
            theMeshData.myVertices.Add(aVal);
            break;
          }
        }

        if(aHasColors)
        {
          using(var aLocalColor = theSource.Color(i))
          {
            Color aVal = new Color(
              (float)aLocalColor.R(),
              (float)aLocalColor.G(),
              (float)aLocalColor.B(),
              (float)aLocalColor.A());

            while(true)
            {
              theMeshData.myColors.Add(aVal);
              break;
            }
          }
        }

        // Each point references itself, so the index list is the vertex just added, one point per vertex.
        aIndices.Add(theMeshData.myVertices.Count - 1);
      }
      
      theMeshData.myIndicesList.Add(aIndices);
      theMeshData.myTopologies.Add(MeshTopology.Points);
    }
  }
}
