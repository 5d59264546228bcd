/*
 * Keeps a static registry that maps scene object identifiers to their live SceneObject components
 * and to the Addressables handles that instantiated them, and raises events when objects are added
 * or deleted. Each record is applied through OnDataReceived. A registered component is
 * re-initialised with the record, while an unknown identifier starts an asynchronous instantiation
 * whose completion parents, registers and initialises the new object. Sync applies a record
 * locally before publishing it, and Delete is a Sync with the deleted flag set.
 */
using System;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Runtime.JsonUtils;
using Newtonsoft.Json;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;
using TMPro;

namespace Teldazo.Data.ImmersiveRoom
{
    [Serializable]
    public abstract class SceneObjectData : IPersistentSyncData, ISyncData
    {
        #region Static Api


        /// <summary>
        /// Holds live components by identifier; an entry appears only once an instantiation
        /// completes, so a lookup made while loading finds nothing.
        /// </summary>
        private static readonly Dictionary<string, SceneObject> sceneObjects =
            new Dictionary<string, SceneObject>();

        /// <summary>
        /// Kept so RemoveSceneObject and ClearDictionaries can release the instantiated objects.
        /// </summary>
        private static readonly Dictionary<string, AsyncOperationHandle<GameObject>> addressableHandles =
            new Dictionary<string, AsyncOperationHandle<GameObject>>();

        public static event Action<SceneObjectData> OnSceneObjectAdded;

        public static event Action<string> OnSceneObjectDeleted;

        public string EditByDeviceGuid { get; set; }

        public static void SetSceneObject(string identifier, SceneObject sceneObject)
        {
            sceneObjects[identifier] = sceneObject;
        }

        public static Option<SceneObject> GetSceneObject(string identifier)
        {
            return sceneObjects.LookUp(identifier);
        }

        public static void RemoveSceneObject(string identifier)
        {
            // Raised before the handle is released and the entries are removed, so listeners can
            // still look up the object.
            OnSceneObjectDeleted?.Invoke(identifier);

            //delete the gameobject from the immersive room
            addressableHandles.LookUp(identifier)
                .Do(Addressables.Release);

            // An unknown identifier is harmless here, since Dictionary.Remove simply returns
            // false.
            sceneObjects.Remove(identifier);
            addressableHandles.Remove(identifier);
        }

        public static AsyncOperationHandle<GameObject> AddSceneObjectHandle(string identifier,
            AsyncOperationHandle<GameObject> handle)
        {
            // A second handle for the same identifier replaces the stored one.
            addressableHandles[identifier] = handle;

            return handle;
        }

        public static void ClearDictionaries()
        {
            foreach (AsyncOperationHandle<GameObject> handle in addressableHandles.Values)
            {
                // Each release is guarded on its own, so one failing handle does not stop the rest
                // or the clearing below.
                try
                {
                    Addressables.Release(handle);
                }
                catch (Exception e)
                {
                    Debug.LogWarning(e);
                }
            }

            sceneObjects.Clear();
            addressableHandles.Clear();
        }

        protected static void InvokeOnSceneObjectAdded(SceneObjectData data)
        {
            OnSceneObjectAdded?.Invoke(data);
        }

        #endregion

        #region IPersistentData Impl

        public abstract void OnDataReceived();
        #endregion

        #region Scene object state

        public abstract string ImmersiveRoomId { get; set; }
        public abstract string SceneObjectIdentifier { get; set; }
        public abstract DateTime LastUpdate { get; set; }

        public abstract bool IsExtracting { get; set; }
        public abstract bool IsDeleted { get; set; }

        public abstract Vector3 LocalPosition { get; set; }
        public abstract Vector3 LocalEulerAngles { get; set; }
        public abstract Vector3 Scale { get; set; }
        
        public abstract void SetLockState(bool isLocked);

        public abstract void Sync();

        public abstract void Delete();

        public abstract bool WasLocallyCreated { get; set; }

