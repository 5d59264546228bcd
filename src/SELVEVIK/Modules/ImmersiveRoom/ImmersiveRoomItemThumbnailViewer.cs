/*
 * Renders one immersive room as a tile. Draw shows either a loading state or the room name with a
 * live-meeting indicator. The thumbnail texture arrives later through a shared image-loaded event,
 * matched by file name. Pointer handlers turn a press and release into a click callback, skipping
 * drags and, on standalone XR, presses during which the tile itself moved. Hover enlarges the
 * thumbnail and turns on a shadow. The owner assigns the click and context-menu callbacks through
 * SetOnClick and SetOnContextMenuOpened, which replace any earlier handler rather than add to it.
 */
using System;
using System.IO;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using DG.Tweening;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    public class ImmersiveRoomItemThumbnailViewer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Scriptable Variable")]

        [SerializeField]
        private ScriptableVariable<bool> wasLoggedInAsGuest = null;

        [Header("Events")]

        [SerializeField]
        private ScriptableEventListener<string, Texture2D> immersiveRoomThumbnailImageLoadedEvent = null;

        #region UI

        [Header("UI")]

        [SerializeField]
        private FrontlineButton backgroundButton = null;
        
        [SerializeField]
        private FrontlineButton activeStateButton = null;

        [SerializeField]
        private FrontlineButton contextMenuButton = null;

        [SerializeField]
        private FrontlineImage buttonImage = null;

        [SerializeField]
        private FrontlineText itemName = null;

        [SerializeField]
        private RawImage thumbnailImage = null;
        
        [SerializeField]
        private GameObject loadingPanel = null;

        #endregion

        #region Data

        private ImmersiveRoomPropertiesShortData myData = null;
        private Vector3 lastPosition;
        /// <summary>
        /// Largest distance, in world units, the tile may move between press and release on
        /// standalone XR for the release to still count as a click.
        /// </summary>
        private const float threshold = 0.02f;

        #endregion

        #region Properties

        public event Action OnClick;

        public event Action OnContextMenuOpened;

        #endregion

        private void Awake()
        {
            // Guests never see the context menu button; the flag is read once in Awake, so a later
            // change to it does not update the button.
            contextMenuButton.gameObject.SetActive(!wasLoggedInAsGuest.Value);

            contextMenuButton.clicked += () => OnContextMenuOpened?.Invoke();
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled tile misses thumbnails loaded in the
            // meantime.
            immersiveRoomThumbnailImageLoadedEvent += OnImageLoaded;
        }

        private void OnDisable()
        {
            immersiveRoomThumbnailImageLoadedEvent -= OnImageLoaded;
        }

        public void Draw(ImmersiveRoomPropertiesShortData data)
        {
            myData = data;

            // A loading room disables the tile and returns early, leaving the name, indicator and
            // thumbnail as an earlier Draw left them.
            if (data.isLoading)
            {
                backgroundButton.interactable = false;
                loadingPanel.SetActive(true);
                return;
            }

            backgroundButton.interactable = true;
            loadingPanel.SetActive(false);

            itemName.text = data.RoomName;
            activeStateButton.gameObject.SetActive(ImmersiveRoomUtils.IsMeetingInProgress(data));

            // Undoes any hover enlargement left over from an earlier pointer enter.
            if (thumbnailImage != null)
                thumbnailImage.transform.localScale = new Vector3(1, 1, 1);
        }

        public void SetOnClick(Action onClick)
        {
            OnClick = onClick;
        }

        public void SetOnContextMenuOpened(Action action)
        {
            OnContextMenuOpened = action;
        }

        private void OnImageLoaded(string fileName, Texture2D texture)
        {
            if (myData == null || myData.ThumbnailUrl == null)
                return;

            // Matching uses only the last path segment of ThumbnailUrl, so a URL ending in
            // /rooms/abc.png is drawn only by an event whose file name is abc.png.
            if (Path.GetFileName(myData.ThumbnailUrl) == fileName)
            {
                DrawThumbnail(texture);
            }
        }

        public void DrawThumbnail(Texture2D texture)
        {
            thumbnailImage.gameObject.SetActive(true);
            thumbnailImage.texture = texture;

        }

        public void DrawDefaultThumbnail()
        {
            thumbnailImage.gameObject.SetActive(false);
        }

        #region Events

        public void OnPointerDown(PointerEventData eventData)
        {
            lastPosition = gameObject.transform.position;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.dragging)
            {
                return;
            }

            // Example: pressing with the tile at x = 1.00 and releasing after it moved to x = 1.05
            // gives a distance of 0.05, which is above 0.02, so no click is raised.
            if (PlatformSymbols.IsXRStandAlone && Vector3.Distance(lastPosition, this.gameObject.transform.position) > threshold)
            {
                return;
            }
            
            OnClick?.Invoke();
            
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            buttonImage.enableShadow = true;
            
            thumbnailImage.transform.DOScale(1.1f, .3f);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            buttonImage.enableShadow = false;                        
            
            thumbnailImage.transform.DOScale(Vector3.one, .3f);
        }

        #endregion
    }
}
