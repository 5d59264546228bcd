using System;
using System.Collections.Generic;
using System.IO;
using evdarex;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 020: the Unity model factory. Unity_ObjectFactory turns a CAD model into a GameObject
/// hierarchy, Unity_ModelFactory turns GameObjects into a CAD model; both convert on a worker thread
/// and come back to the main thread through Unity_Thread, which the player loop runs. The kernel's
/// readers read nothing, so the test builds the model a reader would have handed over. Both
/// factories' constructors ask the kernel for the "ELLANIX" licence, which the stand-in refuses;
/// what follows runs without it.
/// </summary>
public class Part020ModelFactoryTests
{
    #region Helpers the host writes

    private sealed class RecordingAppender : Base_LoggerAppender
    {
        public readonly List<string> Messages = new List<string>();

        public override void Append(string theMessage)
        {
            Messages.Add(theMessage);
        }
    }

    /// <summary>
    /// The parts of a model by name, and the transformation of each instance by the name of what it refers to.
    /// </summary>
    private sealed class ElementCollector : ModelData_Model.ElementVisitor
    {
        public readonly Dictionary<string, ModelData_Part> Parts = new Dictionary<string, ModelData_Part>();
        public readonly Dictionary<string, ModelData_Transformation> Placements = new Dictionary<string, ModelData_Transformation>();
        public readonly List<string> Assemblies = new List<string>();

        public override void Apply(ModelData_Part thePart)
        {
            Parts[thePart.Name().ToString()] = thePart;
        }

        public override bool VisitEnter(ModelData_Assembly theAssembly)
        {
            Assemblies.Add(theAssembly.Name().ToString());
            return true;
        }

        public override void VisitLeave(ModelData_Assembly theAssembly)
        {
        }

        public override bool VisitEnter(ModelData_Instance theInstance)
        {
            if (theInstance.HasTransformation())
            {
                Placements[theInstance.Reference().Name().ToString()] = theInstance.Transformation();
            }
            return true;
        }

        public override void VisitLeave(ModelData_Instance theInstance)
        {
        }
    }

    private static List<string> LicenceMessages(Action theAction)
    {
        RecordingAppender anAppender = new RecordingAppender();
        using (new Base_LoggerAppender.Sentry(Base_Logger.Instance(), anAppender))
        {
            theAction();
        }
        return anAppender.Messages;
    }

    private static ModelData_Appearance Colored(float theR, float theG, float theB)
    {
        ModelData_Material aMaterial = new ModelData_Material();
        aMaterial.SetDiffuseColor(new ModelData_Color(theR, theG, theB, 1f));
        return new ModelData_Appearance(aMaterial);
    }

    /// <summary>
    /// A triangle (millimetres, Z up) with normals and texture coordinates, in the given appearance.
    /// </summary>
    private static ModelData_IndexedTriangleSet Triangle(ModelData_Appearance theAppearance)
    {
        ModelData_IndexedTriangleSet aSet = new ModelData_IndexedTriangleSet();
        aSet.AddCoordinates(new[] { new ModelData_Point(0, 0, 0), new ModelData_Point(1000, 0, 0), new ModelData_Point(0, 2000, 0) }, new[] { 0, 1, 2 });
        aSet.AddNormals(new[] { new ModelData_Vectorf(0, 0, 1) }, new[] { 0, 0, 0 });
        aSet.AddUVCoordinates(new[] { new ModelData_Point2d(0, 0), new ModelData_Point2d(1, 0), new ModelData_Point2d(0, 1) }, new[] { 0, 1, 2 });
        aSet.SetAppearance(theAppearance);
        return aSet;
    }

