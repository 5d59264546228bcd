using System;

namespace evdarex
{
    ///<summary>The factory is the preferable way to extract the CAD data of a model from a GameObject of the Unity 3D engine.
    ///It creates a <c>ModelData_Model</c> instance.
    ///Its content is identical to the content of a similar model loaded from a file.</summary>
    public class Unity_ModelFactory
    {
        /// <returns>An instance of the factory used to extract the CAD data of a model from a GameObject of the Unity 3D engine.</returns>
        public Unity_ModelFactory()
        {
            // The license is acquired before the implementation is created, so a factory instance
            // exists only after acquisition has returned.
            LicenseManager.Acquire("ELLANIX");
            myImpl = new Unity_ModelFactoryImpl();
        }

        /// <summary>This function requires the EvdaRexGeometry license.</summary>
        /// <returns>A <c>ModelData_Model</c> instance which contains the CAD data extracted from a GameObject.</returns>
        public ModelData_Model Create (UnityEngine.GameObject theGameObject, string theName)
        {
            // A single object is wrapped in a one-element array, so it is converted exactly like
            // an array holding one root.
            return myImpl.Perform(new UnityEngine.GameObject[]{theGameObject}, theName);
        }

        /// <returns>A <c>ModelData_Model</c> instance which contains the CAD data
        /// extracted from an array of GameObjects as a whole.</returns>
        /// <remarks>This function requires the EvdaRexGeometry license.</remarks>
        public ModelData_Model Create (UnityEngine.GameObject[] theGameObjects, string theName)
        {
            // Each active element becomes a separate root of the one model; inactive elements are
            // dropped without a root.
            return myImpl.Perform(theGameObjects, theName);
        }

        ///<summary>Delegate type for asynchronous callback.</summary>
        public delegate void AsyncEndCallback(ModelData_Model theModel);

        /// <summary>This function requires the EvdaRexGeometry license.</summary>
        /// <remarks>The model is built in a separate thread; the callback is invoked in the main thread.</remarks>
        public void CreateAsync (UnityEngine.GameObject theGameObject, string theName, AsyncEndCallback theCallback)
        {
            // The call returns at once; the model, or null after cancellation, arrives only
            // through the callback.
            myImpl.PerformAsync(new UnityEngine.GameObject[]{theGameObject}, theName, theCallback);
        }

        /// <summary>This function requires the EvdaRexGeometry license.</summary>
        /// <remarks>The model is built in a separate thread; the callback is invoked in the main thread.</remarks>
        public void CreateAsync (UnityEngine.GameObject[] theGameObjects, string theName, AsyncEndCallback theCallback)
        {
            myImpl.PerformAsync(theGameObjects, theName, theCallback);
        }

        ///<summary>Sets parameters for the reverse process.
        ///Default values of parameters are specified in the <c>Unity_ModelFactoryParameters</c> class.</summary>
        public void SetParameters (Unity_ModelFactoryParameters theParam)
        {
            // The instance is stored, not copied, so later changes to it also affect conversions
            // that start afterwards.
            myImpl.myParameters = theParam;
        }

        ///<summary>Retrieves a modifiable object that stores the current parameters of the factory.</summary>
        public Unity_ModelFactoryParameters Parameters()
        {
            // The returned object is the live instance, so editing it changes the parameters of
            // the next conversion.
            return myImpl.myParameters;
        }

        ///<summary>Sets the object intended to display the status and measure the progress of the descendant flow.</summary>
        public void SetProgressStatus (Base_ProgressStatus theStatus)
        {
            // Perform disposes this status when a run ends, so a status set here serves one
            // conversion.
            myImpl.myProgressStatus = theStatus;
        }

        /// <summary>Retrieves a modifiable object that stores the status object of the factory.</summary>
        public Base_ProgressStatus ProgressStatus()
        {
            return myImpl.myProgressStatus;
        }

        /// <summary>If the progress status object does not exist, then it is created. Otherwise, the observer is added to it.</summary>
        public void SetProgressStatusObserver (Base_ProgressStatus.Observer theObserver)
        {
            // The observer is registered on the status that currently exists, which is replaced if
            // SetProgressStatus is called later.
            myImpl.SetProgressStatusObserver(theObserver);
        }

        private Unity_ModelFactoryImpl myImpl;
    }
}
