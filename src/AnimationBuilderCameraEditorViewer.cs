/*
 * Drives a camera point-of-view editing panel from a data object and reports user actions through
 * callbacks. Draw syncs the two buttons with the data. When a preview sprite is supplied, Draw
 * also pops up a snapshot panel that removes itself after takeSnapshotTime and then raises
 * OnShowPreviewDone. Hovering the edit button shows the camera controls and the focused view, and
 * clicking it sets the view and hides the controls.
 */
using System;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AnimationBuilderCameraEditorData
{
    /// <summary>
    /// Defaults to true, so the edit button stays interactable unless a caller clears it.
    /// </summary>
    public bool CanEditPointOfView = true;
    public bool HasPointOfView;
    public string EditPointOfViewButtonText;
    public Sprite PreviewImage;
}

public class AnimationBuilderCameraEditorEvents
{
    public Action OnShowFocusedPointOfView;
    public Action OnHideFocusedPointOfView;
    public Action OnSetPointOfView;
    public Action OnPreviewSavedPointOfView;
    public Action OnShowPreviewDone;
}

public class AnimationBuilderCameraEditorViewer : Viewer<AnimationBuilderCameraEditorData,
    AnimationBuilderCameraEditorEvents>
{
    [SerializeField] private FrontlineButton editPointOfViewButton;
    [SerializeField] private FrontlineButton showPointOfViewButton;
    [SerializeField] private GameObject snapshotPrefab;
    [SerializeField] private Transform snapshotParent;
    [SerializeField] private GameObject cameraEditControls;
    [SerializeField] private ScriptableEventInvoker onShowPov;

    private const float takeSnapshotTime = 2f;
    
    public override void Draw(AnimationBuilderCameraEditorData data)
    {
        var canShowPovToggle = data.HasPointOfView;
        showPointOfViewButton.gameObject.SetActive(canShowPovToggle);
        editPointOfViewButton.interactable = data.CanEditPointOfView;
        editPointOfViewButton.textRef.text = data.EditPointOfViewButtonText;
        // Each Draw with a non-null sprite spawns a new snapshot panel, while a null sprite leaves
        // any panel already shown alone.
        if (data.PreviewImage != null)
        {
            ShowPreviewImage(data.PreviewImage);
        }
    }

    protected override void InitEvents()
    {
        editPointOfViewButton.onHoverOn.AddListener(() =>
        {
            events.OnShowFocusedPointOfView?.Invoke();
            cameraEditControls.SetActive(true);
        });

        editPointOfViewButton.onHoverOff.AddListener(() =>
        {
            events.OnHideFocusedPointOfView?.Invoke();
            cameraEditControls.SetActive(false);
        });

        editPointOfViewButton.clicked += () =>
        {
            events.OnSetPointOfView?.Invoke();
            cameraEditControls.SetActive(false);
        };
        // The show button is routed to the scriptable event invoker, not to any callback in the
        // events object.
        showPointOfViewButton.clicked += onShowPov.Invoke;
    }

    private void ShowPreviewImage(Sprite image)
    {
        snapshotParent.gameObject.SetActive(true);
        var snapshotPanelInstance = Instantiate(snapshotPrefab, snapshotParent);
        // With DOTween the panel grows from zero scale to full height over half a second.
        snapshotPanelInstance.transform.DOScaleY(1f, 0.5f).From(Vector3.zero);
        var snapshotPanelImage = snapshotPanelInstance.GetComponent<Image>();
        snapshotPanelImage.sprite = image;

        // takeSnapshotTime (2) is handed to CallInXSecs together with the hide step, which
        // captures this particular panel and image.
        Functions.instance.CallInXSecs(takeSnapshotTime,
            () => { HidePreviewImage(snapshotPanelInstance, snapshotPanelImage); });
    }

    private void HidePreviewImage(GameObject snapshotPanelInstance, Image snapshotPanelImage)
    {
        snapshotParent.gameObject.SetActive(false);
        // The sprite from the data is destroyed along with the panel, so callers must not reuse a
        // sprite after passing it as PreviewImage.
        Destroy(snapshotPanelImage.sprite);
        Destroy(snapshotPanelInstance);
        events.OnShowPreviewDone?.Invoke();
    }
}
