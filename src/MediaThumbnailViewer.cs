/*
 * Shows one media item as a clickable thumbnail card: Initialize fills the title and sprite,
 * records the resting Y positions of the background and image, and wires the click and hover
 * handlers. Hovering lifts the card and enlarges the image from those recorded positions, and
 * hover-off tweens them back. A click on an unused item plays a short press animation and raises
 * the thumbnail-clicked event with the stored data. For items already in use, hovering instead
 * reveals a delete button that raises the delete event.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using UnityEngine;
using UnityEngine.UI;

public class MediaThumbnailViewer : MonoBehaviour
{
    [SerializeField]
    private FrontlineButton thumbnailButton;
    [SerializeField]
    private FrontlineImage thumbnailButtonBackground;
    [SerializeField]
    private FrontlineButton deleteButton;
    [SerializeField]
    private FrontlineText titleText;
    [SerializeField]
    private Sprite defaultThumbnailImage;
    [SerializeField]
    private FrontlineCustomImage thumbnailImage;
    /// <summary>
    /// Set in the inspector rather than taken from the media data, and returned as-is by
    /// GetMediaCategoryType.
    /// </summary>
    [SerializeField]
    private MediaCategoryType mediaCategoryType;

    [Header("Events")]
    [SerializeField]
    private ScriptableEventInvoker<ThreeDMediaData> onSceneObjectThumbnailClickedEvent;
    [SerializeField]
    private ScriptableEventInvoker<ThreeDMediaData> onSceneObjectThumbnailDeleteEvent;
    
    /// <summary>
    /// Assigned at the end of Initialize; the click and delete handlers read it, so they depend on
    /// Initialize having run.
    /// </summary>
    [HideInInspector]
    public ThreeDMediaData mediaData;

    private RectTransform thumbnailButtonBackgroundRect;
    private RectTransform thumbnailImageRect;
    
    private float originalThumbnailButtonBackgroundPosY;
    private float originalThumbnailImagePosY;

    public void Initialize(ThreeDMediaData data)
    {
        titleText.text = data.title;
        // Unity objects convert to bool, so a missing or destroyed thumbnail sprite falls back to
        // the default one.
        thumbnailImage.sprite = data.thumbnailImage ? data.thumbnailImage : defaultThumbnailImage;

        thumbnailButton.clicked += OnThumbnailClicked;
        // Hidden by default; only used items get the extra hover listeners below that show and
        // hide it.
        deleteButton.gameObject.SetActive(false);
        
        thumbnailButton.onHoverOn.AddListener(OnThumbnailHoverOn);
        thumbnailButton.onHoverOff.AddListener(OnThumbnailHoverOff);

        thumbnailButtonBackgroundRect = thumbnailButtonBackground.GetComponent<RectTransform>();
        thumbnailImageRect = thumbnailImage.GetComponent<RectTransform>();

        // Captured once here so that hover tweens target offsets from the resting layout, not from
        // a position reached mid-tween.
        originalThumbnailButtonBackgroundPosY = thumbnailButtonBackgroundRect.anchoredPosition.y;
        originalThumbnailImagePosY = thumbnailImageRect.anchoredPosition.y;
        
        if (data.isUsed)
        {
            // Added after the animation listeners, so a hover runs both. Only used items get the
            // delete button, and those cannot be clicked to add.
            thumbnailButton.onHoverOff.AddListener(() => deleteButton.gameObject.SetActive(false));
            thumbnailButton.onHoverOn.AddListener(() => deleteButton.gameObject.SetActive(true));
            deleteButton.clicked += OnThumbnailDeleteClicked;
        }

        mediaData = data;
    }
    
    private void OnThumbnailHoverOn()
    {
        // Skipped while the press animation in OnThumbnailClicked has the button disabled.
        if (!thumbnailButton.interactable)
            return;
        
        // Killing the running tweens first stops a quick hover-off and hover-on from leaving two
        // tweens driving the same rect.
        thumbnailButtonBackgroundRect.DOKill();
        thumbnailImageRect.DOKill();

        thumbnailButtonBackground.enableShadow = true;
        
        // Example: with a resting background Y of 0, the background rises to 5 over 0.2s, while
        // the image rises to 10 and grows to 1.1x over 0.3s.
        thumbnailButtonBackgroundRect.DOAnchorPosY(originalThumbnailButtonBackgroundPosY + 5f, 0.2f);
        thumbnailImageRect.DOAnchorPosY(originalThumbnailImagePosY + 10f, 0.3f);
        thumbnailImageRect.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.3f);
    }
    
    private void OnThumbnailHoverOff()
    {
        if (!thumbnailButton.interactable)
            return;
        
        thumbnailButtonBackgroundRect.DOKill();
        thumbnailImageRect.DOKill();

        thumbnailButtonBackground.enableShadow = false;
        
        thumbnailButtonBackgroundRect.DOAnchorPosY(originalThumbnailButtonBackgroundPosY, 0.2f);
        thumbnailImageRect.DOAnchorPosY(originalThumbnailImagePosY, 0.3f);
        thumbnailImageRect.DOScale(Vector3.one, 0.3f);
    }

    private void OnThumbnailDeleteClicked()
    {
        onSceneObjectThumbnailDeleteEvent?.Invoke(mediaData);
    }

    private void OnThumbnailClicked()
    {
        // Prevent files that are used in the scene from being used again
        if (mediaData.isUsed)
            return;
        
        // Blocks repeat clicks and the hover tweens until the shrink to 0.9x and the return to
        // full size finish, which takes 0.1s each.
        thumbnailButton.interactable = false;
        
        thumbnailButton.transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).OnComplete(() =>
        {
            thumbnailButton.transform.DOScale(Vector3.one, 0.1f).OnComplete(() =>
            {
                thumbnailButton.interactable = true;
                // Called after re-enabling, so that the interactable check passes and the card
                // settles back to its resting pose.
                OnThumbnailHoverOff();
            });
        });
        
        // Raised at once, without waiting for the press animation to finish.
        onSceneObjectThumbnailClickedEvent?.Invoke(mediaData);
    }

    /// <summary>
    /// Returns the category of the media data associated with the thumbnail.
    /// </summary>
    public MediaCategoryType GetMediaCategoryType() => mediaCategoryType;
}
