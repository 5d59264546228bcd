/*
 * Keeps the shared list of media library entries and turns user choices into synced scene objects.
 * The list is filled from Addressables labelled "Scene Object Thumbnail" and from the scene's
 * UIData items when the digital twin opens. Thumbnail clicks create 3D objects, and picked files
 * are uploaded and become PDF, image or video objects. When a 3D object appears, a copy of its
 * library entry is added as a used tool, and it is removed when that object is deleted.
 * loadedItemsCount and isLoadingAddressables make that matching wait until the asset loads finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BestHTTP;
using Frontline;
using Teldazo.Data.ImmersiveRoom;
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.Dispatcher;
using MaterialUI;
using Newtonsoft.Json.Linq;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.UI;
using uPromise;
using File = System.IO.File;
using SELVEVIK.NetworkManager;

public class MediaLibraryController : MonoBehaviour
{
    /// <summary>
    /// Size limit in bytes, 500,000,000. Only files strictly larger than this are rejected, so a
    /// file of exactly this size is still uploaded.
    /// </summary>
    private const long MAX_FILE_SIZE = 500_000_000;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<List<ThreeDMediaData>> threeDMediaDataList;
    [SerializeField] private ScriptableVariable<bool> isEditingMediaObject;
    [SerializeField] private ScriptableVariable<SceneObjectData> selectedSceneObject;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<bool> isAnimationBuilderOpen;
    [SerializeField] private ScriptableVariable<bool> isUploading;
    
    [Header("Scriptable Event")]
    [SerializeField] private ScriptableEventInvoker<float> uploadingProgressEvent;
    [SerializeField] private ScriptableEventListener addNewMediaToImmersiveRoomEvent;
    [SerializeField] private ScriptableEventListener<ThreeDMediaData> onSceneObjectThumbnailClickedEvent;
    [SerializeField] private ScriptableEventListener<ThreeDMediaData> onSceneObjectThumbnailDeleteEvent;
    [SerializeField] private ScriptableEventListener<string, string> createAddressable3DSceneObjectEvent;
    [SerializeField] private ScriptableEventListener onExitDigitalTwin;
    [SerializeField] private ScriptableEventInvoker<ISyncData> syncLocalDataEvent;
    [SerializeField] private ScriptableEventListener<ThreeDMediaData> onDeleteToolConfirmEvent;
    [SerializeField] private ScriptableEventListener resetToolsEvent;
    [SerializeField] private ScriptableEventInvoker setOffEditToolPositionStateEvent;

    /// <summary>
    /// Set to the number of thumbnail locations found, then counted down once per finished load.
    /// The load phase ends when it reaches zero.
    /// </summary>
    private int loadedItemsCount;
    /// <summary>
    /// True from the start of PopulateMediaDataList until every load has finished.
    /// OnSceneObjectAddedRoutine waits on this flag.
    /// </summary>
    private bool isLoadingAddressables;
    /// <summary>
    /// Keeps the asset handles so the loaded thumbnails can be released on digital twin exit or
    /// before a reload.
    /// </summary>
    private List<AsyncOperationHandle<ThreeDMediaData>> loadThumbnailsHandles = new List<AsyncOperationHandle<ThreeDMediaData>>();
    
    /// <summary>
    /// Extensions are listed without the dot and in lower case, to match the form OnFileSelected
    /// derives. They feed both the desktop picker filters and the type dispatch.
    /// </summary>
    private readonly string[] supportedDocumentsTypes = {"pdf"};
    private readonly string[] supportedImagesTypes = {"png", "jpg", "jpeg", "bmp", "tiff", "tif"};
    private readonly string[] supportedVideosTypes = {"mp4"};
    
    private void Awake()
    {
        // The async load returns at its first await, so Awake carries on right away. It has
        // already replaced the list, so digital twin items loaded just below go into the new list.
        PopulateMediaDataList();
        OnDigitalTwinOpenChanged(isDigitalTwinOpen.Value);
        isUploading.Value = false;
        addNewMediaToImmersiveRoomEvent += AddNewMedia;
        onSceneObjectThumbnailClickedEvent += Create3DSceneObject;
        isDigitalTwinOpen.OnValueChanged += OnDigitalTwinOpenChanged;
        SceneObjectData.OnSceneObjectAdded += OnSceneObjectAdded;
        SceneObjectData.OnSceneObjectDeleted += OnSceneObjectDeleted;
        createAddressable3DSceneObjectEvent += CreateAddressable3DSceneObject;
        onExitDigitalTwin += OnExitDigitalTwin;
    }

    private void Start()
    {
        // Only one delete source is listened to, chosen by this flag. OnDestroy reads the same
        // flag to pick which one to unsubscribe.
        if (isAnimationBuilderOpen.Value)
        {
            onDeleteToolConfirmEvent += OnThumbnailDeleteClicked;
        }
        else
        {
            onSceneObjectThumbnailDeleteEvent += OnThumbnailDeleteClicked;
        }
        
        resetToolsEvent += OnResetTools;
    }
    
    private void OnDestroy()
    {
        threeDMediaDataList.Value.Clear();
        addNewMediaToImmersiveRoomEvent -= AddNewMedia;
        onSceneObjectThumbnailClickedEvent -= Create3DSceneObject;
        if (isAnimationBuilderOpen.Value)
        {
            onDeleteToolConfirmEvent -= OnThumbnailDeleteClicked;
        }
        else
        {
            onSceneObjectThumbnailDeleteEvent -= OnThumbnailDeleteClicked;
        }
        isDigitalTwinOpen.OnValueChanged -= OnDigitalTwinOpenChanged;
        SceneObjectData.OnSceneObjectAdded -= OnSceneObjectAdded;
        SceneObjectData.OnSceneObjectDeleted -= OnSceneObjectDeleted;
        createAddressable3DSceneObjectEvent -= CreateAddressable3DSceneObject;
        onExitDigitalTwin -= OnExitDigitalTwin;
        resetToolsEvent -= OnResetTools;
    }

    /// <summary>
    /// The &amp;&amp; short-circuits, so attachedSceneObjectGuid is only called on used entries,
    /// which are the only ones AddMediaToUsedTools gives that delegate.
    /// </summary>
    private Func<ThreeDMediaData, bool> IsUsedTool(string identifier)
    {
        return data => data.isUsed && (data.attachedSceneObjectGuid.Invoke() == identifier);
    }

    /// <summary>
    /// Yields null when no used entry is attached to the given identifier.
    /// </summary>
    private ThreeDMediaData GetUsedTool(string identifier)
    {
        return threeDMediaDataList.Value.FirstOrDefault(IsUsedTool(identifier));
    }
    
    private void OnSceneObjectDeleted(string identifier)
    {
        // Looks up the used entry attached to the deleted object and removes it from the list.
        Option.Some(identifier)
            .Select(GetUsedTool)
            .Do(RemoveToolFromList);
    }
    
    private void RemoveToolFromList(ThreeDMediaData data)
    {
        // The list is changed in place, and Notify then tells listeners of the change.
        threeDMediaDataList.Value.Remove(data);
        threeDMediaDataList.Notify();
    }

    private void OnExitDigitalTwin()
    {
        // Clearing after the release keeps PopulateMediaDataList from releasing the same handles a
        // second time.
        loadThumbnailsHandles.ForEach(Addressables.Release);
        loadThumbnailsHandles.Clear();
    }
    
    private void OnDigitalTwinOpenChanged(bool state)
    {
        if (state)
        {
            LoadDigitalTwinLibraryItems();
        }
    }

    private void LoadDigitalTwinLibraryItems()
    {
        UIData uiData = FindObjectOfType<UIData>();

        // Without a UIData in the scene, the list is left untouched.
        if (uiData == null) return;
        
        // Unused custom items from an earlier opening are dropped so reopening does not add them
        // twice. Used ones stay because scene objects still refer to them.
        threeDMediaDataList.Value.RemoveAll(data => data.category == MediaCategoryType.CustomItems && !data.isUsed);
        
        // Flattens the VirtualRoomLibItems of every ModelItemLibrary entry into one sequence.
        foreach (var virtualRoomItem in uiData.ModelItemLibrary.SelectMany(t => t.VirtualRoomLibItems))
        {
            ThreeDMediaData mediaData = ConvertToThreeDMediaData(virtualRoomItem);
            threeDMediaDataList.Value.Add(mediaData);
        }
        
        threeDMediaDataList.Notify();
    }

    private ThreeDMediaData ConvertToThreeDMediaData(VirtualRoomLibItem item)
    {
        ThreeDMediaData data = ScriptableObject.CreateInstance<ThreeDMediaData>();
        
        data.title = item.ItemName;
        data.thumbnailImage = item.ObjectImg;
        data.category = MediaCategoryType.CustomItems;
        data.customPrefab = item.ItemHolder;
        data.tags = new List<string>();
        
        // Deleting a custom item destroys its library GameObject and removes this entry from the
        // list.
        data.OnDelete += () =>
        {
            Destroy(item.gameObject);
            RemoveToolFromList(data);
        };
        
        return data;
    }

    private void OnThumbnailDeleteClicked(ThreeDMediaData threeDMediaData)
    {
        setOffEditToolPositionStateEvent.Invoke();
        // Entries without an OnDelete handler are left as they are.
        threeDMediaData.OnDelete?.Invoke();
    }

    private void OnResetTools()
    {
        // ToList takes a snapshot, because the loop removes entries from the same list, and
        // changing a List during foreach would throw. If an entry is already gone, Remove simply
        // returns false.
        foreach (var data in threeDMediaDataList.Value
                     .Where(data => data.isUsed)
                     .Where(data => data.attachedSceneObjectGuid.Invoke() != null)
                     .ToList())
        {
            data.OnDelete?.Invoke();
            threeDMediaDataList.Value.Remove(data);
        }
        
        threeDMediaDataList.Notify();
    }

    /// <summary>
    /// Releases earlier handles, replaces the list and starts one asset load per location.
    /// OnAddressableLoaded then handles each completion. Being async void, it is awaited by no
    /// caller.
    /// </summary>
    private async void PopulateMediaDataList()
    {
        loadThumbnailsHandles.ForEach(Addressables.Release);
        loadThumbnailsHandles.Clear();
        
        threeDMediaDataList.Value = new List<ThreeDMediaData>();
        
        var locationsLoadingHandle = Addressables.LoadResourceLocationsAsync("Scene Object Thumbnail");

        // Set before the await, so scene objects added during the location lookup also wait.
        isLoadingAddressables = true;
        
        var result = await locationsLoadingHandle.Task;
        
        // Counts down in OnAddressableLoaded; with zero locations nothing would decrement it, so
        // loading ends here at once.
        loadedItemsCount = result.Count;
        if (loadedItemsCount == 0)
        {
            isLoadingAddressables = false;
            threeDMediaDataList.Notify();
        }
        
        foreach (IResourceLocation location in result)
        {
            var loadingHandle = Addressables.LoadAssetAsync<ThreeDMediaData>(location);
            
            loadThumbnailsHandles.Add(loadingHandle);
            loadingHandle.Completed += OnAddressableLoaded;
        }
        
        // Only the location lookup handle is released here. The asset handles stay in
        // loadThumbnailsHandles.
        Addressables.Release(locationsLoadingHandle);
    }
    
    private void OnAddressableLoaded(AsyncOperationHandle<ThreeDMediaData> handle)
    {
        // Failed loads add nothing but still count down, so loading always ends. For example, with
        // 3 locations and one failure the count goes 3, 2, 1, 0, two entries are added, and Notify
        // runs once.
        if (handle.Status == AsyncOperationStatus.Succeeded)
        {
            // A copy is stored, so setting isUsed or delegates never touches the loaded asset.
            threeDMediaDataList.Value.Add(Instantiate(handle.Result));
        }

        loadedItemsCount--;

        if (loadedItemsCount == 0)
        {
            isLoadingAddressables = false;
            threeDMediaDataList.Notify();
        }   
    }

    private void AddNewMedia()
    {
        // A new pick is ignored while an upload is running.
        if(isUploading.Value) return;
        // Phones and tablets pick the file with the native picker.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SelectFileOnMobile();
            return;
        }
        
        // The first filter joins all eight extensions, in the order documents, images, videos.
        var extensionsFilter = new[]
        {
            new ExtensionFilter("All (*.*)",
                supportedDocumentsTypes
                    .Concat(supportedImagesTypes)
                    .Concat(supportedVideosTypes)
                    .ToArray()
            ),
            
            new ExtensionFilter("Images", supportedImagesTypes),
            new ExtensionFilter("Videos", supportedVideosTypes),
            new ExtensionFilter("Documents", supportedDocumentsTypes),
        };

        // The panel is opened from a thread-pool task. OnFileSelected uses Unity objects, so
        // CallSelectFileDispatcher posts it through Dispatcher.Current.
        System.Threading.Tasks.Task.Run(() =>
        {
            // false turns off multi-selection, so at most one path comes back.
            StandaloneFileBrowser.OpenFilePanelAsync("Select File", Application.dataPath, extensionsFilter,
                false, CallSelectFileDispatcher);
        });
    }

    private void SelectFileOnMobile()
    {
        string[] androidSelectableFileTypes = new[]
        {
            "application/pdf", "image/*", "video/mp4"
        };
        
        string[] iosSelectableFileTypes = new[]
        {
            "com.adobe.pdf", "public.image", "public.mpeg-4"
        };
        
        NativeFilePicker.PickFile(path =>
        {
            // A null path means no file was chosen.
            if (path != null)
            {
                OnFileSelected(new[]{path});
            }
        }, Application.platform == RuntimePlatform.Android ? androidSelectableFileTypes : iosSelectableFileTypes);
    }
    
    private void CallSelectFileDispatcher(string[] obj)
    {
        Dispatcher.Current.BeginInvoke(() =>
        {
           OnFileSelected(obj); 
        });
    }

    /// <summary>
    /// Only the first path is used. For example, "Photo.JPG" becomes "jpg" and goes to the image
    /// branch, while an unlisted extension is silently ignored.
    /// </summary>
    private void OnFileSelected(string[] links)
    {
        if (links == null || links.Length == 0 || string.IsNullOrEmpty(links[0]))
            return;

        var fileInfo = new FileInfo(links[0]);
        
        if (MAX_FILE_SIZE < fileInfo.Length)
        {
            ToastManager.Show($"File size is too big", null);
            return;
        }
        
        var extension = fileInfo.Extension.Replace(".", string.Empty).ToLower();
        if (supportedDocumentsTypes.Contains(extension))
        {
            // Each branch uploads the file, then builds its own kind of scene object. Finally
            // clears isUploading whether the upload succeeded or failed.
            UploadFile(fileInfo)
                .Then(CreateSceneObject(CreatePDFSceneObject))
                .Fail(OnFailToUploadFile)
                .Finally(() => isUploading.Value = false);
        }
        else if (supportedImagesTypes.Contains(extension))
        {
            UploadFile(fileInfo)
                .Then(CreateSceneObject(CreateImageSceneObject))
                .Fail(OnFailToUploadFile)
                .Finally(() => isUploading.Value = false);
        }
        else if (supportedVideosTypes.Contains(extension))
        {
            UploadFile(fileInfo)
                .Then(CreateSceneObject(CreateVideoSceneObject))
                .Fail(OnFailToUploadFile)
                .Finally(() => isUploading.Value = false);
        }
    }

    /// <summary>
    /// Returns the success continuation. It builds the object data, marks it as created on this
    /// client and syncs it.
    /// </summary>
    private Action<FileSchema> CreateSceneObject(Func<FileData, SceneObjectData> createData)
    {
        return fileData =>
        {
            var sceneObjectData = createData(fileData);
            sceneObjectData.WasLocallyCreated = true;
            sceneObjectData.Sync();
        };
    }

    private SceneObjectData CreatePDFSceneObject(FileData fileData)
    {
        var pdfSceneObjectData = new PDFSceneObjectData()
        {
            FileSchema = fileData.ToScheme(),
        };

        return pdfSceneObjectData;
    }

    private SceneObjectData CreateImageSceneObject(FileData fileData)
    {
        var imageSceneObjectData = new ImageSceneObjectData()
        {
            FileSchema = fileData.ToScheme(),
        };
        
        return imageSceneObjectData;
    }

    private SceneObjectData CreateVideoSceneObject(FileData fileData)
    {
        var videoSceneObjectData = new VideoSceneObjectData()
        {
            FileSchema = fileData.ToScheme(),
        };
        
        return videoSceneObjectData;
    }

    private void Create3DSceneObject(ThreeDMediaData threeDMediaData)
    {
        // Custom items with a prefab are synced with the prefab itself. All others are created
        // from their addressable asset GUID.
        if (threeDMediaData.category == MediaCategoryType.CustomItems && threeDMediaData.customPrefab != null)
        {
            SceneObject3DData sceneObject = new SceneObject3DData
            {
                WasLocallyCreated = true,
                customPrefab = threeDMediaData.customPrefab,
            };
            
            sceneObject.Sync();
            return;
        }
        
        CreateAddressable3DSceneObject(threeDMediaData.prefabReference.AssetGUID);
    }

    /// <summary>
    /// When objectGuid is empty, the object keeps its default identifier. The two-string event
    /// passes a GUID for an explicit identifier.
    /// </summary>
    private static void CreateAddressable3DSceneObject(string assetGUID, string objectGuid = "")
    {
        SceneObject3DData sceneObject = new SceneObject3DData
        {
            WasLocallyCreated = true, 
            modelAddressablePath = assetGUID
        };

        if (!string.IsNullOrEmpty(objectGuid))
        {
            sceneObject.SceneObjectIdentifier = objectGuid;
        }
        
        sceneObject.Sync();
    }

    private void OnSceneObjectAdded(SceneObjectData sceneObjectData)
    {
        // A coroutine is used so the lookup can wait across frames for loading to finish.
        StartCoroutine(OnSceneObjectAddedRoutine(sceneObjectData));
    }

    private IEnumerator OnSceneObjectAddedRoutine(SceneObjectData sceneObjectData)
    {
        // Only 3D objects have library entries, so other kinds end the routine here.
        if (!(sceneObjectData is SceneObject3DData object3D))
            yield break;

        // Checks once per frame until every thumbnail load has finished, so the list is complete
        // before the search.
        while (isLoadingAddressables)
        {
            yield return null;
        }

        // Matches the library entry whose addressable GUID equals the object's model path. The
        // first match in list order wins.
        var data = threeDMediaDataList.Value.FirstOrDefault(data => data.prefabReference.AssetGUID == object3D.modelAddressablePath);

        if (data != null)
        {
            AddMediaToUsedTools(data, object3D);
        }
    }

    private void DeleteObject(SceneObject3DData sceneObject)
    {
        // The selection is cleared first if this object is the selected one.
        if (selectedSceneObject.Value == sceneObject)
        {
            DeselectObject();
        }
        
        sceneObject.Delete();
    }

    public void DeselectObject()
    {
        selectedSceneObject.Value = null;
        isEditingMediaObject.Value = false;
    }

    private void AddMediaToUsedTools(ThreeDMediaData threeDMediaData, SceneObject3DData sceneObjectData)
    {
        // Each scene object gets its own used copy, so placing one item twice lists it twice. The
        // GUID delegate reads the identifier at call time.
        var uiMediaData = Instantiate(threeDMediaData);
        uiMediaData.OnDelete = () => DeleteObject(sceneObjectData);
        uiMediaData.attachedSceneObjectGuid = () => sceneObjectData.SceneObjectIdentifier;
        uiMediaData.isUsed = true;
        
        threeDMediaDataList.Value.Add(uiMediaData);
        
        threeDMediaDataList.Notify();
    }

    private void OnFailToUploadFile()
    {
        ToastManager.Show("Upload Failed", null);
    }

    private uPromise.Promise<FileSchema> UploadFile(FileInfo fileInfo)
    {
        // The whole file is read into memory, up to the size limit, before isUploading is set and
        // the send begins.
        var fileBytes = File.ReadAllBytes(fileInfo.FullName);
        isUploading.Value = true;
        return NetworkManager.SendFileToServer(fileBytes, fileInfo.Name,
            null, UpdateUploadProgress);
    }

    private void UpdateUploadProgress(HTTPRequest originalrequest, long progress, long length)
    {
        // Reports a percentage from 0 to 100, with 100 used when length is 0 to avoid dividing by
        // zero. For example, 250 of 1000 bytes gives 25.
        float progressPercentage = length == 0 ? 100 : ((float)progress / length) * 100;

        uploadingProgressEvent.Invoke(progressPercentage);
    }
}
