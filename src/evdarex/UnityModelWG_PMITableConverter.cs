/*
 * Builds Unity objects from a PMI table. Convert makes one root object with a child per graphical
 * PMI item, and ConvertSavedViews makes another root holding one inactive camera per saved view.
 * Each graphical child is placed at its plane's position, and a PMIGraphicalComponentConverter
 * then attaches the component geometry under it. Unnamed items get numbered fallback names, and
 * both methods return null for a null table.
 */
namespace evdarex
{
    using System;
    using UnityEngine;

    internal class UnityModelWG_PMITableConverter
    {
        public static GameObject Convert(ModelData_PMITable theSource, Unity_ObjectFactoryContext theContext)
        {
            if (theSource == null)
            {
                return null;
            }

            string aName = theSource.Name().ToString();
            // An empty table name falls back to "PMI".
            if (aName == "")
            {
                aName = "PMI";
            }
            GameObject aPMITable = new GameObject(aName);
            ModelData_PMITable.PMIDataIterator anIterator = new ModelData_PMITable.PMIDataIterator(theSource);

            // The counter advances only when an item is actually converted, named or not. For
            // example, a converted item named "A" followed by an unnamed one gives the second the
            // name "GraphicalPMI2".
            long aNumber = 1L;
            while (anIterator.HasNext())
            {
                ModelData_PMIData aData = anIterator.Next();

                if (aData != null)
                {
                    string aPMIName = aData.Name().ToString();

                    if (aPMIName == "")
                    {
                        aPMIName = "GraphicalPMI" + aNumber;
                    }

                    ModelData_PMIGraphicalElement aGraphicalElement = aData.GraphicalElement();

                    // Items lacking a graphical element or a plane are skipped, and no object is
                    // created for them.
                    if (aGraphicalElement != null && aGraphicalElement.Plane() != null)
                    {
                        GameObject aGraphicalPMIObj = new GameObject(aPMIName);
                        aGraphicalPMIObj.transform.SetParent(aPMITable.transform);

                        // Only the plane's position feeds the placement, paired with a
                        // default-constructed axis placement.
                        ModelData_Transformation aPlacement = new ModelData_Transformation(new ModelData_Axis3Placement(), aGraphicalElement.Plane().Plane().Position());
                        Unity_ObjectFactoryHelper.ApplyTransform(aGraphicalPMIObj, aPlacement, theContext.Parameters().ScaleFactor(), theContext.Parameters().AdaptToUnityCoordinateSystem());

                        PMIGraphicalComponentConverter aPMIGraphicalComponent = new PMIGraphicalComponentConverter(aGraphicalPMIObj, aGraphicalElement.Plane(), theContext);
                        aGraphicalElement.Accept(aPMIGraphicalComponent);
                        aNumber++;
                    }
                }
            }

            return aPMITable;
        }

        public static GameObject ConvertSavedViews(ModelData_PMITable theSource, Unity_ObjectFactoryContext theContext)
        {
            if (theSource == null)
            {
                return null;
            }

            GameObject aPMISavedViewsTable = new GameObject("PMISavedViews");
            ModelData_PMITable.SavedViewIterator anIterator = new ModelData_PMITable.SavedViewIterator(theSource);

            // As in Convert, the counter advances only for views that have a camera, so views
            // without one use up no number.
            long aNumber = 1L;
            while (anIterator.HasNext())
            {
                ModelData_PMISavedView aData = anIterator.Next();

                if (aData != null)
                {
                    string aPMIName = aData.Name().ToString();

                    if (aPMIName == "")
                    {
                        aPMIName = "SavedView" + aNumber;
                    }

                    ModelData_PMICamera aCamera = aData.Camera();

                    if (aCamera != null)
                    {
                        // The camera is already parented by ConvertCamera, so only the name is set
                        // here.
                        ConvertCamera(aCamera, aPMISavedViewsTable, theContext).name = aPMIName;
                        aNumber++;
                    }
                }
            }

            return aPMISavedViewsTable;
        }

        /// <summary>
        /// Creates a camera child at the scaled location and aims it at the scaled target point,
        /// with a fixed far clip of 3000, a field of view of 30 and a white solid background. The
        /// object is returned inactive, so these saved-view cameras do not render until they are
        /// enabled.
        /// </summary>
        private static GameObject ConvertCamera(ModelData_PMICamera theSource, GameObject theParent, Unity_ObjectFactoryContext theContext)
        {
            GameObject aGameObject = new GameObject();
            Camera aCameraObj = aGameObject.AddComponent<Camera>();

            aGameObject.transform.SetParent(theParent.transform);

            ModelData_Point aPoint = theSource.Location();
            float aScaleFactor = theContext.Parameters().ScaleFactor();
            bool anAdaptToUnityCoordinateSystem = theContext.Parameters().AdaptToUnityCoordinateSystem();

            aGameObject.transform.position = Unity_ObjectFactoryHelper.ConvertToScaledVector(aPoint, aScaleFactor, anAdaptToUnityCoordinateSystem);

            aCameraObj.farClipPlane = 3000.0f;
            aCameraObj.fieldOfView = 30.0f;

            aCameraObj.clearFlags = CameraClearFlags.SolidColor;
            aCameraObj.backgroundColor = Color.white;

            ModelData_Point aTargetPoint = theSource.TargetPoint();

            aCameraObj.transform.LookAt(Unity_ObjectFactoryHelper.ConvertToScaledVector(aTargetPoint, aScaleFactor, anAdaptToUnityCoordinateSystem));

            if (theContext.Parameters().AdaptToUnityCoordinateSystem())
            {
                // With Unity coordinate adaptation, the camera is turned 180 degrees about its
                // local Y axis after LookAt.
                aGameObject.transform.Rotate(new Vector3(0, 180, 0));
            }

            aGameObject.SetActive(false);

            return aGameObject;
        }
    }
} // namespace evdarex
