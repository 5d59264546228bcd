/*
 * Imports a CAD file into a Unity GameObject hierarchy and settles a Deferred with the root
 * object. Import checks the file, runs one-time setup, and then reads the model on a new thread,
 * with reader parameters set for each listed format. Progress from both the read and the object
 * creation goes through one CADImportProgressObserver, whose Message changes between the stages.
 * After a successful read, work moves to the dispatcher: a factory builds GameObjects
 * asynchronously, and CorrectMeshes then folds each mesh child into its parent before resolving. A
 * missing file or failed read rejects the Deferred.
 */
using SELVEVIK_Battlehub.Dispatcher;
using Cysharp.Threading.Tasks;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Threading;

public static class CADImporter
{
    /// <summary>
    /// Read only by Init, so it must be set before the first Import; later changes are read again
    /// only after an activation that threw.
    /// </summary>
    public static string ConverterLicense = "";

    /// <summary>
    /// Set to true before activation runs and reset only when activation throws, so a plain false
    /// result from Activate is not retried on later imports.
    /// </summary>
    private static bool initialized = false;
    private static bool hasValidLicense = false;


    /// <summary>
    /// Passed unchanged to SetScaleFactor on every object factory this class creates.
    /// </summary>
    private const float scaleFactor = 1;


    /// <summary>
    /// Returns at once; the Deferred is settled later through the dispatcher, except for a missing
    /// file, which is rejected synchronously on the caller's thread.
    /// </summary>
    public static void Import(string path, Deferred<GameObject> deferred, bool importMetadata = false)
    {
        if (!System.IO.File.Exists(path))
        {
            deferred.Reject(new System.IO.FileNotFoundException("File not found", path));
            return;
        }

        // Init runs on the caller's thread before the worker starts, so the PATH update and
        // licence activation come before any reading.
        if (!initialized)
            Init();

        // One observer per import serves both the read stage and the factory stage.
        var progressObserver = new CADImportProgressObserver(deferred);

        // The read blocks, so it runs on its own thread; the calling thread returns without
        // waiting.
        new Thread(() => ImportAsync(path, importMetadata, progressObserver, deferred)).Start();
    }

    private static void Init()
    {
        initialized = true;
        CadExchangerSystemEnvironmentUpdater.UpdateSystemEnvironment();

        try
        {
            hasValidLicense = evdarex.LicenseManager.Activate(ConverterLicense);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            hasValidLicense = false;
            // Clearing this lets the next Import call Init again.
            initialized = false;
        }
        // This message is also logged after an exception has already been logged above.
        if (!hasValidLicense)
            Debug.LogError("Failed to activate CAD Exchanger license");
    }

    /// <summary>
    /// Runs entirely on the worker thread and blocks until Read finishes; the progress status is
    /// disposed when this returns, which on success is before the posted instantiation runs.
    /// </summary>
    private static void ImportAsync(
        string path, bool importMetadata, CADImportProgressObserver progressObserver, Deferred<GameObject> deferred
    )
    {
        var modelReader = new evdarex.ModelData_ModelReader();
        // This calls the bool extension defined below, which registers parameters for every listed
        // format.
        modelReader.SetReaderParameters(importMetadata);

        var modelData = new evdarex.ModelData_Model();

        using (var progressStatus = new evdarex.Base_ProgressStatus())
        {
            if (!LoadCadModel(path, progressObserver, progressStatus, modelReader, modelData))
            {
                OnImportFailed(path, deferred, progressStatus, progressObserver);
                return;
            }

            OnImportSuccess(importMetadata, deferred, progressStatus, progressObserver, modelData);
        }
    }

    private static bool LoadCadModel(
        string path, CADImportProgressObserver progressObserver, evdarex.Base_ProgressStatus progressStatus,
        evdarex.ModelData_ModelReader modelReader, evdarex.ModelData_Model modelData
    )
    {
        progressObserver.Message = "Importing CAD file";
        // Called on the worker thread, which is the thread that then runs Read.
        progressObserver.SetNotifyingThread();
        progressStatus.Register(progressObserver);
        modelReader.SetProgressStatus(progressStatus);

        // The bool from Read alone chooses between the failure and success paths.
        return modelReader.Read(new evdarex.Base_UTF16String(path), modelData);
    }

