/*
 * Lets editor events change the active ObjectTargetItem and renders thumbnail previews of its
 * shape and affected parts with a dedicated camera. Each property handler writes into
 * activeObjectTargetItem and raises activeObjectTargetItemPropertyChangeEvent. Part and
 * view-distance changes cancel running coroutines and start CaptureScreenWithoutUI. That coroutine
 * snapshots the shape parts as a white outline on a transparent background, then the affected
 * parts (or the shape parts as a fallback) on white. When saving, it copies the textures and the
 * camera pose back into the item. objectTargetItemDictionary mirrors objectTargetItemList by id so
 * events can reach items that are not active.
 */
namespace SELVEVIK.Modules.ObjectTargetEditor.Scripts.Controllers
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Frontline.ScriptableData.Events;
    using Frontline.ScriptableData.Services;
    using Frontline.ScriptableData.Utils;
    using Frontline.ScriptableData.Variables;
    using HighlightPlus;
    using SELVEVIK.Data.ObjectTarget;
    using SELVEVIK.FunctionalPatterns;
    using SELVEVIK.Modules.Popups;
    using MaterialUI;
    using UnityEngine;

    public class EditorObjectTargetItemDataModificationController : MonoBehaviour
    {
        [SerializeField]
        [Header("Scriptable Variables")]
        private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;

        [SerializeField]
        private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;

        [SerializeField]
        private ScriptableVariable<bool> isEditorMode;

        [SerializeField]
        [Header("Scriptable Variables for view")]
        private ScriptableVariable<Dictionary<string, GameObject>> selectedPartsGameObject;

        [SerializeField]
        private ScriptableVariable<Texture> objectTargetAffectedPartsTexture;

        [SerializeField]
        private ScriptableVariable<Texture> objectTargetShapeTexture;

        [SerializeField]
        private ScriptableVariable<int> selectedPartsPolyCount;

        [SerializeField]
        private ScriptableVariable<float> distanceFromShapeParts;

        [SerializeField]
        [Header("Scriptable Events")]
        [Header("Scriptable Events Invokers")]
        private ScriptableEventInvoker activeObjectTargetItemPropertyChangeEvent;

        [SerializeField]
        private ScriptableEventInvoker<ObjectTargetItem> requestLocalSaveItemEvent;

        [SerializeField]
        [Header("Scriptable Events Listeners")]
        private ScriptableEventListener setObjectTargetShapePartsEvent;

        [SerializeField]
        private ScriptableEventListener setObjectTargetAffectedPartsEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestSetNameObjectTargetItemEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestViewDistanceObjectTargetItemEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestAutoPlaceObjectTargetItemEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestCanBeSelectedObjectTargetItemEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestCanBeVerifiedObjectTargetItemEvent;

        [SerializeField]
        private ScriptableEventListener<ObjectTargetItemPropertyChangeData> requestDefaultTrackerObjectTargetItemEvent;

        [SerializeField]
        private Camera screenshotCamera;

        [SerializeField]
        private InteractableObjectsIntegrationService integrationService;

        [SerializeField]
        private PopupsService popupsService;

        private float viewDistance;

        /// <summary>
        /// Shape selections whose selectedPartsPolyCount exceeds this are dropped by
        /// SetObjectTargetShapeParts without any toast or message.
        /// </summary>
        private readonly int maximumPolyCount = 64_000;
        private Dictionary<string, ObjectTargetItem> objectTargetItemDictionary;
        /// <summary>
        /// Holds the layer of each root part for the snapshot in progress, in the same order as its
        /// transform list, so Cleanup can restore it by index.
        /// </summary>
        private int[] defaultLayers;
        /// <summary>
        /// Parts are moved onto this layer while a snapshot renders, and the camera mask is set to
        /// it alone, so nothing else in the scene appears in the thumbnail.
        /// </summary>
        private int cullingLayer = 18;

        protected void Awake()
        {
            // Subscribing first means any later change to objectTargetItemList rebuilds the
            // dictionary; InitMyComponets then builds it from a value already present.
            this.InitEvents();
            this.InitMyComponets();
        }

        private void InitEvents()
        {
            this.requestSetNameObjectTargetItemEvent.Connect(this, this.OnSetNameObjectTargetItem);
            this.requestViewDistanceObjectTargetItemEvent.Connect(this, this.OnViewDistanceObjectTargetItem);
            this.requestAutoPlaceObjectTargetItemEvent.Connect(this, this.OnAutoPlaceObjectTargetItem);
            this.requestCanBeSelectedObjectTargetItemEvent.Connect(this, this.OnCanBeSelectedObjectTargetItem);
            this.requestCanBeVerifiedObjectTargetItemEvent.Connect(this, this.OnCanBeVerifiedObjectTargetItem);
            this.requestDefaultTrackerObjectTargetItemEvent.Connect(this, this.OnDefaultTrackerObjectTargetItem);
            this.setObjectTargetShapePartsEvent.Connect(this, this.SetObjectTargetShapeParts);
            this.setObjectTargetAffectedPartsEvent.Connect(this, this.SetObjectTargetAffectedParts);
            this.objectTargetItemList.OnValueChanged += this.CreateDictionary;
        }

        private void DeInitEvents()
        {
            this.objectTargetItemList.OnValueChanged -= this.CreateDictionary;
        }

        private void InitMyComponets()
        {
            if (this.screenshotCamera == null)
            {
                // The search includes inactive children because the camera object is kept
                // disabled.
                this.screenshotCamera = this.GetComponentInChildren<Camera>(true);
            }

            this.screenshotCamera.CopyFrom(Camera.main);
            // The camera stays inactive and only draws through the explicit Render call in
            // GetSnapshotTexture.
            this.screenshotCamera.gameObject.SetActive(false);
            if (this.objectTargetItemList.Value != null)
            {
                this.CreateDictionary(this.objectTargetItemList.Value);
            }
        }

        private void OnSetNameObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            this.activeObjectTargetItem.Value.ObjectTargetName = newObjectTargetItemPropertyChangeData.NewTitleName;
            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void OnDataChanged(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData, bool changeOnlyPreview = false)
        {
            // Chained assignments put the same texture in the view variable and on the item.
            this.objectTargetShapeTexture.Value = this.activeObjectTargetItem.Value.TargetPreviewImage = newObjectTargetItemPropertyChangeData.NewShapePreviewImage;
            // Storing the camera pose lets InitializeScreenshotCamera reuse this viewpoint on the
            // next capture, because a non-zero InitialCameraViewPosition counts as a saved pose.
            this.activeObjectTargetItem.Value.InitialCameraViewPosition = this.screenshotCamera.transform.position;
            this.activeObjectTargetItem.Value.InitialCameraViewRotation = this.screenshotCamera.transform.rotation.eulerAngles;
            this.objectTargetAffectedPartsTexture.Value = this.activeObjectTargetItem.Value.AffectedPartsPreviewImage = newObjectTargetItemPropertyChangeData.NewAffectedPartsPreviewImage;
            this.objectTargetAffectedPartsTexture.Value = newObjectTargetItemPropertyChangeData.NewAffectedPartsPreviewImage;
            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void OnViewDistanceObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            // ForceSave chooses between a preview-only capture and one that also writes the
            // results back through OnDataChanged.
            if (newObjectTargetItemPropertyChangeData.ForceSave)
            {
                this.SetObjectTargetViewDistanceWithSave(newObjectTargetItemPropertyChangeData.NewViewDistance);
            }
            else
            {
                this.SetObjectTargetViewDistance(newObjectTargetItemPropertyChangeData.NewViewDistance);
            }
        }

        private void OnAutoPlaceObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            this.activeObjectTargetItem.Value.AutoPlace = newObjectTargetItemPropertyChangeData.NewAutoPlace;
            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void OnCanBeVerifiedObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            this.activeObjectTargetItem.Value.CanBeVerified = newObjectTargetItemPropertyChangeData.NewCanBeVerified;
            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void OnCanBeSelectedObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            this.activeObjectTargetItem.Value.CanBeSelected = newObjectTargetItemPropertyChangeData.NewCanBeSelected;
            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void OnDefaultTrackerObjectTargetItem(ObjectTargetItemPropertyChangeData newObjectTargetItemPropertyChangeData)
        {
            // The target may be a list item other than the active one, for example a row that is
            // not open in the editor.
            var targetItem = newObjectTargetItemPropertyChangeData.DataToChange;

            if (targetItem != this.activeObjectTargetItem.Value)
            {
                // The dictionary lookup uses the id, so it returns the stored instance for that id
                // and throws KeyNotFoundException if the id is not in objectTargetItemList.
                var lastDefaultTracker = this.objectTargetItemDictionary[targetItem.ObjectTargetItemId];
                lastDefaultTracker.DefaultTracker = newObjectTargetItemPropertyChangeData.NewDefaultTracker;
                if (lastDefaultTracker.DefaultTracker)
                {
                    // An item that becomes the default tracker gets the main model's interactable
                    // id as its only affected part.
                    this.SetObjectTargetMainModel(lastDefaultTracker);
                }
                // Only non-active items are sent for a local save here; the active item is handled
                // through the property-change event.
                this.requestLocalSaveItemEvent?.Invoke(lastDefaultTracker);
            }
            else
            {
                this.activeObjectTargetItem.Value.DefaultTracker = newObjectTargetItemPropertyChangeData.NewDefaultTracker;
            }

            // In the active case the flag was just set above, so this tests the new value.
            if (targetItem == this.activeObjectTargetItem.Value && targetItem.DefaultTracker)
            {
                this.SetObjectTargetMainModel();
            }

            this.activeObjectTargetItemPropertyChangeEvent.Invoke();
        }

        private void SetObjectTargetViewDistance(float distance)
        {
            this.activeObjectTargetItem.Value.ViewDistance = distance;
            // Cancelling first means rapid changes, such as slider drags, render only the latest
            // distance, because each capture waits until end of frame before doing any work.
            this.StopAllCoroutines();
            this.StartCoroutine(this.CaptureScreen());
        }

        private void SetObjectTargetViewDistanceWithSave(float distance)
        {
            Debug.Log("SetObjectTargetViewDistanceWithSave");
            this.activeObjectTargetItem.Value.ViewDistance = distance;
            this.StopAllCoroutines();
            this.StartCoroutine(this.CaptureScreenAndSaveData());
        }

        private void SetObjectTargetAffectedParts()
        {
            // A null or empty selection only shows a two-second toast, and the item is left
            // unchanged.
            if (this.selectedPartsGameObject.Value == null || this.selectedPartsGameObject.Value.Count == 0)
            {
                MaterialUI.ToastManager.ShowInstantly("No selected parts found", 2);
                return;
            }

            // Affected parts must be exactly one selected part; a larger selection gets a warning
            // popup and nothing is stored.
            if (this.selectedPartsGameObject.Value.Count > 1)
            {
                this.popupsService.ShowMessage("Warning", "Please select exactly one part for targeting", true);
                return;
            }

            // The ids are copied into a new list, so later changes to the selection do not touch
            // the item.
            this.activeObjectTargetItem.Value.AffectedPartsId = this.selectedPartsGameObject.Value.Keys.ToList();

            MaterialUI.ToastManager.ShowInstantly("Parts updated.", 1);

            this.StopAllCoroutines();
            this.StartCoroutine(this.CaptureScreenAndSaveData());
        }

        private void SetObjectTargetShapeParts()
        {
            if (this.selectedPartsGameObject.Value == null || this.selectedPartsGameObject.Value.Count == 0)
            {
                MaterialUI.ToastManager.ShowInstantly("No selected parts found", 2);
                return;
            }

            // Over the limit the method returns without a message, leaving the old TargetPartsId
            // in place.
            if (this.selectedPartsPolyCount.Value > this.maximumPolyCount)
            {
                return;
            }

            this.activeObjectTargetItem.Value.TargetPartsId = this.selectedPartsGameObject.Value.Keys.ToList();

            // With no affected parts chosen yet, the main model becomes the affected target by
            // default.
            if (this.activeObjectTargetItem.Value.AffectedPartsId.Count == 0)
            {
                this.SetObjectTargetMainModel();
            }

            MaterialUI.ToastManager.ShowInstantly("Parts updated.", 1);
            this.StopAllCoroutines();

            // Zeroing the saved pose makes InitializeScreenshotCamera frame the new parts from
            // their average position instead of reusing a viewpoint chosen for the old selection.
            this.activeObjectTargetItem.Value.InitialCameraViewPosition = Vector3.zero;
            this.StartCoroutine(this.CaptureScreenAndSaveData());
        }

        private void SetObjectTargetMainModel()
        {
            this.SetObjectTargetMainModel(this.activeObjectTargetItem.Value);
        }

        /// <summary>
        /// Sets item.AffectedPartsId to a one-element list holding the main model's interactable
        /// id. If there is no main model or no id, it only logs an error and leaves the item
        /// unchanged.
        /// </summary>
        private void SetObjectTargetMainModel(ObjectTargetItem item)
        {
            this.GetMainModelGameObject().Match(mainModel =>
            {
                this.GetInteractableId(mainModel).Match(
                    interactableId => { item.AffectedPartsId = new List<string> { interactableId }; },
                    () =>
                    {
                        Debug.LogError("Error: No interactable id found");
                    });
            }, () =>
            {
                Debug.LogError("Error: No main model found");
            });
        }

        private Option<List<GameObject>> GetShapeParts(ObjectTargetItem data)
        {
            return this.integrationService.GetGameObjects(data.TargetPartsId);
        }

        private Option<List<GameObject>> GetAffectedParts(ObjectTargetItem data)
        {
            return this.integrationService.GetGameObjects(data.AffectedPartsId);
        }

        private Option<GameObject> GetMainModelGameObject()
        {
            return this.integrationService.GetMainModelGameObject();
        }

        private Option<string> GetInteractableId(GameObject gameObject)
        {
            return this.integrationService.GetInteractableId(gameObject);
        }

        private IEnumerator CaptureScreen()
        {
            return this.CaptureScreenWithoutUI(false);
        }

        private IEnumerator CaptureScreenAndSaveData()
        {
            return this.CaptureScreenWithoutUI(true);
        }

        private IEnumerator CaptureScreenWithoutUI(bool saveData)
        {
            // Waits until end of frame before touching the parts, so this is the step that
            // StopAllCoroutines can cancel before any work is done.
            yield return new WaitForEndOfFrame();

            var shapePartsList = this.GetShapeParts(this.activeObjectTargetItem.Value);
            var affectedPartsList = this.GetAffectedParts(this.activeObjectTargetItem.Value);
            // The shape snapshot runs first because it positions the camera that the
            // affected-parts snapshot then reuses.
            var hasShapeParts = this.CaptureSnapshotForShapeParts(shapePartsList);
            // If the affected-parts lookup returns no value, the shape parts are rendered as the
            // affected preview. A value that holds an empty list does not fall back; it only logs
            // an error.
            affectedPartsList.Match(list => { this.CaptureSnapshotForAffectedParts(affectedPartsList, hasShapeParts); }, () => { this.CaptureSnapshotForAffectedParts(shapePartsList, hasShapeParts); });

            // Without saving, the new textures are already on the item and the view variables from
            // CaptureSnapshot, but the camera pose is not stored and no change event fires.
            if (!saveData)
            {
                yield break;
            }

            var newObjectTargetItemPropertyChangeData = new ObjectTargetItemPropertyChangeData
            {
                DataToChange = this.activeObjectTargetItem.Value,
            };

            // The casts expect the view variables to hold the Texture2D objects made by
            // GetSnapshotTexture.
            if (this.objectTargetAffectedPartsTexture.Value != null)
            {
                newObjectTargetItemPropertyChangeData.NewAffectedPartsPreviewImage = (Texture2D)this.objectTargetAffectedPartsTexture.Value;
            }

            if (this.objectTargetShapeTexture.Value != null)
            {
                newObjectTargetItemPropertyChangeData.NewShapePreviewImage = (Texture2D)this.objectTargetShapeTexture.Value;
            }

            this.OnDataChanged(newObjectTargetItemPropertyChangeData);
        }

        private void CaptureSnapshotForAffectedParts(Option<List<GameObject>> affectedPartsList, bool hasShapeParts)
        {
            affectedPartsList.Where(list => list.Count > 0)
                .Match(list =>
                {
                    // When shape parts were rendered, the camera keeps their framing so both
                    // thumbnails share one viewpoint; it is reframed on the affected parts only
                    // when there were no shape parts.
                    if (!hasShapeParts)
                    {
                        this.SetFrame(false, list);
                    }

                    this.CaptureSnapshot(false, list);
                }, () =>
                {
                    Debug.LogError("Error: No affected part found");
                });
        }

        /// <summary>
        /// Returns true only when a non-empty shape list was framed and captured; callers use this
        /// to decide whether the affected-parts capture must frame itself.
        /// </summary>
        private bool CaptureSnapshotForShapeParts(Option<List<GameObject>> shapePartsList)
        {
            var hasShapeParts = false;
            shapePartsList.Where(list => list.Count > 0)
                .Match(list =>
                {
                    hasShapeParts = true;
                    this.SetFrame(true, list);
                    this.CaptureSnapshot(true, list);
                }, () =>
                {
                    Debug.LogError("Error: No shape part found");
                });

            return hasShapeParts;
        }

        /// <summary>
        /// The order matters: layers are recorded, the parts are isolated and styled, one frame is
        /// rendered, and then everything is restored before the texture is stored. The previous
        /// texture is destroyed only after the new one replaces it, to free its memory without
        /// destroying the texture just made.
        /// </summary>
        private void CaptureSnapshot(bool isOutline, List<GameObject> partsToUpdate)
        {
            var partsToUpdateTransforms = partsToUpdate.Select(go => go.transform).ToList();
            var partsToUpdateMeshRenderers = partsToUpdate.SelectMany(go => go.GetComponentsInChildren<MeshRenderer>()).Where(component => component != null).ToList();

            if (isOutline && partsToUpdateTransforms.Count == 0)
            {
                Debug.LogError("Error: No shape part found");
                return;
            }

            // Only each root's layer is recorded, and Cleanup applies it to that root's whole
            // hierarchy.
            this.defaultLayers = partsToUpdateTransforms.Select(t => t.gameObject.layer).ToArray();

            var tFormat = this.PrepareForScreenshot(isOutline, partsToUpdateTransforms, partsToUpdateMeshRenderers);
            var snapshot = this.GetSnapshotTexture(this.screenshotCamera, tFormat);
            this.Cleanup(this.screenshotCamera, partsToUpdateTransforms, partsToUpdateMeshRenderers, isOutline);

            if (isOutline)
            {
                var previousShape = this.activeObjectTargetItem.Value.TargetPreviewImage;
                this.objectTargetShapeTexture.Value = snapshot;
                this.activeObjectTargetItem.Value.TargetPreviewImage = snapshot;
                if (previousShape != null && previousShape != snapshot)
                {
                    Destroy(previousShape);
                }
            }
            else
            {
                var previousAffected = this.activeObjectTargetItem.Value.AffectedPartsPreviewImage;
                this.objectTargetAffectedPartsTexture.Value = snapshot;
                this.activeObjectTargetItem.Value.AffectedPartsPreviewImage = snapshot;
                if (previousAffected != null && previousAffected != snapshot)
                {
                    Destroy(previousAffected);
                }
            }
        }

        private void SetFrame(bool isOutline, List<GameObject> shapeParts)
        {
            // Framing uses the root transforms for the centre and every child MeshRenderer for the
            // extent.
            var highlightTransforms = shapeParts.Select(go => go.transform).ToList();
            var averagePositionOfTransforms = this.GetAveragePosition(highlightTransforms);
            var allMeshRenderersOfHighlightTransforms = shapeParts.SelectMany(go => go.GetComponentsInChildren<MeshRenderer>()).Where(component => component != null).ToList();
            this.InitializeScreenshotCamera(averagePositionOfTransforms, isOutline);
            this.FitCameraToHighlightedObject(averagePositionOfTransforms, allMeshRenderersOfHighlightTransforms);
        }

        /// <summary>
        /// Callers pass only non-empty lists, since the snapshot paths filter on Count &gt; 0; for
        /// example, positions (0,0,0) and (2,0,4) average to (1,0,2).
        /// </summary>
        private Vector3 GetAveragePosition(List<Transform> highlightTransform)
        {
            var averagePositionOfTransforms = Vector3.zero;
            foreach (var t in highlightTransform)
            {
                averagePositionOfTransforms += t.position;
            }

            return averagePositionOfTransforms / highlightTransform.Count;
        }

        private void InitializeScreenshotCamera(Vector3 averagePositionOfTransforms, bool isOutline)
        {
            // Copying from the main camera resets the mask, clear flags and background that
            // PrepareForCamera changed on the last capture.
            this.screenshotCamera.CopyFrom(Camera.main);

            // Vector3.zero means no saved pose; a saved pose restores both position and rotation
            // and skips the distance-based placement.
            if (this.activeObjectTargetItem.Value.InitialCameraViewPosition != Vector3.zero)
            {
                this.screenshotCamera.transform.position = this.activeObjectTargetItem.Value.InitialCameraViewPosition;
                this.screenshotCamera.transform.rotation = Quaternion.Euler(this.activeObjectTargetItem.Value.InitialCameraViewRotation);
                return;
            }

            // Backs away from the centre along the main camera's view direction by ViewDistance,
            // so the thumbnail keeps the user's viewing angle.
            this.screenshotCamera.transform.position = averagePositionOfTransforms - Camera.main.transform.forward * this.activeObjectTargetItem.Value.ViewDistance;
        }

        /// <summary>
        /// The bounds start as a zero-size box at the average position, so that point is always
        /// inside. With no renderers the centre stays at the average. For example, centre (0,1,0),
        /// ViewDistance 2 and forward (0,0,1) put the camera at (0,1,-2), looking at the centre.
        /// </summary>
        private void FitCameraToHighlightedObject(Vector3 averagePositionOfTransforms, List<MeshRenderer> allMeshRenderersOfHighlightTransforms)
        {
            var objectsBounds = new Bounds(averagePositionOfTransforms, Vector3.zero);
            foreach (var meshRenderer in allMeshRenderersOfHighlightTransforms)
            {
                objectsBounds.Encapsulate(meshRenderer.bounds);
            }

            var differencePosition = objectsBounds.center - (this.activeObjectTargetItem.Value.ViewDistance * this.screenshotCamera.transform.forward);
            this.screenshotCamera.transform.position = differencePosition;
            this.screenshotCamera.transform.LookAt(objectsBounds.center);
        }

        /// <summary>
        /// Outline mode hides the real meshes and adds a HighlightEffect so only a white outline is
        /// drawn, and uses ARGB32 to keep the transparent background. Affected mode renders the
        /// meshes as they are onto white in RGB24.
        /// </summary>
        private TextureFormat PrepareForScreenshot(bool isOutline, List<Transform> highlightTransforms, List<MeshRenderer> allMeshRenderersOfhighlightTransforms)
        {
            this.PrepareForCamera(isOutline);
            foreach (var t in highlightTransforms)
            {
                this.SetLayerRecursively(t.gameObject, this.cullingLayer);
            }

            TextureFormat tFormat;
            if (isOutline)
            {
                SetMeshRenderersVisibility(allMeshRenderersOfhighlightTransforms, false);
                this.SetOutlineUsingHighlightEffect(highlightTransforms);
                tFormat = TextureFormat.ARGB32;
            }
            else
            {
                tFormat = TextureFormat.RGB24;
            }

            return tFormat;
        }

        private void PrepareForCamera(bool isOutline)
        {
            this.screenshotCamera.cullingMask = 1 << cullingLayer;
            this.screenshotCamera.clearFlags = CameraClearFlags.SolidColor;
            this.screenshotCamera.backgroundColor = isOutline ? Color.clear : Color.white;
        }

        private Texture2D GetSnapshotTexture(Camera screenshotCamera, TextureFormat tFormat)
        {
            // For a 1080-pixel-high screen this gives 1920; the ratio 512/1080 then scales the
            // target to about 910 by 512, so height is fixed near 512 and width follows this
            // factor.
            var aspect = (int)(1.7778f * Screen.height);
            const int thumbnailSize = 512;
            var ratio = thumbnailSize / (float)Screen.height;
            var rt = new RenderTexture(Mathf.FloorToInt(aspect * ratio), Mathf.FloorToInt(Screen.height * ratio), 24);
            screenshotCamera.targetTexture = rt;
            // ReadPixels copies from RenderTexture.active, so the render target must be made
            // active before reading and cleared afterwards.
            RenderTexture.active = rt;

            var screenShot = new Texture2D(rt.width, rt.height, tFormat, false);
            screenshotCamera.Render();
            screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            screenShot.Apply();
            screenshotCamera.targetTexture = null;
            RenderTexture.active = null;
            // The RenderTexture is only a temporary target and is destroyed here; the returned
            // Texture2D belongs to the caller, and CaptureSnapshot destroys the one it replaces.
            Destroy(rt);
            return screenShot;
        }

        private void Cleanup(Camera screenshotCamera, List<Transform> highlightTransforms, List<MeshRenderer> highlightRenderers, bool isOutline)
        {
            for (var t = 0; t < highlightTransforms.Count; t++)
            {
                if (isOutline)
                {
                    // Outline mode added a HighlightEffect to each root; removing it stops the
                    // outline from showing in the main view after the capture.
                    var comp = highlightTransforms[t].GetComponent<HighlightEffect>();
                    if (comp)
                    {
                        Destroy(comp);
                    }
                }

                // Indexes defaultLayers in step with highlightTransforms, so both lists must come
                // from the same transform list built in CaptureSnapshot.
                this.SetLayerRecursively(highlightTransforms[t].gameObject, this.defaultLayers[t]);
                // Sets every collected renderer to enabled, whatever its state was before the
                // capture.
                SetMeshRenderersVisibility(highlightRenderers, true);
            }
        }

        private void SetOutlineUsingHighlightEffect(List<Transform> highlightTransforms)
        {
            foreach (var t in highlightTransforms)
            {
                var highlight = t.gameObject.AddOrGetComponent<HighlightEffect>();
                // Set so the outline is still drawn even though PrepareForScreenshot has just
                // disabled the part's renderers.
                highlight.ignoreObjectVisibility = true;
                highlight.highlighted = true;
                highlight.outline = 0.5f;
                highlight.outlineWidth = 2;
                highlight.outlineQuality = QualityLevel.Highest;
                highlight.outlineDownsampling = 1;
                highlight.outlineColor = Color.white;
                highlight.normalsOption = NormalsOption.PreserveOriginal;
                // Applies the settings above to the effect before the camera renders.
                highlight.Refresh();
            }
        }

        private static void SetMeshRenderersVisibility(List<MeshRenderer> highlightRenderers, bool state)
        {
            foreach (var highlightRenderer in highlightRenderers)
            {
                highlightRenderer.enabled = state;
            }
        }

        /// <summary>
        /// Moves obj and all its descendants to newLayer. When originalLayers is given, it records
        /// each object's layer the first time it is seen; the calls in this class do not pass it.
        /// </summary>
        private void SetLayerRecursively(GameObject obj, int newLayer, Dictionary<GameObject, int> originalLayers = null)
        {
            // The null comparison uses Unity's overloaded equality, so destroyed objects are
            // skipped as well.
            if (null == obj)
            {
                return;
            }

            if (originalLayers != null && !originalLayers.ContainsKey(obj))
            {
                originalLayers[obj] = obj.layer;
            }

            obj.layer = newLayer;

            foreach (Transform child in obj.transform)
            {
                if (null == child)
                {
                    continue;
                }

                this.SetLayerRecursively(child.gameObject, newLayer, originalLayers);
            }
        }

        /// <summary>
        /// Builds from objectTargetItemList.Value rather than from the argument. A null list throws
        /// in the foreach, and two items with the same id make Dictionary.Add throw part way
        /// through the rebuild.
        /// </summary>
        private void CreateDictionary(List<ObjectTargetItem> newObjectTargetItemList = null)
        {
            if (this.objectTargetItemDictionary != null)
            {
                this.objectTargetItemDictionary.Clear();
            }
            else
            {
                this.objectTargetItemDictionary = new Dictionary<string, ObjectTargetItem>();
            }

            foreach (var index in this.objectTargetItemList.Value)
            {
                this.objectTargetItemDictionary.Add(index.ObjectTargetItemId, index);
            }
        }

        /// <summary>
        /// Removes the list subscription made in InitEvents, so a destroyed controller stops
        /// rebuilding its dictionary when the shared list changes.
        /// </summary>
        private void OnDestroy()
        {
            this.DeInitEvents();
        }
    }
}
