using System;
using System.Collections.Generic;
using UnityEngine;

namespace evdarex
{
    ///<summary>The factory is the preferable way to build display Unity3D objects from CAD models.
    ///It creates an instance of the GameObject class.</summary>
    public class Unity_ObjectFactory
    {
        /// <returns>An instance of the display Unity3D factory.</returns>
        public Unity_ObjectFactory()
        {
            // The license is acquired before the implementation is created, just as in the model
            // factory.
            LicenseManager.Acquire("ELLANIX");
            myImpl = new Unity_ObjectFactoryImpl();
        }

        /// <summary>This function requires the EvdaRexGeometry license.</summary>
        /// <param name="theModel">A model for extracting its structure in the form of a GameObject.</param>
        /// <param name="theName">The name assigned to the created GameObject.</param>
        /// <param name="theObjectsDictionary">The dictionary for association of display objects with models of their CAD representation.</param>
        /// <returns> A GameObject instance built on the basis of a data model.</returns>
        public GameObject Create (ModelData_Model theModel, String theName, Dictionary<GameObject, ModelData_SceneGraphElement> theObjectsDictionary = null)
        {
            // When a dictionary is given, each created object is added to it with its scene graph
            // element; a null dictionary records nothing.
            return myImpl.Perform(theModel, theName, theObjectsDictionary);
        }

        ///<summary>Delegate type for asynchronous callback.</summary>
        public delegate void AsyncEndCallback (GameObject theGameObject);

        /// <summary>This function requires the EvdaRexGeometry license.</summary>
        /// <param name="theModel">A model for extracting its structure in the form of a GameObject.</param>
        /// <param name="theName">The name assigned to the created GameObject.</param>
        /// <param name="theCallback">Callback to return the built object.</param>
        /// <param name="theObjectsDictionary">The dictionary for association of display objects with models of their CAD representation.</param>
        public void CreateAsync (ModelData_Model theModel, String theName, AsyncEndCallback theCallback = null, Dictionary<GameObject, ModelData_SceneGraphElement> theObjectsDictionary = null)
        {
            // The result is delivered only through the callback; with the default null callback,
            // nothing receives the built object.
            myImpl.PerformAsync(theModel, theName, theCallback, theObjectsDictionary);
        }

        ///<summary>Sets parameters for the reverse process.
        ///Default values of parameters are specified in the <c>Unity_ObjectFactoryParameters</c> class.</summary>
        public void SetParameters (Unity_ObjectFactoryParameters theParam)
        {
            // The parameters are stored by reference, so later changes to the caller's object
            // apply to subsequent builds.
            myImpl.myParameters = theParam;
        }

        /// <returns>The current parameters of the factory.</returns>
        public Unity_ObjectFactoryParameters Parameters()
        {
            return myImpl.myParameters;
        }

        /// <summary>Sets the object and <c>ProgressStatus</c> class intended to display the status and measure the progress of the descendant flow.</summary>
        public void SetProgressStatus (Base_ProgressStatus theStatus)
        {
            // The status is stored as given, replacing any observers that were registered on the
            // previous status.
            myImpl.myStatus = theStatus;
        }

        /// <returns>The status object of the factory.</returns>
        public Base_ProgressStatus ProgressStatus()
        {
            return myImpl.myStatus;
        }

        /// <summary>If the progress status object does not exist, then it is created. Otherwise, the observer is added to it.</summary>
        public void SetProgressStatusObserver (Base_ProgressStatus.Observer theObserver)
        {
            // The observer attaches to the status current at call time; calling SetProgressStatus
            // later discards it.
            myImpl.SetProgressStatusObserver(theObserver);
        }

        private Unity_ObjectFactoryImpl myImpl;
    }
}
