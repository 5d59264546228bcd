/*
 * Moves object target items between the app and the server for the active workspace and model. A
 * request event fetches the published or unpublished list and downloads each item's two preview
 * images. Only after that does it raise the receive event and clear the loading flag. A save event
 * checks that every item has both images and uploads them so their file ids are written into the
 * items. It then posts the items and raises either the save-finished or save-failed event. Start
 * must run first to connect the listeners and build the JSON settings, which it also exposes
 * statically.
 */
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.Runtime.JsonUtils;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELVEVIK.Data.ObjectTarget;
using uPromise;
using Object = UnityEngine.Object;


public partial class ObjectTargetNetworkDataManager : MonoBehaviour
{

    #region Scriptable Events
	[Header("Scriptable Events")]
    [Header("Scriptable Events Listeners")]

	
    [SerializeField] private ScriptableEventListener<string> requestDataByObjectTargetItemEvent;
    [SerializeField] private ScriptableEventListener<List<ObjectTargetItem>> saveObjectTargetItemsEvent;
    
    [Header("Scriptable Events Invokers ")]
    [SerializeField] private ScriptableEventInvoker<List<ObjectTargetItem>> receiveNetworkDataEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinComponentSaveFinishedEvent;
    [SerializeField] private ScriptableEventInvoker digitalTwinSaveFailedEvent;
    #endregion

    #region Scriptable Variables
    
    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<string> activeDigitalTwinId;
    [SerializeField] private ScriptableVariable<bool> isEditingPartsCatalog;
    [SerializeField] private ScriptableVariable<bool> isShowUnpublished;
    [SerializeField] private ScriptableVariable<bool> isLoadingObjectTargetItems;
    #endregion
    
    
    private string activeWorkspace => ApplicationConfig.ActiveWorkspace;
    private string activeModelId => activeDigitalTwinId.Value;

    private JsonSerializerSettings _JsonSettings;

    /// <summary>
    /// Static copy of the instance settings for code that has no reference to this component; it is
    /// null until an instance has run Start, and each Start replaces it.
    /// </summary>
    public static JsonSerializerSettings NetworkJsonSettings;

    void Start()
    {
        InitializeEvents();
        InitializeSettings();
    }

    void InitializeSettings()
    {
        _JsonSettings = new JsonSerializerSettings();
        
        _JsonSettings.Converters.Add(new Texture2DConverter());
        _JsonSettings.Converters.Add(new Vector3Converter());
        // No NullValueHandling is set, so null members are written out, unlike the settings used
        // for local files.
        _JsonSettings.Formatting = Formatting.Indented;

        NetworkJsonSettings = _JsonSettings;
    }

    private void InitializeEvents()
    {
        requestDataByObjectTargetItemEvent.Connect(this, GetDataByModelId);
        saveObjectTargetItemsEvent.Connect(this, SaveObjectTargetData);
    }

    private void GetDataByModelId(string modelId)
    {
        // Set before the request starts and cleared on every outcome, either by the onFinish from
        // OnFetchingTargetsSuccess or in OnGetObjectTargetItemsDataFail.
        isLoadingObjectTargetItems.Value = true;
        
        // Either flag selects the unpublished list; otherwise only published items are fetched.
        if (isEditingPartsCatalog.Value || isShowUnpublished.Value)
        {
            GetUnpublishObjectTargetItemsData(activeWorkspace, modelId)
                .Then(OnFetchingTargetsSuccess())
                .Fail(OnGetObjectTargetItemsDataFail);
            return;
        }

        GetPublishObjectTargetItemsData(activeWorkspace, modelId)
            .Then(OnFetchingTargetsSuccess())
            .Fail(OnGetObjectTargetItemsDataFail);
    }

    private Action<List<ObjectTargetItem>> OnFetchingTargetsSuccess()
    {
        // Wraps the success handler so the loading flag is cleared only after all image downloads
        // have reported back, not when the list first arrives.
        return (items) => OnGetObjectTargetItemsDataSuccess(items, () => isLoadingObjectTargetItems.Value = false);
    }

