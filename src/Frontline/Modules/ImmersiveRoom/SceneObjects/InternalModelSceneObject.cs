/*
 * Spawns a prefab that Addressables loads by its key, as a child of this scene object. OnInit
 * starts the asynchronous load. The completion callback instantiates the result at the parent's
 * origin with zero rotation and applies the host's layer to it. OnDestroy releases the load
 * handle.
 */
using System;
using Teldazo.Data.ImmersiveRoom;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Frontline.Modules.ImmersiveRoom.SceneObjects
{
    [Serializable]
    public class InternalModelSceneObjectData : SceneObjectData<InternalModelSceneObjectData>
    {
        public string InternalModelIdentifier;
        
        protected override string AddressableName => "Internal Model Scene Object";
    }
    
    public class InternalModelSceneObject : SceneObject<InternalModelSceneObjectData>
    {
        private GameObject model;
        private AnimationClip[] ModelAnimationClips;
        
        private AsyncOperationHandle<GameObject> loadModelHandle;
        
        protected override void OnInit(InternalModelSceneObjectData data)
        {
            // A model that already exists means an earlier load completed, so init does not load
            // again.
            if (model)
                return;
            
            loadModelHandle = Addressables.LoadAssetAsync<GameObject>(data.InternalModelIdentifier);
            loadModelHandle.Completed += OnLoadingAddressableCompleted;
        }
        
        private void OnLoadingAddressableCompleted(AsyncOperationHandle<GameObject> handle)
        {
            // A load that did not succeed returns here without creating a model or logging.
            if (handle.Status != AsyncOperationStatus.Succeeded)
                return;
            
            try
            {
                model = Instantiate(handle.Result, transform);
                model.transform.localPosition = Vector3.zero;
                model.transform.localEulerAngles = Vector3.zero;
                model.SetActive(true);

               // Done after the model is parented and active, passing this object's layer and the
               // new model to the shared helper.
               StaticFunctions.ChangeChildLayers(gameObject.layer, model);
            }
            catch (Exception)
            {
                Debug.LogError("Failed to create item");
                // If instantiating or placing the model throws, the whole scene object is
                // destroyed rather than left empty.
                Destroy(gameObject);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releasing the handle lets Addressables drop its hold on the prefab asset. The
            // instantiated model is a child and is destroyed with this object.
            Addressables.Release(loadModelHandle);
        }
    }
}