        #endregion
    }

    public abstract class SceneObjectData<T> : SceneObjectData
        where T : SceneObjectData<T>
    {
        #region Api

        /// <summary>
        /// Key of the global Transform variable that newly loaded objects are parented under.
        /// </summary>
        private const string immersiveRoomRootTransform = "Immersive Room Root Transform";

        /// <summary>
        /// Static in a generic type, so each concrete record type has its own dictionary; it tracks
        /// instantiations still in flight so that repeated records for one identifier do not start
        /// a second load.
        /// </summary>
        private static readonly Dictionary<string, AsyncOperationHandle<GameObject>> loadingHandles =
            new Dictionary<string, AsyncOperationHandle<GameObject>>();
        protected abstract string AddressableName { get; }

        public override string ImmersiveRoomId { get; set; }
        public string Name { get; set; }

        public override DateTime LastUpdate { get; set; }
        public AppUserShort AddedBy { get; set; }
        /// <summary>
        /// Each new record gets a fresh GUID; deserialising JSON that carries an identifier
        /// overwrites it.
        /// </summary>
        public override string SceneObjectIdentifier { get; set; } = Guid.NewGuid().ToString();

        public override bool IsExtracting { get; set; }
        public override bool IsDeleted { get; set; }

        /// <summary>
        /// Not serialised, so copies received from others read false and are not repositioned in
        /// front of the camera.
        /// </summary>
        [JsonIgnore]
        public override bool WasLocallyCreated { get; set; }

        [JsonConverter(typeof(Vector3Converter))]
        public override Vector3 LocalPosition { get; set; }

        [JsonConverter(typeof(Vector3Converter))]
        public override Vector3 LocalEulerAngles { get; set; }

        [JsonConverter(typeof(Vector3Converter))]
        public override Vector3 Scale { get; set; }
        public override void Delete()
        {
            // The flag is set before syncing, so both the local apply and the published record
            // treat the object as removed.
            IsDeleted = true;
            Sync();
        }
        public override void Sync()
        {
            // Applies the record to the local scene first, then publishes it; if the named event
            // is not registered, nothing is published.
            OnDataReceived();

            GlobalScriptableData.GetScriptableEventInvoker<ISyncData>("Sync Local Data Event")
                .Do(invoker => invoker.Invoke(this));
        }

        public override void OnDataReceived()
        {
            // The path depends on whether a component is registered: a record arriving again after
            // its first load has completed takes the update path.
            SceneObjectData.GetSceneObject(SceneObjectIdentifier)
                .Select(sceneObject => sceneObject as SceneObject<T>)
                .Match(UpdateSceneObject, CreateNewSceneObject);
        }

        private void UpdateSceneObject(SceneObject<T> sceneObject)
        {
            sceneObject.Init(this as T);

            // The component is initialised even for a deleted record, which is then unregistered
            // and its handle released.
            if (IsDeleted)
            {
                SceneObjectData.RemoveSceneObject(SceneObjectIdentifier);
            }
        }

        private void CreateNewSceneObject()
        {
            // A load still in progress takes this record too, so it is applied, or the object
            // removed, once the load completes.
            if (loadingHandles.TryGetValue(SceneObjectIdentifier, out AsyncOperationHandle<GameObject> loading) &&
                loading.IsValid() && !loading.IsDone)
            {
                // A deleted record removes the object once loading ends; otherwise this record's
                // values are applied when loading completes.
                if (IsDeleted)
                {
                    loading.Completed += _ => SceneObjectData.RemoveSceneObject(SceneObjectIdentifier);
                }
                else
                {
                    loading.Completed += OnLoadingAddressableCompleted;
                }

                return;
            }

            if (IsDeleted)
            {
                return;
            }

            // Fires before instantiation starts, so listeners get the record while no component
            // exists yet.
            InvokeOnSceneObjectAdded(this);

            // Arguments: no parent, not placed in world space, and the handle tracks the instance
            // for Addressables.Release.
            AsyncOperationHandle<GameObject> loadingGameObjectHandle =
                Addressables.InstantiateAsync(AddressableName, null, false, true);

            SceneObjectData.AddSceneObjectHandle(SceneObjectIdentifier, loadingGameObjectHandle);
            loadingHandles[SceneObjectIdentifier] = loadingGameObjectHandle;

            loadingGameObjectHandle.Completed += OnLoadingAddressableCompleted;
        }

        private void OnLoadingAddressableCompleted(AsyncOperationHandle<GameObject> handle)
        {
            // A load that did not succeed registers no component, but its handle stays in both
            // dictionaries.
            if (handle.Status != AsyncOperationStatus.Succeeded)
            {
                return;
            }

            try //guards against null reference errors while setting up the loaded object
            {
                GameObject newItemGameObject = handle.Result;
                
                // Parenting is skipped when the root variable is absent.
                GlobalScriptableData.GetScriptableVariable<Transform>(immersiveRoomRootTransform)
                    .Select(root => root.Value)
                    .Do(newItemGameObject.transform.SetParent);
                
                SceneObject<T> sceneObject = newItemGameObject.GetComponent<SceneObject<T>>();

                SceneObjectData.SetSceneObject(SceneObjectIdentifier, sceneObject);

                // Only the creating client chooses a placement, then copies the resulting
                // transform into the record so the next Sync shares it.
                if (WasLocallyCreated)
                {
                    SetInitialPosition(newItemGameObject);

                    LocalPosition = sceneObject.transform.localPosition;
                    LocalEulerAngles = sceneObject.transform.localEulerAngles;
                    Scale = sceneObject.transform.localScale;
                }

                // Runs for every successful load, handing the component the record with any
                // placement copied above.
                sceneObject.Init(this as T);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private static void SetInitialPosition(GameObject newItemGameObject)
        {
            Option<ScriptableVariable<Transform>> mainCamera =
                GlobalScriptableData.GetScriptableVariable<Transform>("Immersive Room Main Camera");

            // Placement is skipped when the camera variable is missing or holds no Transform.
            if (mainCamera == Option<ScriptableVariable<Transform>>.None ||
                mainCamera.Reduce((Func<ScriptableVariable<Transform>>)null).Value == null)
            {
                return;
            }

            mainCamera.Do(variable => { newItemGameObject.transform.LookAt(variable.Value); });

            // Keeps only the yaw, so the object stays upright after looking at the camera.
            newItemGameObject.transform.eulerAngles =
                new Vector3(0, newItemGameObject.transform.eulerAngles.y, 0);

            // Turns the object half a revolution about its own up axis, so its forward axis now
            // points away from the camera.
            newItemGameObject.transform.Rotate(new Vector3(0, 180, 0), Space.Self);

            mainCamera.Do(variable =>
            {
                // Places it two units along the camera's forward axis in camera space; for
                // example, a camera at the origin facing +Z with unit scale puts the object at (0,
                // 0, 2).
                newItemGameObject.transform.position =
                    variable.Value.TransformPoint(2f * Vector3.forward);
            });
        }

        public override void SetLockState(bool state)
        {

        }

        #endregion
    }

    public class TextSceneObjectData : SceneObjectData<TextSceneObjectData>
    {
        /// <summary>
        /// Addressables key instantiated for text records.
        /// </summary>
        protected override string AddressableName => "Text Scene Object";

        public string Text;
        public float FontSize;

        /// <summary>
        /// The defaults give black text on a yellow background, aligned top left.
        /// </summary>
        [JsonConverter(typeof(ColorConverterSELVEVIK))]
        public Color TextColor = Color.black;

        [JsonConverter(typeof(ColorConverterSELVEVIK))]
        public Color BackgroundColor = Color.yellow;
        public TextAlignmentOptions textAlignment = TextAlignmentOptions.TopLeft;
    }
}
