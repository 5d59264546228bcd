/*
 * Converts a whole model into a Unity game object hierarchy in three progress-tracked phases.
 * First, the parts are collected by a unique scene-graph visitor, and the context's part storage
 * is sized to their count. Next, each part is converted into a Unity part, either on thread-pool
 * workers or one after another. Finally, the scene graph is built on the main thread from the
 * converted parts stored in the context. If a cancel is seen after conversion, Convert returns
 * null.
 */
namespace evdarex
{
    using System.Collections.Generic;
    using System.Threading;
    using UnityEngine;

    internal class UnityModelWG_ModelConverter
    {
        public UnityModelWG_ModelConverter(Unity_ObjectFactoryParameters theParam, Base_ProgressScope theProgressScope, Dictionary<GameObject, ModelData_SceneGraphElement> theObjectsDictionary)
        {
            // All three phases share this one context, which holds the parameters, progress scope,
            // object dictionary and converted parts.
            myContext = new Unity_ObjectFactoryContext(theParam, theProgressScope, theObjectsDictionary);
        }

        public GameObject Convert(ModelData_Model theSource)
        {
            List<ModelData_Part> aPartList;
            using (new Base_ProgressScope(myContext.ProgressScope(), k_CollectPartsProgressScopeRange))
            {
                aPartList = new List<ModelData_Part>();
                ModelData_SceneGraphElementUniqueVisitor aCollectPartVisitor = new ModelData_SceneGraphElementUniqueVisitor(new Unity_PartCollectionVisitor(aPartList));
                theSource.Accept(aCollectPartVisitor);
                myContext.InitUnityPartList(aPartList.Count);
            }

            using (Base_ProgressScope aConvertingScope = new Base_ProgressScope(myContext.ProgressScope(), k_ConvertingProgressScopeRange))
            {
                // Each part gets an equal share of the converting scope's 100 units; for example,
                // 4 parts get 25 each.
                float aSubScopeRange = 100.0f / aPartList.Count;
                if (myContext.ConcurrentMode)
                {
                    // The countdown starts at the part count. Every path through a work item
                    // (converted, canceled or thrown) signals it, so Wait returns once all queued
                    // items have ended.
                    using (CountdownEvent aCountDown = new CountdownEvent(aPartList.Count))
                    {
                        for (int i = 0; i < aPartList.Count; ++i)
                        {
                            // The part arrives as the callback's state argument rather than
                            // through a capture of the loop variable i, whose value would have
                            // moved on by the time the worker runs.
                            WaitCallback aPartConvertingCallBack = theArg =>
                            {
                                try
                                {
                                    ModelData_Part aPart = theArg as ModelData_Part;
                                    if (myContext.ProgressStatus().WasCanceled())
                                    {
                                        aCountDown.Signal();
                                        return;
                                    }
                                    using (new Base_ProgressScope(aConvertingScope, aSubScopeRange))
                                    {
                                        ConvertPart(aPart);
                                        aCountDown.Signal();
                                    }
                                }
                                catch (System.Exception anException)
                                {
                                    // Exceptions are logged as warnings and swallowed, so one
                                    // failing part neither stops the others nor leaves Wait
                                    // blocked.
                                    Debug.LogWarning("Exeption: " + anException.GetType() + "\nMessage: \n" + anException.Message + "\nStackTrace: \n" + anException.StackTrace);
                                    aCountDown.Signal();
                                }
                            };
                            ThreadPool.QueueUserWorkItem(aPartConvertingCallBack, aPartList[i]);
                        }
                        aCountDown.Wait();
                    }
                }
                else // SingleThread
                {
                    foreach (ModelData_Part aPart in aPartList)
                    {
                        // In sequential mode, the first cancel seen stops the loop, and later
                        // parts are not converted.
                        if (myContext.ProgressStatus().WasCanceled())
                            break;
                        using (new Base_ProgressScope(aConvertingScope, aSubScopeRange))
                        {
                            ConvertPart(aPart);
                        }
                    }
                }
            }

            // A canceled run returns before any scene graph is built.
            if (myContext.ProgressStatus().WasCanceled())
                return null;

            using (new Base_ProgressScope(myContext.ProgressScope(), k_FinalizingProgressScopeRange))
            {
                UnityModelWG_ProductStructureConverter aConverter = new UnityModelWG_ProductStructureConverter(myContext);
                // Setup the scene graph has to be called from the main thread.
                Unity_Thread.ExecuteInMainThread(() =>
                {
                    theSource.Accept(aConverter);
                });
                return aConverter.GetGameObject();
            }
        }

        /// <summary>
        /// Registers each converted part in the context under its source part. In concurrent mode
        /// this runs on worker threads.
        /// </summary>
        private void ConvertPart(ModelData_Part thePart)
        {
            Unity_Part aUnityPart = new Unity_Part();
            UnityModelWG_PartConverter.Convert(thePart, aUnityPart, myContext);
            myContext.AddPart(thePart, aUnityPart);
        }

        /// <summary>
        /// The collecting and converting phases take 5 and 85 units of the parent progress scope.
        /// </summary>
        private const float k_CollectPartsProgressScopeRange = 5.0f;
        private const float k_ConvertingProgressScopeRange = 85.0f;
        private const float k_FinalizingProgressScopeRange = -1.0f;
        private Unity_ObjectFactoryContext myContext;
    }
} // namespace evdarex