    private void OnGetObjectTargetItemsDataSuccess(List<ObjectTargetItem> objectTargetItems, System.Action onFinish = null)
    {
        // Null and empty results end the load without raising the receive event, so listeners keep
        // whatever data they already have.
        if (objectTargetItems == null)
        {
            Debug.LogError($"{nameof(OnGetObjectTargetItemsDataSuccess)} get objectTargetItems is null");
            onFinish?.Invoke();
            return;
        }
        
        if (objectTargetItems.Count == 0)
        {
            Debug.LogWarning(
                $"{nameof(OnGetObjectTargetItemsDataSuccess)} get objectTargetItems.Count is 0, This is ok if all object target items are created in the SDK.");
            onFinish?.Invoke();
            return;
        }
        
        Debug.Log($"{nameof(OnGetObjectTargetItemsDataSuccess)} get objectTargetItems.Count:{objectTargetItems.Count}");

        int remainingOperations = objectTargetItems.Count * 2; // Two images (target and affected parts) per item
        
        if (remainingOperations == 0)
        {
            receiveNetworkDataEvent.Invoke(objectTargetItems);
            onFinish?.Invoke();
            return;
        }
        
        // All download callbacks share the captured counter. For example, 3 items start it at 6,
        // and each finished image decrements it. Whichever completion comes sixth raises the event
        // once, with every item's textures filled in.
        for (int i = 0; i < objectTargetItems.Count; i++)
        {
            DownloadObjectTargetPreviewImages(objectTargetItems[i], () =>
            {
                if (--remainingOperations == 0)
                {
                    receiveNetworkDataEvent.Invoke(objectTargetItems);
                    onFinish?.Invoke();
                }
            });
        }
    }


    private void OnGetObjectTargetItemsDataFail(object errObject)
    {
        Debug.LogError($"{nameof(OnGetObjectTargetItemsDataFail)}. Error:");
        Debug.LogError(errObject);

        // Cleared here directly because the wrapped onFinish runs only on the success path.
        isLoadingObjectTargetItems.Value = false;

    }

    #region Save Methods

    private void SaveObjectTargetData(List<ObjectTargetItem> upStreamDataListToSave)
    {
        // Invalid data skips all uploads and only raises the failure event.
        if (IsDataValidForSave(upStreamDataListToSave))
        {
            SetNetworkData(upStreamDataListToSave);
            return;
        }
        digitalTwinSaveFailedEvent.Invoke();
    }

    private bool IsDataValidForSave(List<ObjectTargetItem> upStreamDataListToSave)
    {
        // Both the target and the affected parts preview images are required, since each is
        // encoded with EncodeToPNG during upload.
        if (upStreamDataListToSave.Any(item => item.TargetPreviewImage == null || item.AffectedPartsPreviewImage == null))
        {
            ToastManager.Show("One or more Object Targets are missing target's shapes");
            return false;
        }
        // An empty list reaches this return, since Any finds no item without images.
        return true;
    }

    private void SetNetworkData(List<ObjectTargetItem> upStreamDataListToSave)
    {
        // Workspace and model are read once before the uploads start, so the post targets the same
        // model even if the active values change while uploading.
        var modelId = activeModelId;
        var workspaceId = activeWorkspace;

        // ToList calls UploadObjectTargetPreviewImages for every item at once, so all uploads are
        // issued before waiting on any of them.
        var uploadPromises = upStreamDataListToSave
            .Select(item => UploadObjectTargetPreviewImages(item))
            .ToList();

        // An empty list has nothing to upload and is posted straight away.
        if (!uploadPromises.Any())
        {
            SendDataToServer(upStreamDataListToSave, workspaceId, modelId);
            return;
        }

        var promisesArray = uploadPromises.ToArray();

        // The post waits for all uploads because each upload's Then writes the server file id into
        // the item's link field, and that field is sent with the items.
        Promise.All(promisesArray)
            .Then(() => SendDataToServer(upStreamDataListToSave, workspaceId, modelId))
            .Fail(OnSetNetworkDataFail);
    }