    private static void OnImportFailed(
        string path, Deferred<GameObject> deferred, evdarex.Base_ProgressStatus progressStatus,
        CADImportProgressObserver progressObserver
    )
    {
        // The observer is detached before Cancel, so it is no longer registered with this status
        // when the status is cancelled.
        progressStatus.Unregister(progressObserver);
        progressStatus.Cancel();

        // Posted so that rejection, like resolution, happens on the dispatcher rather than on the
        // worker thread.
        Dispatcher.Current.BeginInvoke(() => deferred.Reject(new System.IO.FileLoadException("Failed to import CAD file", path)));
    }

    private static void OnImportSuccess(
        bool importMetadata, Deferred<GameObject> deferred, evdarex.Base_ProgressStatus progressStatus,
        CADImportProgressObserver progressObserver, evdarex.ModelData_Model modelData
    )
    {
        // Detaching here stops the read stage's status from notifying the observer before the same
        // observer is handed to the factory.
        progressStatus.Unregister(progressObserver);
        // modelData is captured by the lambda, so it outlives the using block; the worker thread
        // ends once this is queued.
        Dispatcher.Current.BeginInvoke(() => InstantiateGameObjects(importMetadata, deferred, progressObserver, modelData));
    }

    private static void InstantiateGameObjects(
        bool importMetadata, Deferred<GameObject> deferred, CADImportProgressObserver progressObserver,
        evdarex.ModelData_Model modelData
    )
    {
        var gameObjectFactory = new evdarex.Unity_ObjectFactory();

        SetGameObjectFactoryParameters(importMetadata, gameObjectFactory);
        // From here on, progress reports carry the label "Processing Imported Model" instead of
        // "Importing CAD file".
        SetGameObjectFactoryProgressObserver(progressObserver, gameObjectFactory);

        CreateGameObjectsFromLoadedCad(deferred, modelData, gameObjectFactory);
    }

    private static void CreateGameObjectsFromLoadedCad(
        Deferred<GameObject> deferred, evdarex.ModelData_Model modelData, evdarex.Unity_ObjectFactory gameObjectFactory
    )
    {
        // The model's own name becomes the name passed to the factory for the created root object.
        var name = modelData.Name().ToString();
        gameObjectFactory.CreateAsync(modelData, name, OnGameObjectsCreated(deferred));
    }

    private static evdarex.Unity_ObjectFactory.AsyncEndCallback OnGameObjectsCreated(Deferred<GameObject> deferred)
    {
        // The callback does not run CorrectMeshes directly but posts it, so it runs as a queued
        // dispatcher task whichever thread invokes the callback; the returned UniTask is not
        // awaited.
        return (gameObject) =>
        {
            Dispatcher.Current.BeginInvoke(() => CorrectMeshes(deferred, gameObject));
        };
    }

    /// <summary>
    /// Each mesh is a child of it's MeshRenderer.
    /// Move them up to the parent, so that the MeshRenderer is the parent of the mesh.
    /// </summary>
    private static async UniTask CorrectMeshes(Deferred<GameObject> deferred, GameObject gameObject)
    {
        // Passing true includes renderers on inactive objects.
        var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);

        foreach (var meshRenderer in meshRenderers)
        {
            MoveMeshRendererToParent(meshRenderer);
        }
        // Object.Destroy is deferred to the end of the frame, so waiting one player-loop step lets
        // the removed children be gone before callers receive the object.
        await UniTask.Yield();

