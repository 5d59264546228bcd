/*
 * Walks a Unity game object hierarchy recursively and rebuilds it as a scene graph of parts and
 * assemblies. Objects with no children become parts taken from the context, as do objects whose
 * only child is named "Triangle set". Any other object with children becomes an assembly of its
 * active children. A child's local transform is attached only when rotation, position or scale
 * differs from identity. A MeshFilter on an assembly object adds that object's own geometry as one
 * more part instance.
 */
namespace evdarex
{
    using UnityEngine;

    internal class UnityModelG_ProductStructureConverter
    {
        public UnityModelG_ProductStructureConverter(Unity_ModelFactoryContext theContext)
        {
            myContext = theContext;
            myScaleFactor = myContext.Parameters().ScaleFactor();
            // Stores the right-handed adaptation flag, which is passed to every child transform
            // conversion.
            myZAxisUp = myContext.Parameters().AdaptToRightHandedCoordinateSystem();
        }

        public ModelData_SceneGraphElement Perform(GameObject theSource)
        {
            int aChildCount = theSource.transform.childCount;
            if (aChildCount > 0)
            {
                // A lone triangle-set child collapses into one part: the geometry comes from the
                // child, and the name from this object. The child's own local transform is not
                // applied on this path.
                if (aChildCount == 1 && theSource.transform.GetChild(0).name == "Triangle set")
                {
                    GameObject aTriangleSetObj = theSource.transform.GetChild(0).gameObject;
                    ModelData_Part aPart1 = myContext.GetPart(aTriangleSetObj);
                    aPart1.SetName(new Base_UTF16String(theSource.name));
                    return aPart1;
                }
                else
                {
                    // Process several chilren objects ...
                    ModelData_Assembly anAssembly = new ModelData_Assembly(new Base_UTF16String(theSource.name));
                    for (int i1 = 0; i1 < aChildCount; ++i1)
                    {
                        GameObject aChildObj = theSource.transform.GetChild(i1).gameObject;
                        // An inactive child is skipped along with its whole subtree.
                        if (!aChildObj.activeSelf)
                        {
                            continue;
                        }
                        // For example, a child with zero rotation, zero position and scale (1,1,1)
                        // is added without a transformation. Scale (2,1,1) alone is enough to make
                        // it carry a scaled transformation.
                        if (aChildObj.transform.localEulerAngles != Vector3.zero || aChildObj.transform.localPosition != Vector3.zero || aChildObj.transform.localScale != Vector3.one)
                        {
                            ModelData_Transformation aTransformation = Unity_ModelFactoryHelper.ConvertToScaledTransformation(aChildObj.transform, myScaleFactor, myZAxisUp);
                            anAssembly.AddInstance(Perform(aChildObj), aTransformation);
                        }
                        else
                        {
                            anAssembly.AddInstance(Perform(aChildObj));
                        }
                    }
                    // An object with both children and a MeshFilter keeps its own geometry next to
                    // its children in the same assembly.
                    if (theSource.GetComponent<MeshFilter>())
                    {
                        ModelData_Part aPart2 = myContext.GetPart(theSource);
                        anAssembly.AddInstance(aPart2, new Base_UTF16String(theSource.name));
                    }
                    return anAssembly;
                }
            }
            else
            {
                ModelData_Part aPart = myContext.GetPart(theSource);
                aPart.SetName(new Base_UTF16String(theSource.name));
                return aPart;
            }
        }

        private Unity_ModelFactoryContext myContext;

        private readonly float myScaleFactor;
        private readonly bool myZAxisUp;
    }
} // namespace evdarex