    private void SendDataToServer(List<ObjectTargetItem> upStreamDataListToSave, string workspaceId, string modelId)
    {
        // Failures from the uploads and from this post both end in OnSetNetworkDataFail, which
        // raises the save-failed event.
        PostObjectTargetItemsData(upStreamDataListToSave, workspaceId, modelId)
            .Then(OnSetNetworkDataSuccess)
            .Fail(OnSetNetworkDataFail);
    }

    private void OnSetNetworkDataSuccess(object resObject)
    {
        Debug.Log($"{nameof(OnSetNetworkDataSuccess)}");
        Debug.Log($"{resObject}");
        
        // Raised only after the post succeeds, not after the image uploads alone.
        digitalTwinComponentSaveFinishedEvent.Invoke();
    }

    private void OnSetNetworkDataFail(object errObject)
    {
        Debug.LogError($"{nameof(OnSetNetworkDataFail)} get {errObject}");
        Debug.LogError(errObject);

        digitalTwinSaveFailedEvent.Invoke();
    }
    #endregion
    
    public static Promise<List<ObjectTargetItem>> GetPublishObjectTargetItemsData(string workspaceId, string modelID)
    {
        // The two getters differ only in the status string passed to GetObjectTargetItemsData.
        return GetObjectTargetItemsData(workspaceId, modelID, "publish");
    }

    public static Promise<List<ObjectTargetItem>> GetUnpublishObjectTargetItemsData(string workspaceId, string modelID)
    {
        return GetObjectTargetItemsData(workspaceId, modelID, "un_publish");
    }


	/// <summary>
	/// Uploads the preview images of an object target item to the server.
	/// </summary>
	/// <param name="objectTargetItem">The object target item containing the preview images.</param>
	/// <returns>
	/// A promise that resolves when both the target preview image and the affected parts preview image are uploaded.
	/// </returns>
    public Promise<object[]> UploadObjectTargetPreviewImages(ObjectTargetItem objectTargetItem, System.Action saveAction = null)
    {
        return Promise.All(UploadTargetPreviewImages(objectTargetItem), UploadAffectedPartsPreviewImages(objectTargetItem));
    }

    private Promise<FileSchema> UploadTargetPreviewImages(ObjectTargetItem objectTargetItem)
    {
        // The file name is the item id plus a fixed suffix, so id 42 gives
        // 42_TargetPreviewImage.png; the texture is encoded to PNG bytes before sending.
        string filename = objectTargetItem.ObjectTargetItemId + "_TargetPreviewImage";
        
        return NetworkManager.SendFileToServer(objectTargetItem.TargetPreviewImage.EncodeToPNG(), filename + ".png").Then(FileSchema =>
        {
            // Stores the server's file id in the link field, which the posted item data then
            // carries.
            objectTargetItem.TargetPreviewImageLink = FileSchema.FileId;
        }).Fail(Debug.LogError);
    }
    
    private Promise<FileSchema> UploadAffectedPartsPreviewImages(ObjectTargetItem objectTargetItem)
    {
        string filename = objectTargetItem.ObjectTargetItemId + "_AffectedPartsPreviewImage";
        
        // Same scheme as the target image, using the affected parts suffix and link field.
        return NetworkManager.SendFileToServer(objectTargetItem.AffectedPartsPreviewImage.EncodeToPNG(), filename + ".png").Then(FileSchema =>
        {
            objectTargetItem.AffectedPartsPreviewImageLink = FileSchema.FileId;
        }).Fail(Debug.LogError);
    }

    
    /// <summary>
    /// Downloads both the target preview image and the affected parts preview image for the given object target item.
    /// </summary>
    /// <param name="objectTargetItem">The ObjectTargetItem to download the preview images for.</param>
    /// <param name="onComplete">Action that is invoked once for each preview image when it has been downloaded.</param>
    public static void DownloadObjectTargetPreviewImages(ObjectTargetItem objectTargetItem, Action onComplete)
    {
        // onComplete fires twice per call, once for each image, which is why callers count two
        // completions per item.
        DownloadTargetPreviewImages(objectTargetItem, onComplete);
        DownloadAffectedPartsPreviewImages(objectTargetItem, onComplete);
    }

