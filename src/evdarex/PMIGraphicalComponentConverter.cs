/*
 * Turns the graphical components of one PMI element into Unity game objects under a given root. As
 * a visitor, it has one Apply overload per component kind. Outlines become line meshes. Text
 * becomes a TextMesh at its origin, with an optional outline child. Triangulated components go
 * through the poly representation converter. Each outline is first converted into a polyline set
 * in the PMI plane and then built into a Lines-topology mesh whose vertices are shared by exact
 * position. Scale factor, coordinate adaptation and materials all come from the shared factory
 * context.
 */
namespace evdarex
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class PMIGraphicalComponentConverter : ModelData_PMIGraphicalElementComponentVisitor
    {
        /// <summary>
        /// The plane is unwrapped once here and reused for every outline this visitor converts.
        /// </summary>
        public PMIGraphicalComponentConverter(GameObject theRoot, ModelData_PMIPlane thePlane, Unity_ObjectFactoryContext theContext)
        {
            myRoot = theRoot;
            myPlane = thePlane.Plane();
            myContext = theContext;
        }

        public override void Apply(ModelData_PMIOutlinedComponent theComponent)
        {
            GameObject aOutlineObject = Convert(theComponent.Outline(), myPlane);
            aOutlineObject.transform.SetParent(myRoot.transform);
        }

        public override void Apply(ModelData_PMITextComponent theComponent)
        {
            GameObject aTextGameObject = new GameObject("TextPMI");
            TextMesh aTextMesh = aTextGameObject.AddComponent<TextMesh>();

            aTextMesh.text = theComponent.Text().ToString();
            // System.Convert is spelled out because inside this class the simple name Convert
            // would resolve to the class's own Convert methods.
            aTextMesh.fontSize = System.Convert.ToInt32(theComponent.FontSize());

            aTextGameObject.transform.SetParent(myRoot.transform);

            ModelData_Point2d aPoint = theComponent.TextOrigin();
            // The origin uses the two-argument scaling overload, which takes no
            // coordinate-adaptation flag, unlike the outline vertices. It is a local position
            // relative to the root.
            aTextGameObject.transform.localPosition = Unity_ObjectFactoryHelper.ConvertToScaledVector(aPoint, myContext.Parameters().ScaleFactor());

            // A text's outline is optional. When present, it is parented to the text object rather
            // than the root, so it moves with the text object's transform.
            if (theComponent.Outline() != null)
            {
                GameObject aOutlineObject = Convert(theComponent.Outline(), myPlane);
                aOutlineObject.transform.SetParent(aTextGameObject.transform);
            }
        }

        public override void Apply(ModelData_PMITriangulatedComponent theComponent)
        {
            // Triangulated PMI always gets the context's default PMI material, not an appearance
            // from the component.
            GameObject aTriangulatedGraphicalPMI = UnityModelWG_PolyRepresentationConverter.Convert(theComponent.TriangleSet(), myContext.DefaultMaterials().DefaultPMIMaterial, myContext);
            aTriangulatedGraphicalPMI.name = "TriangulatedPMI";
            aTriangulatedGraphicalPMI.transform.SetParent(myRoot.transform);
        }

        public GameObject Convert(ModelData_PMIOutline theSource, ModelData_Plane thePlane)
        {
            // The outline is first converted into polylines lying in the given plane, and only
            // then meshed.
            ModelData_PolyLineSet aPolyLineSet = new ModelData_PMIConverter().Convert(theSource, thePlane);
            GameObject aPolyLineGameObject = Convert(aPolyLineSet);
            aPolyLineGameObject.name = "OutlinePMI";
            return aPolyLineGameObject;
        }

        /// <summary>
        /// Builds one Lines mesh from all polylines. Each pair of consecutive vertices in a
        /// polyline becomes one segment, and no closing segment is added back to the start. For
        /// example, points A, B, C, D give segments A-B, B-C and C-D, which is 6 indices.
        /// </summary>
        public GameObject Convert(ModelData_PolyLineSet theSource)
        {
            int aNumberOfLoops = theSource.NumberOfPolyLines();

            // Maps a converted position to its vertex index, so a point repeated across polylines
            // becomes one shared vertex. Keys compare with Vector3's exact equality after scaling.
            Dictionary<Vector3, int> aMappedIndices = new Dictionary<Vector3, int>();
            List<Vector3> aVertices = new List<Vector3>();
            List<int> anOutIndices = new List<int>();

            float aScaleFactor = myContext.Parameters().ScaleFactor();
            bool anAdaptToUnityCoordinateSystem = myContext.Parameters().AdaptToUnityCoordinateSystem();

            for (int aLoopIt = 0; aLoopIt < aNumberOfLoops; ++aLoopIt)
            {
                int aNumberOfVertices = theSource.NumberOfVertices(aLoopIt);
                // A polyline with a single vertex adds that vertex but emits no indices.
                int aPreviousVertex = -1;

                for (int aVertIt = 0; aVertIt < aNumberOfVertices; ++aVertIt)
                {

                    Vector3 aCoordinate = Unity_ObjectFactoryHelper.ConvertToScaledVector(theSource.Coordinate(aLoopIt, aVertIt), aScaleFactor, anAdaptToUnityCoordinateSystem);
                    int aVerticesIndex;

                    if (aMappedIndices.ContainsKey(aCoordinate))
                    {
                        aVerticesIndex = aMappedIndices[aCoordinate];
                    }
                    else
                    {
                        aVerticesIndex = aVertices.Count;
                        aMappedIndices.Add(aCoordinate, aVertices.Count);
                        aVertices.Add(aCoordinate);
                    }

                    // The first vertex of a polyline only starts the chain. Each later vertex
                    // emits a segment from the previous one and then becomes the new previous
                    // vertex.
                    if (aVertIt == 0)
                    {
                        aPreviousVertex = aVerticesIndex;
                    }
                    else
                    {
                        anOutIndices.Add(aPreviousVertex);
                        anOutIndices.Add(aVerticesIndex);
                        aPreviousVertex = aVerticesIndex;
                    }

                }

            }

            Mesh aMesh = new Mesh();
            GameObject aPolygonPolyLinesGameObject = new GameObject();
            MeshFilter aMeshFilter = aPolygonPolyLinesGameObject.AddComponent<MeshFilter>();
            MeshRenderer aMeshRenderer = aPolygonPolyLinesGameObject.AddComponent<MeshRenderer>();

            aMesh.name = "PMI Line Set";
            aMesh.vertices = aVertices.ToArray();
            aMesh.subMeshCount = 1;
            aMesh.SetIndices(anOutIndices.ToArray(), MeshTopology.Lines, 0);
            aMeshFilter.sharedMesh = aMesh;
            // The line material comes from the polyline set's own appearance, converted through
            // the context.
            Material aPolyLineMaterial = UnityWG_AppearanceHelper.ConvertPMIMaterial(theSource.Appearance(), myContext);
            aMeshRenderer.sharedMaterial = aPolyLineMaterial;

            return aPolygonPolyLinesGameObject;
        }

        private GameObject myRoot;
        private ModelData_Plane myPlane;
        private Unity_ObjectFactoryContext myContext;
    }
} // namespace evdarex
