/*
 * Converts a GameObject hierarchy into a scene graph element in three progress-tracked stages.
 * First the part objects are collected; then each one becomes a ModelData_Part registered in the
 * shared context; finally the product structure is built and wrapped in an instance carrying the
 * root's scaled transformation. Cancellation is checked before each part and makes Convert return
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
internal class UnityModelG_ObjectConverter
{
    public UnityModelG_ObjectConverter(Unity_ModelFactoryParameters theParam, Base_ProgressScope theProgressScope)
    {
        myContext = new Unity_ModelFactoryContext(theParam, theProgressScope);
        myParam = theParam;
    }

    public ModelData_SceneGraphElement Convert(GameObject theSource)
    {
        var aParts = new List<GameObject>();
        using(new Base_ProgressScope(myContext.ProgressScope(), 5.0f))
        {
            var aCollector = new Unity_GameObjectPartCollector(aParts);
            aCollector.Perform(theSource);
            myContext.InitPartList(aParts.Count);
        }
        using(var aPartProgress = new Base_ProgressScope(myContext.ProgressScope(), 85.0f))
        {
            // Each part gets an equal share of the part stage, so 4 parts get 25 each; with no
            // parts the loop body never runs.
            float aDelta = 100.0f / aParts.Count;
            foreach (var aPart in aParts)
            {
                if (myContext.ProgressStatus().WasCanceled())
                    return null;

                using(new Base_ProgressScope(aPartProgress, aDelta))
                {
                    var aTargetPart = new ModelData_Part();
                    UnityModelG_PartConverter.Convert(aPart, aTargetPart, myContext);
                    myContext.AddPart(aPart, aTargetPart);
                }
            }
        }

        ModelData_SceneGraphElement anInstance = null;
        // The product structure is built only after every part has been added to the context, and
        // it is built together with the read of the root transform inside the main-thread call.
        // anInstance is read after that call, so this relies on the lambda having finished.
        using(new Base_ProgressScope(myContext.ProgressScope(), -1))
        {
            var aConverter = new UnityModelG_ProductStructureConverter(myContext);
            Unity_Thread.ExecuteInMainThread(() =>
            {
                            var aTransformation = Unity_ModelFactoryHelper.ConvertToScaledTransformation(theSource.transform, myParam.ScaleFactor(), myParam.AdaptToRightHandedCoordinateSystem());
                            anInstance = new ModelData_Instance(aConverter.Perform(theSource), aTransformation);
            });
        }
        return anInstance;
    }

     private Unity_ModelFactoryContext myContext;
     private Unity_ModelFactoryParameters myParam;
}  // internal class UnityModelG_ObjectConverter
}  // namespace evdarex