        deferred.Resolve(gameObject);
    }

    /// <summary>
    /// The renderer's transform must have a parent. If that parent already has a MeshRenderer,
    /// nothing happens and the child stays.
    /// </summary>
    private static void MoveMeshRendererToParent(MeshRenderer renderer)
    {
        var parent = renderer.transform.parent.gameObject;
        if (parent.TryGetComponent(out MeshRenderer _))
            return;

        var newRenderer = parent.AddComponent<MeshRenderer>();
        // Materials and mesh are shared references, not copies.
        newRenderer.sharedMaterials = renderer.sharedMaterials;

        if (renderer.TryGetComponent(out MeshFilter filter))
        {
            var newFilter = parent.AddComponent<MeshFilter>();
            newFilter.sharedMesh = filter.sharedMesh;        
        }

        //copy mesh collider
        if (renderer.TryGetComponent(out MeshCollider collider))
        {
            var newCollider = parent.AddComponent<MeshCollider>();
            newCollider.sharedMesh = collider.sharedMesh;
            newCollider.sharedMaterial = collider.sharedMaterial;
            newCollider.convex = collider.convex;
            newCollider.contactOffset = collider.contactOffset;
            newCollider.cookingOptions = collider.cookingOptions;
        }

        //keep the other children where they are
        var siblings = new List<(Transform transform, Vector3 position, Quaternion rotation)>();
        foreach (Transform child in parent.transform)
        {
            if (child != renderer.transform)
            {
                siblings.Add((child, child.position, child.rotation));
            }
        }

        //move child up
        parent.transform.localPosition += parent.transform.localRotation * Vector3.Scale(parent.transform.localScale, renderer.transform.localPosition);
        // The child's local rotation is composed onto the parent's, so the parent takes the
        // child's world orientation.
        parent.transform.localRotation *= renderer.transform.localRotation;

        foreach (var sibling in siblings)
        {
            // This restores each sibling's world pose, so only their local transforms change.
            sibling.transform.SetPositionAndRotation(sibling.position, sibling.rotation);
        }

        //destroy old mesh renderer
        UnityEngine.Object.Destroy(renderer.gameObject);
    }

    private static void SetGameObjectFactoryProgressObserver(
        CADImportProgressObserver progressObserver,
        evdarex.Unity_ObjectFactory gameObjectFactory
    )
    {
        progressObserver.Message = "Processing Imported Model";
        progressObserver.SetNotifyingThread();
        gameObjectFactory.SetProgressStatusObserver(progressObserver);
    }

    private static void SetGameObjectFactoryParameters(
        bool importMetadata, evdarex.Unity_ObjectFactory gameObjectFactory
    )
    {
        // Every import uses coarse mesh quality with optimisation on; PMI import follows
        // importMetadata.
        gameObjectFactory.Parameters().SetScaleFactor(scaleFactor);
        gameObjectFactory.Parameters().SetMeshOptimization(true);
        gameObjectFactory.Parameters().SetMeshQuality(evdarex.MeshQuality.Coarse);
        gameObjectFactory.Parameters().SetImportPMI(importMetadata);
    }

    /// <summary>
    /// Gives the same PMI setting to each listed format, and delayed conversion is off for all of
    /// them.
    /// </summary>
    private static void SetReaderParameters(this evdarex.ModelData_ModelReader modelReader, bool importMetadata)
    {
        modelReader
            .AddParameters<evdarex.X3DPDF_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.A3DS_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.DS3DXML_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.ACIS_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.INV_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.BRep_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.CAT_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.Collada_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.Creo_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.DWG_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.DXF_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.FBX_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.GLTF_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.IFC_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.IGES_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.JT_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.NX_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.OBJ_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.PLY_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.PRC_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.Para_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.Rhino_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.SLDE_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.SLD_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.STEP_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.STL_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.U3D_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.VRML_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.X3D_ReaderParameters>(importMetadata)
            .AddParameters<evdarex.X3MF_ReaderParameters>(importMetadata);
    }

    private static evdarex.ModelData_ModelReader AddParameters<T>(this evdarex.ModelData_ModelReader reader, bool importMetadata) where T : evdarex.Base_ReaderParameters, new()
    {
        // Here an instance method of the reader takes a Base_ReaderParameters, not this bool
        // extension, so the call does not recurse.
        reader.SetReaderParameters(CreateReaderParameters<T>(importMetadata));
        return reader;
    }

    private static T CreateReaderParameters<T>(bool importMetadata) where T : evdarex.Base_ReaderParameters, new()
    {
        var parameters = new T();
        parameters.SetReadPMI(importMetadata);
        parameters.SetDelayedConversion(false);
        return parameters;
    }
}
