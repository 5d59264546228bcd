/*
 * Runs the conversion behind the model factory: each active input GameObject becomes one root of a
 * new model, under its own share of a progress scope. The run returns null if the status reports
 * cancellation. Perform is synchronous, while PerformAsync runs it on a new thread and hands the
 * result to the callback on the main thread. The factory facade sets the public parameters and
 * status fields directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace evdarex
{
    internal class Unity_ModelFactoryImpl
    {
        public Unity_ModelFactoryParameters myParameters;
        public Base_ProgressStatus myProgressStatus;

        public ModelData_Model Perform(GameObject[] theGameObjects, String theName)
        {
            var aModel = new ModelData_Model(new Base_UTF16String(theName));

            if (myProgressStatus == null)
            {
                myProgressStatus = new Base_ProgressStatus();
            }

            // The status is disposed when the run ends, including one supplied by the caller, so
            // the field is cleared and a second run makes a new status.
            using (myProgressStatus)
            {
                myProgressStatus.SetObserversNotifyingThread();
                using (var aProgressScope = new Base_ProgressScope(myProgressStatus))
                {
                    var aFilteredObjects = new List<GameObject>();
                    // activeSelf is read on the main thread. aFilteredObjects is used right after
                    // this call, so the loop relies on the delegate having run by then.
                    Unity_Thread.ExecuteInMainThread(delegate
                    {
                        foreach (GameObject aGameObject in theGameObjects)
                        {
                            if (aGameObject.activeSelf)
                            {
                                aFilteredObjects.Add(aGameObject);
                            }
                        }
                    });

                    // The share is 100 divided by the number of inputs, so 4 objects give 25 each.
                    float aDeltaProgress = 100.0f / theGameObjects.Length;
                    foreach (GameObject aGameObject in aFilteredObjects)
                    {
                        using (var aCurrProgressScope = new Base_ProgressScope(aProgressScope, aDeltaProgress))
                        {
                            var aConverter = new UnityModelG_ObjectConverter(myParameters, aCurrProgressScope);
                            ModelData_SceneGraphElement anSGE = aConverter.Convert(aGameObject);
                            aModel.AddRoot(anSGE);
                        }
                        // Cancellation is checked after each root is added. The partial model is
                        // dropped and null is returned, and the async path passes that null to the
                        // callback.
                        if (myProgressStatus.WasCanceled())
                        {
                            myProgressStatus = null;
                            return null;
                        }
                    }
                }
            }
            myProgressStatus = null;
            return aModel;
        }

        public void PerformAsync(GameObject[] theGameObjects, String theName, Unity_ModelFactory.AsyncEndCallback theCallback)
        {
            Unity_Thread.Init();

            // The thread is started but not joined, so PerformAsync returns at once. A null
            // callback is allowed and is skipped.
            var anEventProcessor = new Thread(delegate ()
            {
                ModelData_Model aModel = Perform(theGameObjects, theName);
                Unity_Thread.ExecuteInMainThread(delegate
                {
                    if (theCallback != null)
                    {
                        theCallback(aModel);
                    }
                });
            });
            anEventProcessor.Start();
        }

        /// <summary>
        /// This check is needed because Perform leaves the field null after each run, so a later
        /// observer gets a fresh status.
        /// </summary>
        public void SetProgressStatusObserver (Base_ProgressStatus.Observer theObserver)
        {
            if (myProgressStatus == null)
            {
                myProgressStatus = new Base_ProgressStatus();
            }
            myProgressStatus.Register(theObserver);
        }

        public Unity_ModelFactoryImpl()
        {
            myParameters = new Unity_ModelFactoryParameters();
            myProgressStatus = new Base_ProgressStatus();
        }
    }
}