    public static void DownloadObjectTargetPreviewImagesWithCallback(ObjectTargetItem objectTargetItem, Action callback)
    {
        // Counts down from two so the callback runs once, after whichever of the two images
        // finishes last.
        int remainingOperations = 2; 

        DownloadTargetPreviewImages(objectTargetItem, () =>
        {
            if (--remainingOperations == 0) callback();
        });

        DownloadAffectedPartsPreviewImages(objectTargetItem, () =>
        {
            if (--remainingOperations == 0) callback();
        });
    }
    
    /// <summary>
    /// Downloads the target preview image for an object target item.
    /// </summary>
    /// <param name="objectTargetItem">The object target item to download the target preview image for.</param>
    /// <param name="onComplete">The action to be invoked when the download is complete.</param>
    private static void DownloadTargetPreviewImages(ObjectTargetItem objectTargetItem, Action onComplete)
    {
        // A null item still calls onComplete, so the callers' counters can reach zero.
        if(objectTargetItem == null)
        {
            onComplete.Invoke();
            return;
        }
        
        var link = objectTargetItem.TargetPreviewImageLink;
        
        if (link == null)
        {
            Debug.LogError("TargetPreviewImageLink is null");
            
            // A 1x1 placeholder keeps the texture non-null, so the item later passes
            // IsDataValidForSave.
            objectTargetItem.TargetPreviewImage = new Texture2D(1, 1);
            onComplete.Invoke();
            
            return;
        }
            
        if(!ObjectTargetItem.IsValidUrl(link))
        {
            Debug.LogError("TargetPreviewImageLink is not a valid url");
            
            // Clears the unusable link to an empty string so it is not kept on the item.
            objectTargetItem.TargetPreviewImageLink = "";
            objectTargetItem.TargetPreviewImage = new Texture2D(1, 1);
            onComplete.Invoke();
            
            return;
        }

        // The success and failure callbacks each call onComplete once, matching the single call in
        // each early return; the image is requested at resolution 512 with caching on.
        Functions.LoadImageFromUrl(link, result =>
        {
            objectTargetItem.TargetPreviewImage = result.Item1.texture;
            
            onComplete.Invoke();
            
        }, () => { objectTargetItem.TargetPreviewImage = new Texture2D(1, 1); onComplete.Invoke(); }, resolution: 512, isCached:true);
    }

    /// <summary>
    /// Downloads the affected parts preview image for a given object target item.
    /// </summary>
    /// <param name="objectTargetItem">The object target item.</param>
    /// <param name="onComplete">The action to be called when the download is complete.</param>
    private static void DownloadAffectedPartsPreviewImages(ObjectTargetItem objectTargetItem, Action onComplete)
    {
        // Mirrors DownloadTargetPreviewImages for the affected parts image, with the same
        // placeholder and one onComplete call per outcome.
        if(objectTargetItem == null)
        {
            onComplete.Invoke();
            return;
        }

        var link = objectTargetItem.AffectedPartsPreviewImageLink;

        
        if (link == null)
        {
            Debug.LogError("AffectedPartsPreviewImageLink is null");
            
            objectTargetItem.AffectedPartsPreviewImage = new Texture2D(1, 1);
            onComplete.Invoke();
            
            return;
        }
        
        if(!ObjectTargetItem.IsValidUrl(link))
        {
            Debug.LogError("AffectedPartsPreviewImageLink is not a valid url");
            
            objectTargetItem.AffectedPartsPreviewImageLink = "";
            objectTargetItem.AffectedPartsPreviewImage = new Texture2D(1, 1);
            onComplete.Invoke();
            
            return;
        }

        Functions.LoadImageFromUrl(link, result =>
        {
            objectTargetItem.AffectedPartsPreviewImage = result.Item1.texture;
            
            onComplete.Invoke();
            
        }, () => { objectTargetItem.AffectedPartsPreviewImage = new Texture2D(1, 1); onComplete.Invoke(); }, resolution: 512, isCached:true);
    }
}
