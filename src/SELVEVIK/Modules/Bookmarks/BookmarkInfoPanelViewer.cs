/*
 * Shows a bookmark's name, owner and last update in a panel, and hides the panel again. Awake
 * starts the panel hidden, applies the mobile layout and subscribes Draw to the show-info event.
 * Each event fills the texts and opens the panel. While the panel is open, a coroutine closes it
 * on the first left click outside it; the close button also closes it.
 */
using System;
using System.Collections;
using System.Globalization;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;
namespace SELVEVIK.Modules.Bookmarks
{
    public class BookmarkInfoPanelViewer : MonoBehaviour
    {
        [Header("UI")]
        [SerializeField] private FrontlineText nameText;
        [SerializeField] private FrontlineText createdByText;
        [SerializeField] private FrontlineText lastUpdatedText;
        [SerializeField] private FrontlineButton closeButton;
        [SerializeField] private GameObject panelHolder;

        [Header("Scriptable Events")]
        [SerializeField] private ScriptableEventListener<ShortBookmarkData> showBookmarkInfoEvent;

        private void Awake()
        {
            TogglePanelVisibility(false);
            ToggleMobileView();
            InitEvents();
        }

        #region Events
        private void InitEvents() {
            closeButton.clicked += () => TogglePanelVisibility(false);
            showBookmarkInfoEvent += Draw;
        }

        private void OnDestroy()
        {
            DeInitEvents();
        }

        private void DeInitEvents() {
            showBookmarkInfoEvent -= Draw;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Acts only on a real change of state, so calling it with the current state leaves the
        /// running watcher alone. Stopping coroutines first means at most one outside-click watcher
        /// runs, and a new one starts only when showing.
        /// </summary>
        private void TogglePanelVisibility(bool isVisible)
        {
            if (isVisible != panelHolder.activeSelf) {
                panelHolder.SetActive(isVisible);

                StopAllCoroutines();
                if(isVisible) {
                    StartCoroutine(OnPanelOpenUpdate());
                }
            }
        }

        /// <summary>
        /// Opens the panel before writing the texts. If the panel is already open, the texts are
        /// just replaced and the watcher keeps running.
        /// </summary>
        private void Draw(ShortBookmarkData data) {
            TogglePanelVisibility(true);
            nameText.text = data.BookmarkName;
            createdByText.text = data.Owner.Name + " " + data.Owner.LastName + ", " + data.Owner.Email;
            // Converted to local time and formatted with the invariant culture, so the text does
            // not follow the device's locale.
            lastUpdatedText.text = data.LastUpdate.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Polls once per frame and ends once the panel is hidden by any path. The camera comes
        /// from the parent canvas so the hit test matches how that canvas renders.
        /// </summary>
        private IEnumerator OnPanelOpenUpdate() {
            if(!panelHolder.activeSelf) {
                yield break;
            }
            var panelRectTrans = panelHolder.GetComponent<RectTransform>();
            var canvas = panelHolder.GetComponentInParent<Canvas>();
            var canvasCamera = canvas.worldCamera;

            while (panelHolder.activeSelf)
            {
                if (Input.GetMouseButtonDown(0) && !IsMouseOverPanel(panelRectTrans, canvasCamera))
                {
                    TogglePanelVisibility(false);
                    yield break;
                }
                yield return null;
            }
        }

        private bool IsMouseOverPanel(RectTransform rectTransform, Camera camera) {
            return RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, camera);
        }
        
        /// <summary>
        /// On mobile only, this stops the panel sizing to its content, drops its corner radius and
        /// expands its rect transform.
        /// </summary>
        private void ToggleMobileView() {
            if (!ApplicationConfig.IsMobile())
            {
                return;
            }

            panelHolder.GetComponent<ContentSizeFitter>().enabled = false;   
            ((FrontlineCustomImage)panelHolder.GetComponent<FrontlineImage>()).Radius = UIRadiuses.Type.None;
            Tools.Functions.ExpandRectTransform(panelHolder.GetComponent<RectTransform>(), false);   
        }
        #endregion
    }
}