    private static Mesh Quad()
    {
        Mesh aMesh = new Mesh();
        aMesh.name = "Quad";
        aMesh.vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 1), new Vector3(0, 0, 1) };
        aMesh.normals = new[] { Vector3.up, Vector3.up, Vector3.up, Vector3.up };
        aMesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        aMesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        return aMesh;
    }

    private static GameObject MeshObject(string theName, Transform theParent, Mesh theMesh, Material theMaterial)
    {
        GameObject anObject = new GameObject(theName);
        anObject.transform.SetParent(theParent, false);
        anObject.AddComponent<MeshFilter>().sharedMesh = theMesh;
        anObject.AddComponent<MeshRenderer>().sharedMaterial = theMaterial;
        return anObject;
    }

    #endregion

    [Fact]
    public void AModelBecomesAGameObjectHierarchyWithMeshesAndMaterials()
    {
        Player.Reset();
        Unity_ObjectFactory aFactory = null;
        List<string> aRefusals = LicenceMessages(() => aFactory = new Unity_ObjectFactory());
        ModelData_PolyLineSet anEdges = new ModelData_PolyLineSet();
        anEdges.AddPolyline(new[] { new ModelData_Point(0, 0, 0), new ModelData_Point(1000, 0, 0), new ModelData_Point(0, 2000, 0) });
        ModelData_PolyRepresentation aRepresentation = new ModelData_PolyRepresentation(Triangle(Colored(1f, 0f, 0f)));
        aRepresentation.Add(anEdges);
        ModelData_Part aBolt = new ModelData_Part(aRepresentation, new Base_UTF16String("bolt"));
        ModelData_Transformation aShift = new ModelData_Transformation();
        aShift.SetTranslationPart(0, 0, 1000);
        ModelData_Assembly aFrame = new ModelData_Assembly(new Base_UTF16String("frame"));
        aFrame.AddInstance(aBolt);
        aFrame.AddInstance(aBolt, aShift);
        ModelData_Model aModel = new ModelData_Model();
        aModel.AddRoot(aFrame);
        Dictionary<GameObject, ModelData_SceneGraphElement> anAssociations = new Dictionary<GameObject, ModelData_SceneGraphElement>();
        GameObject aResult = null;
        bool aCalledBackOnMainThread = false;

        aFactory.CreateAsync(aModel, "Robot", theObject => { aResult = theObject; aCalledBackOnMainThread = Player.IsMainThread; }, anAssociations);

        Assert.True(Player.RunUntil(() => aResult != null, 3000));
        Assert.Contains(aRefusals, m => m.Contains("ELLANIX"));
        Assert.True(aCalledBackOnMainThread);
        Assert.Equal("Robot", aResult.name);
        Transform aFrameObj = aResult.transform.GetChild(0);
        Assert.Equal(("frame", 2), (aFrameObj.name, aFrameObj.childCount));
        Transform aFirst = aFrameObj.GetChild(0);
        Transform aSecond = aFrameObj.GetChild(1);
        Assert.Equal(("bolt", "bolt"), (aFirst.name, aSecond.name));
        // Millimetres become metres and Z up becomes Y up.
        Assert.Equal(new Vector3(0, 1, 0), aSecond.localPosition);
        Mesh aMesh = aFirst.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
        Assert.Same(aMesh, aSecond.GetChild(0).GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal("Combined Mesh", aMesh.name);
        Assert.Equal((MeshTopology.Triangles, MeshTopology.Lines), (aMesh.GetTopology(0), aMesh.GetTopology(1)));
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 0, 2) }, new[] { aMesh.vertices[0], aMesh.vertices[1], aMesh.vertices[2] });
        Assert.Equal(new Vector3(0, 1, 0), aMesh.normals[0]);
        Assert.Equal(new Vector2(1, 0), aMesh.uv[1]);
        Material[] aMaterials = aFirst.GetChild(0).GetComponent<MeshRenderer>().sharedMaterials;
        Assert.Equal(new Color(1f, 0f, 0f, 1f), aMaterials[0].color);
        Assert.Equal("Standard", aMaterials[1].shader.name);
        Assert.Equal(3, anAssociations.Count);
        Assert.IsType<ModelData_Assembly>(anAssociations[aFrameObj.gameObject]);
    }

    [Fact]
    public void APartWithAFileTextureMadeWithoutParametersIsBuiltWithThatTexture()
    {
        Player.Reset();
        string aFile = Path.Combine(Path.GetTempPath(), "rust-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(aFile, new Texture2D(4, 2).EncodeToPNG());
        ModelData_TextureSet aTextures = new ModelData_TextureSet();
        aTextures.Add(new ModelData_FileTexture(new Base_UTF16String(aFile), ModelData_TextureType.ModelData_TT_DiffuseMap));
        ModelData_Appearance anAppearance = Colored(1f, 1f, 1f);
        anAppearance.SetTextureSet(aTextures);
        ModelData_Model aModel = new ModelData_Model();
        aModel.AddRoot(new ModelData_Part(new ModelData_PolyRepresentation(Triangle(anAppearance)), new Base_UTF16String("plate")));
        GameObject aResult = null;

        new Unity_ObjectFactory().CreateAsync(aModel, "Plate", theObject => aResult = theObject);

        Assert.True(Player.RunUntil(() => aResult != null, 3000), "the model was not built");
        Texture aTexture = aResult.GetComponentInChildren<MeshRenderer>().sharedMaterial.mainTexture;
        Assert.Equal((4, 2), (aTexture.width, aTexture.height));
        File.Delete(aFile);
    }

    [Fact]
    public void GameObjectsBecomeAModelWithTheirMeshesColoursAndTexturesAsPng()
    {
        Player.Reset();
        GameObject aRoot = new GameObject("Robot");
        Texture2D aSteel = new Texture2D(2, 2);
        aSteel.name = "steel-" + Guid.NewGuid().ToString("N");
        Material aGreen = new Material(Shader.Find("Standard"));
        aGreen.name = "Green";
        aGreen.color = new Color(0f, 1f, 0f, 1f);
        aGreen.mainTexture = aSteel;
        Mesh aQuad = Quad();
        MeshObject("Base", aRoot.transform, aQuad, aGreen);
        MeshObject("Arm", aRoot.transform, aQuad, aGreen).transform.localPosition = new Vector3(0, 0.5f, 0);
        // A submesh of quads, which no handler converts, is left out and the rest of its part is kept.
        Mesh aLid = Quad();
        aLid.subMeshCount = 2;
        aLid.SetIndices(new[] { 0, 1, 2, 3 }, MeshTopology.Quads, 1);
        MeshObject("Lid", aRoot.transform, aLid, aGreen);
        Unity_ModelFactory aFactory = null;
        List<string> aRefusals = LicenceMessages(() => aFactory = new Unity_ModelFactory());
        ModelData_Model aModel = null;

        aFactory.CreateAsync(aRoot, "Robot", theModel => aModel = theModel);

        Assert.True(Player.RunUntil(() => aModel != null, 3000));
        Assert.Contains(aRefusals, m => m.Contains("ELLANIX"));
        Assert.Equal("Robot", aModel.Name().ToString());
        ElementCollector aCollector = new ElementCollector();
        aModel.Accept(aCollector);
        Assert.Equal(new[] { "Robot" }, aCollector.Assemblies);
        Assert.Equal(new[] { "Arm", "Base", "Lid" }, new SortedSet<string>(aCollector.Parts.Keys));
        // Y up becomes Z up and metres become millimetres.
        Assert.Equal(500.0, aCollector.Placements["Arm"].Data(2, 3), 3);
        ModelData_IndexedTriangleSet aTriangles = ModelData_IndexedTriangleSet.Cast(aCollector.Parts["Base"].PolyRepresentation(ModelData_RepresentationMask.ModelData_RM_FineLOD).Get().Element(0));
        Assert.Equal(2, aTriangles.NumberOfFaces());
        Assert.Equal(new[] { 1000.0, 1000.0, 0.0 }, new[] { aTriangles.Coordinate(2).X(), aTriangles.Coordinate(2).Y(), aTriangles.Coordinate(2).Z() });
        ModelData_Appearance anAppearance = aTriangles.Appearance();
        Assert.Equal(1f, anAppearance.Material().Value().DiffuseColor().G());
        ModelData_TextureSet.TextureIterator aTextures = new ModelData_TextureSet.TextureIterator(anAppearance.TextureSet());
        ModelData_Texture aTexture = aTextures.Next();
        string aFile = ModelData_FileTexture.Cast(aTexture).FilePath().ToString();
        Assert.Equal(ModelData_TextureType.ModelData_TT_DiffuseMap, aTexture.Type());
        Assert.StartsWith(Path.GetTempPath().TrimEnd('/'), aFile);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(aFile)[..4]);
        Assert.False(aTextures.HasNext());
        File.Delete(aFile);
    }

    [Fact]
    public void WithLODsImportedAPartGetsALODGroupEndingAtTheCulledHeight()
    {
        Player.Reset();
        Unity_ObjectFactory aFactory = new Unity_ObjectFactory();
        aFactory.Parameters().SetImportLODs(true);
        ModelData_Part aPart = new ModelData_Part(new ModelData_BRepRepresentation(),
            new ModelData_PolyRepresentation(Triangle(null)), new ModelData_PolyRepresentation(Triangle(null)), new Base_UTF16String("cover"));
        ModelData_Model aModel = new ModelData_Model();
        aModel.AddRoot(aPart);
        GameObject aResult = null;

        aFactory.CreateAsync(aModel, "", theObject => aResult = theObject);

        Assert.True(Player.RunUntil(() => aResult != null, 3000));
        Transform aCover = aResult.transform.GetChild(0);
        LOD[] aLODs = aCover.GetComponent<LODGroup>().GetLODs();
        Assert.Equal(new[] { "LOD0", "LOD1" }, new[] { aCover.GetChild(0).name, aCover.GetChild(1).name });
        Assert.Equal(0.525f, aLODs[0].screenRelativeTransitionHeight, 4);
        Assert.Equal(0.05f, aLODs[1].screenRelativeTransitionHeight, 4);
        Assert.Same(aCover.GetChild(1).GetChild(0).GetComponent<MeshRenderer>(), aLODs[1].renderers[0]);
    }
}
