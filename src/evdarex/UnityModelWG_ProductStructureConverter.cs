namespace evdarex
{
    using UnityEngine;

    /// <summary>
    /// Builds the GameObject hierarchy of a model from its scene graph, on the main thread, once its
    /// parts are converted: an assembly becomes a GameObject holding its instances, a part becomes a
    /// GameObject with its meshes (and its PMI when asked), each placed by the instance that holds it.
    /// </summary>
    internal class UnityModelWG_ProductStructureConverter : ModelData_Model.ElementVisitor
    {
        public UnityModelWG_ProductStructureConverter(Unity_ObjectFactoryContext theContext)
        {
            myContext = theContext;
            myBuilder = new Unity_GameObjectBuilder(theContext);
            myAppearances = new System.Collections.Generic.Stack<ModelData_Appearance>();
        }

        public override void Apply(ModelData_Part thePart)
        {
            ModelData_Instance anInstance = TakeInstance();
            GameObject aPartObj = Unity_ObjectFactoryHelper.BuildPart(myContext, thePart, InheritedAppearance());
            aPartObj.name = ElementName(thePart, anInstance);
            myBuilder.Connect(aPartObj, Transformation(anInstance), myContext);

            if (myContext.Parameters().ImportPMI())
            {
                ModelData_PMITable aPMITable = thePart.PMI();
                GameObject aPMIObj = UnityModelWG_PMITableConverter.Convert(aPMITable, myContext);
                if (aPMIObj != null)
                {
                    aPMIObj.transform.SetParent(aPartObj.transform, false);
                }
                if (myContext.Parameters().ImportPMISavedView())
                {
                    GameObject aSavedViewsObj = UnityModelWG_PMITableConverter.ConvertSavedViews(aPMITable, myContext);
                    if (aSavedViewsObj != null)
                    {
                        aSavedViewsObj.transform.SetParent(aPartObj.transform, false);
                    }
                }
            }
        }

        public override bool VisitEnter(ModelData_Assembly theAssembly)
        {
            ModelData_Instance anInstance = TakeInstance();
            GameObject anAssemblyObj = new GameObject(ElementName(theAssembly, anInstance));
            myContext.AddAssociation(anAssemblyObj, theAssembly);
            myBuilder.Connect(anAssemblyObj, Transformation(anInstance), myContext, true);
            myAppearances.Push(theAssembly.Appearance() ?? InheritedAppearance());
            return true;
        }

        public override void VisitLeave(ModelData_Assembly theAssembly)
        {
            myAppearances.Pop();
            myBuilder.LeaveAssembly();
        }

        public override bool VisitEnter(ModelData_Instance theInstance)
        {
            // The instance places and names the element it refers to, which is visited next.
            myInstance = theInstance;
            myAppearances.Push(theInstance.Appearance() ?? InheritedAppearance());
            return true;
        }

        public override void VisitLeave(ModelData_Instance theInstance)
        {
            myAppearances.Pop();
        }

        public GameObject GetGameObject()
        {
            return myBuilder.GetGameObject();
        }

        /// <summary>
        /// The appearance of the nearest instance or assembly above that has one, or null.
        /// </summary>
        private ModelData_Appearance InheritedAppearance()
        {
            return myAppearances.Count > 0 ? myAppearances.Peek() : null;
        }

        /// <summary>
        /// The instance that refers to the element being visited, taken once; a root element,
        /// reached through no instance, has none.
        /// </summary>
        private ModelData_Instance TakeInstance()
        {
            ModelData_Instance anInstance = myInstance;
            myInstance = null;
            return anInstance;
        }

        private static ModelData_Transformation Transformation(ModelData_Instance theInstance)
        {
            return theInstance != null && theInstance.HasTransformation() ? theInstance.Transformation() : null;
        }

        /// <summary>
        /// The element's own name, or else the name of the instance that refers to it.
        /// </summary>
        private static string ElementName(ModelData_SceneGraphElement theElement, ModelData_Instance theInstance)
        {
            string aName = theElement.Name().ToString();
            if (aName.Length == 0 && theInstance != null)
            {
                aName = theInstance.Name().ToString();
            }
            return aName;
        }

        private Unity_ObjectFactoryContext myContext;
        private Unity_GameObjectBuilder myBuilder;
        private System.Collections.Generic.Stack<ModelData_Appearance> myAppearances;
        private ModelData_Instance myInstance;
    }
} // namespace evdarex
