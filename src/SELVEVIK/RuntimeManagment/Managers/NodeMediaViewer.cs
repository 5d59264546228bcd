/*
 * Shows a procedure node's media attachments (images, GIFs, videos and PDFs) one at a time, with
 * next and back buttons, and can move itself from its original parent into a shared fullscreen
 * holder and back. Shared scriptable variables and events are connected in Awake and route changes
 * of the active node, the popup state, the procedure-open state, the fullscreen flag and media
 * URLs into LoadNode, OnFullScreenState, Reset and LoadURL. Each load clears the view through
 * Reset and then dispatches on the file type. Images are downloaded and turned into sprites, while
 * GIFs are handed to a GIF player by file id. Videos go out through a loading event, using a
 * locally persisted copy when one exists, and PDFs only open in fullscreen or from the open-PDF
 * button. The fullscreen state lives in a private flag that is mirrored into a shared variable, so
 * other viewers and UI see the same value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using SELVEVIK.ExtensionFuncs;
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Application = UnityEngine.Application;
using Debug = UnityEngine.Debug;
using File = System.IO.File;

namespace SELVEVIK.RuntimeManagment.Managers
{
    using Procedure = SELVEVIK.Data.Procedure;

    /// <summary>
    /// Pointer clicks are handled here to detect double clicks, which toggle fullscreen.
    /// </summary>
    public class NodeMediaViewer : MonoBehaviour, IPointerClickHandler
    
    {
        public bool IsXRMediaViewer;
        public bool IsDigitalTwinMediaViewer;
        /// <summary>
        /// These role flags decide whether OnFullScreenState may act. A popup viewer also shows or
        /// hides itself with the popup-open variable.
        /// </summary>
        public bool IsPopupMediaViewer;
        public PDFViewer PdfViewer;
        public VideoControlsViewer VideoControlsViewer;
        public static NodeMediaViewer Instance;
        public Image ImageHolder;
        [SerializeField] private FrontlineButton fullscreenButton;
        [SerializeField] private FrontlineButton openPdfButton;
        public float AmountSlideScaleUnit = 10f;
        public GameObject ImageParent;
        public GameObject VideoHolder;
        public GameObject PdfHolder;
        public GameObject PdfViewerHolder;
        public GameObject ControlsGo;
        public GameObject GifHolder;
        public ProGifPlayerPanel GifPlayerPanel;
        /// <summary>
        /// Captured once in Awake; leaving fullscreen reparents the viewer back here.
        /// </summary>
        private Transform origParent;
        private Image bg;


        public Slider AmounSlider;
        public List<FrontlineButton> nextMediaButtons;
        public List<FrontlineButton> backMediaButtons;
        public List<FileSchema> NodeAttachments;
        /// <summary>
        /// Index into NodeAttachments. SetAttachment rejects out-of-range values, but
        /// NextAttachment and BackAttachment rely on SetNextBackButtonsState hiding the buttons at
        /// the ends.
        /// </summary>
        public int ActiveAttachment;
        public UnityEvent OnLoadAttachment;
        private bool _isMediaInFullscreen = false;
        [SerializeField] private GameObject LoaderImage;

        /// <summary>
        /// Keeps the private flag and the shared variable in step. The variable is also connected
        /// to OnFullScreenState in InitEvents, and equal values are not written again.
        /// </summary>
        private bool isMediaInFullscreen
        {
            get => _isMediaInFullscreen;
            set
            {
                _isMediaInFullscreen = value;
                if (isMediaInFullscreenVariable && isMediaInFullscreenVariable.Value != value)
                {
                    isMediaInFullscreenVariable.Value = value;
                }
            }
        }

        [SerializeField] private ScriptableVariable<Transform> fullscreenMediaHolder;
        [SerializeField] private ScriptableVariable<bool> isMediaInFullscreenVariable;
        [SerializeField] private ScriptableEventInvoker<string, bool> videoLoadingRequestEvent;
        [SerializeField] private ScriptableEventInvoker onResetVideo;
        [SerializeField] private ScriptableEventListener<float> onVideoReadyToPlay;
        [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
        [SerializeField] private ScriptableVariable<Node> activeProcedureNodePopup;
        [SerializeField] private ScriptableEventListener<string> loadMediaUrlEvent;
        [SerializeField] private ScriptableEventListener<Procedure> openMediaEvent;
        [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
        [SerializeField] private ScriptableVariable<bool> isProcedureOpen;
        [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;
        [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
        [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
        [SerializeField] private ScriptableVariable<bool> isProcedureNodePopupOpen;

        VerticalLayoutGroup verticalLayoutGroup;
        ContentSizeFitter contentSizeFitter;
        /// <summary>
        /// Padding saved in Start, zeroed in fullscreen and restored when fullscreen is left.
        /// </summary>
        RectOffset defaultPadding;

        private const float doubleClickThreshold = 0.5f;
        /// <summary>
        /// A negative value means no first click is pending. Any non-negative value is the time of
        /// the first click of a possible double click.
        /// </summary>
        private float lastClickTime = -1f;


        /// <summary>
        /// Drives which of the fullscreen button, the open-PDF button and the PDF viewer
        /// TogglePdfButton shows.
        /// </summary>
        private bool isCurrentAttachmentPdf;

        /// <summary>
        /// Deferred load bound to the last PDF attachment, invoked by the open-PDF button. It stays
        /// set after other attachments load, but isCurrentAttachmentPdf is cleared by Reset.
        /// </summary>
        private Action loadPDFAttachment;
        
        
        void Awake()
        {
            isMediaInFullscreen = false;
            TryGetComponent(out bg);
            if (origParent == null)
            {
                origParent = transform.parent;
            }

            // Recorded before any fullscreen move so the viewer can return to the same slot among
            // its siblings.
            originalIndex = transform.GetSiblingIndex();
            InitButtons();
            InitEvents();
            // At startup the main node loads only when no popup node is set. An open popup then
            // loads its own node, which may fall back to the main node.
            if (activeProcedureNode.Value != null && activeProcedureNodePopup.Value == null)
            {
                LoadNode(activeProcedureNode.Value);
            }

            if (isProcedureNodePopupOpen.Value)
            {
                LoadPopupNode(activeProcedureNodePopup.Value);
            }
        }

        private void InitButtons()
        {
            if (fullscreenButton)
            {
                fullscreenButton.isOn = isMediaInFullscreen;
            }

            if (openPdfButton)
            {
                // The button is subscribed twice: first to enter fullscreen, then to load the PDF.
                // The null-conditional call does nothing if no PDF attachment has set the
                // delegate.
                openPdfButton.clicked += () => { OnFullScreenState(true); };
                openPdfButton.clicked += () => { loadPDFAttachment?.Invoke(); };
            }

            backMediaButtons.ForEach(backButton => backButton.clicked += BackAttachment);
            nextMediaButtons.ForEach(nextButton => nextButton.clicked += NextAttachment);
        }

        private void InitEvents()
        {
            activeProcedureNode.Connect(this, LoadNode);
            isMediaInFullscreenVariable.Connect(this, OnFullScreenState);
            onVideoReadyToPlay.Connect(this, OnVideoReadyToPlay);
            loadMediaUrlEvent.Connect(this, LoadURL);
            isProcedureOpen.Connect(this, OnProcedureOpenChanged);
            openMediaEvent.Connect(this, OnMediaProcedureOpened);

            isProcedureNodePopupOpen.Connect(this, OnProcedureNodePopUpOpened);
        }

        /// <summary>
        /// Closing the popup makes every viewer reload the main procedure node. Only the popup
        /// viewer hides or shows itself with the state.
        /// </summary>
        private void OnProcedureNodePopUpOpened(bool state)
        {
            if (IsPopupMediaViewer)
            {
                gameObject.SetActive(state);
            }

            if (!state)
            {
                LoadNode(activeProcedureNode.Value);
            }
        }

        // Start is called before the first frame update
        public void Start()
        {
            // Assumes a VerticalLayoutGroup on this object. Without one, reading its padding
            // throws.
            TryGetComponent(out verticalLayoutGroup);
            defaultPadding = verticalLayoutGroup.padding;
        }


        void OnEnable()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks outside this viewer's rect are ignored, so they neither count nor reset the
            // pending first click.
            if (!RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), eventData.position,
                    eventData.pressEventCamera))
            {
                return;
            }


            float currentTime = Time.time;
            float timeSinceLastClick = currentTime - lastClickTime;

            // Example: a click at 3.0 s stores 3.0, and a click at 3.4 s gives 0.4 ≤ 0.5, so
            // fullscreen toggles. The time resets to -1, so a third click at 3.6 s starts a new
            // pair instead of toggling back.
            if (lastClickTime >= 0 && timeSinceLastClick <= doubleClickThreshold)
            {
                OnFullScreenState(!isMediaInFullscreen); // Double click detected!
                lastClickTime = -1f; // Reset for next double click
            }
            else
            {
                lastClickTime = currentTime; // Update for next click
            }
        }

        private void SetFullScreenButtonVisibility(bool state)
        {
            if (!fullscreenButton)
            {
                return;
            }

            fullscreenButton.gameObject.SetActive(state);
        }

        private void OnMediaProcedureOpened(Procedure procedure)
        {
            if (procedure == null)
            {
                return;
            }

            // Only MEDIA-type procedures are shown here, as a single item without navigation.
            if (procedure.ProcedureType == ProcedureTypeEnum.MEDIA)
            {
                ShowSingleMediaItem(activeProcedure.Value.MediaProcedureFile.ToScheme());
            }
        }


        void DrawTopBar(string name)
        {
            drawXRTopBarEvent.Invoke(new XRTopBarData()
            {
                Title = name,
                ShowPin = true,
                ShowDeviceInfo = true,
                ShowUserIcon = true,
                ShowBack = true,
                OnReturnClicked = () => { PagesService.GoBack(); }
            });
        }


        /// <summary>
        /// Closing the procedure leaves fullscreen and clears the media. The flag is cleared
        /// explicitly because OnFullScreenState can return early without updating it.
        /// </summary>
        void OnProcedureOpenChanged(bool state)
        {
            if (!state)
            {
                OnFullScreenState(false);
                Reset();
                isMediaInFullscreen = false;
            }
        }

        /// <summary>
        /// The video ratio is unused here; readiness only hides the loader.
        /// </summary>
        private void OnVideoReadyToPlay(float videoRatio)
        {
            if (LoaderImage)
            {
                LoaderImage.SetActive(false);
            }
        }

        void LoadPopupNode(Node activePopupNode)
        {
            if (activePopupNode == null)
            {
                // The property pattern is false when the node or its list is null. In that case
                // LoadNode is still called and returns early on a null node.
                if (activeProcedureNode.Value?.NodeMediaFilesRefs is { Count: 0 })
                {
                    isProcedureMediaPanelOpen.Value = false;
                }
                else
                {
                    LoadNode(activeProcedureNode.Value);
                }
            }
            else
            {
                // A popup node with no media closes the media panel instead of showing an empty
                // viewer.
                if (activePopupNode.NodeMediaFilesRefs.Count == 0)
                {
                    isProcedureMediaPanelOpen.Value = false;
                }
                else
                {
                    ControlsGo.SetActive(false);
                    LoadNode(activePopupNode);
                }
            }
        }

        public void LoadNode(Node activeNode)
        {
            if (activeNode == null)
            {
                return;
            }

            // Resets here, so the first attachment below is loaded with reset off to avoid
            // clearing twice.
            Reset();


            NodeAttachments = activeNode.NodeMediaFilesRefs;
            ActiveAttachment = 0;
            // With an empty list both navigation buttons end up hidden: 0 != 0 is false and 0 < -1
            // is false.
            SetNextBackButtonsState();

            if (NodeAttachments.Count > 0)
            {
                LoadAttachment(NodeAttachments[0], false);
            }
        }

        #region <ATTACHMENTS>

        /// <summary>
        /// Out-of-range indexes, including any index on an empty list, are ignored without changing
        /// the current attachment.
        /// </summary>
        public void SetAttachment(int newAttachment)
        {
            if (newAttachment < 0 || newAttachment >= NodeAttachments.Count)
            {
                return;
            }

            ActiveAttachment = newAttachment;
            ActivateNewAttachment();
        }

        public void NextAttachment()
        {
            ActiveAttachment++;
            ActivateNewAttachment();
        }

        public void BackAttachment()
        {
            ActiveAttachment--;
            ActivateNewAttachment();
        }


        private void ActivateNewAttachment()
        {
            SetNextBackButtonsState();
            LoadAttachment(NodeAttachments[ActiveAttachment]);
        }

        /// <summary>
        /// Example with three attachments: at index 0, back is hidden and next is shown. At index
        /// 2, next is hidden because 2 &lt; 2 is false.
        /// </summary>
        public void SetNextBackButtonsState()
        {
            backMediaButtons.ForEach(go => go.gameObject.SetActive(ActiveAttachment != 0));
            nextMediaButtons.ForEach(go => go.gameObject.SetActive(ActiveAttachment < NodeAttachments.Count - 1));
        }

        /// <summary>
        /// Callers that have just called Reset pass reset as false, as LoadNode does.
        /// </summary>
        public void LoadAttachment(FileSchema attachment, bool reset = true)
        {
            if (reset)
            {
                Reset();
            }

            if (IsPopupMediaViewer)
            {
                this.gameObject.SetActive(true);
            }

            // Controls follow this object's own active flag, which a popup viewer has just forced
            // on.
            ControlsGo.SetActive(this.gameObject.activeSelf);

            // Raised before the null check, so listeners fire even when there is nothing to show.
            OnLoadAttachment.Invoke();

            if (attachment == null)
            {
                return;
            }

            // When already in fullscreen, the layout is applied again because Reset has just
            // restored the fullscreen button visibility.
            if (isMediaInFullscreen)
            {
                OnFullScreenState(true);
            }

            switch (attachment.FileType)
            {
                case fileTypeEnum.image:
                    LoadImageAttachment(attachment);
                    break;
                case fileTypeEnum.video:
                    LoadVideoAttachment(attachment);
                    break;
                case fileTypeEnum.pdf:
                    LoadPdfAttachment(attachment);
                    break;
                default:
                    // Reset has already run when reset is true, so an unknown type leaves an empty
                    // view before the exception propagates.
                    throw new ArgumentOutOfRangeException();
            }
        }

        void LoadImageAttachment(FileSchema attachment)
        {
            string fileExtension = attachment.FileExtension;
            // The extension is accepted with or without a leading dot.
            if (fileExtension == "gif" || fileExtension == ".gif")
            {
                ResetGifImageState();
                GifPlayerPanel.SetGifURL(attachment.FileId);
                GifPlayerPanel.Play();
            }
            else
            {
                // The image stays hidden, with the loader shown, until the download completes and
                // the sprite is assigned.
                ResetImageState();
                SetLoadIconActiveState(true);
            
                NetworkManager.NetworkManager.GetFileFromServerUWR(attachment.FileId, Functions.instance).Then(bytes =>
                {
                    ImageHolder.gameObject.SetActive(true);
                    SetLoadIconActiveState(false);
                    ImageHolder.sprite = NetworkManager.NetworkManager.CreateSprite(bytes, 2048);
                    ImageHolder.preserveAspect = true;
                });
            }
        }

        void LoadVideoAttachment(FileSchema attachment)
        {
            VideoHolder.SetActive(true);
            SetLoadIconActiveState(true);
            // The persisted path is derived from the attachment's _id. A PDF that LoadPdfView
            // downloads is saved under the same kind of path.
            var pathToFile = Functions.GetPersistedFilename(attachment._id);

            // When a copy of the file is already saved locally, the loader is hidden and the
            // local copy is played.
            var source = attachment.FileId;
            if (System.IO.File.Exists(pathToFile))
            {
                SetLoadIconActiveState(false);
                source = pathToFile;
            }

            VideoControlsViewer.gameObject.SetActive(true);

            // Autoplay defaults to on. If reading the setting throws, for example because there is
            // no active procedure or settings, the default is kept and the error is logged.
            var val = true;

            try
            {
                val = activeProcedure.Value.Settings.VideoAutoPlay;
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to get default " + e);
            }

            // For a remote source the loader stays visible until the video-ready event hides it.
            videoLoadingRequestEvent.Invoke(source, val);
        }

        void LoadPdfAttachment(FileSchema attachment)
        {
            PdfHolder.gameObject.SetActive(true);
            // Outside fullscreen the document is not loaded yet; only the open-PDF button is
            // offered.
            loadPDFAttachment = () => { LoadPdfView(attachment); };
            isCurrentAttachmentPdf = true;
            TogglePdfButton(isMediaInFullscreen);
            if (isMediaInFullscreen)
            {
                LoadPdfView(attachment);
            }
        }

        /// <summary>
        /// If there is no fullscreen holder, it returns before touching any button. Otherwise: for
        /// a PDF outside fullscreen only the open-PDF button shows; for a PDF in fullscreen the
        /// fullscreen button and viewer show; for any other type only the fullscreen button shows.
        /// </summary>
        void TogglePdfButton(bool isFullscreen)
        {
            if (fullscreenMediaHolder.Value == null)
            {
                Debug.Log("No fullscreen media holder");
                
                return;
            }
            
            if (fullscreenButton)
            {
                SetFullScreenButtonVisibility(!isCurrentAttachmentPdf || isFullscreen);
            }

            if (openPdfButton)
            {
                openPdfButton.gameObject.SetActive(!isFullscreen && isCurrentAttachmentPdf);
            }

            if (PdfViewerHolder)
            {
                PdfViewerHolder.gameObject.SetActive(isFullscreen && isCurrentAttachmentPdf);
            }
        }

        void LoadPdfView(FileSchema attachment)
        {
            PdfViewerHolder.SetActive(true);
            var pathToPdf = Functions.GetPersistedFilename(attachment._id);
            // A locally persisted copy is opened directly. Otherwise the file is downloaded and
            // written to the same path, so later opens use the local copy.
            if (File.Exists(pathToPdf))
            {
                try
                {
                    PdfViewer.LoadDocumentFromFile(pathToPdf);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    // A failed local load hides only the viewer holder, while a failed download or
                    // write below hides the whole PDF holder.
                    PdfViewerHolder.SetActive(false);
                }
            }
            else
            {
                NetworkManager.NetworkManager.GetFileFromServer(attachment, bytes =>
                {
                    try
                    {
                        File.WriteAllBytes(pathToPdf, bytes);
                        PdfViewer.LoadDocumentFromFile(pathToPdf);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error loading pdf" + e.Message);
                        PdfHolder.SetActive(false);
                    }
                });
            }
        }

        #endregion

        private void ResetImageState()
        {
            if (ImageParent)
            {
                ImageParent.gameObject.SetActive(true);
            }

            // The holder stays hidden until a sprite arrives, and its zoom, pan and rotation
            // return to identity.
            ImageHolder.gameObject.SetActive(false);
            ResetImage();
        }

        private void ResetGifImageState()
        {
            GifHolder.gameObject.SetActive(true);
            GifPlayerPanel.gameObject.SetActive(true);
        }

        void Reset()
        {
            if (fullscreenButton)
            {
                // Removing before adding leaves a single subscription of OnFullScreenState,
                // however often Reset runs.
                fullscreenButton.onValueChanged -= OnFullScreenState;
                fullscreenButton.onValueChanged += OnFullScreenState;
            }
            
            // These run outside the try block, so controls, the PDF viewer and the PDF flag are
            // cleared even if a later step throws.
            ControlsGo.SetActive(false);
            PdfViewerHolder.SetActive(false);
            isCurrentAttachmentPdf = false;

            // An exception at any step here skips the remaining hides and is only logged.
            try
            {
                onResetVideo.Invoke();

                VideoHolder.SetActive(false);
                ImageHolder.gameObject.SetActive(false);
                
                if (ImageParent)
                {
                    ImageParent.gameObject.SetActive(false);
                }

                if (fullscreenButton)
                {
                    SetFullScreenButtonVisibility(true);
                }

                SetLoadIconActiveState(false);

                PdfViewer.UnloadDocument();

                PdfHolder.SetActive(false);
                AmounSlider.value = 0;
                AmounSlider.maxValue = 1;
                // Stop is called only while the GIF panel is active in the hierarchy.
                if (GifPlayerPanel.gameObject.activeInHierarchy)
                {
                    GifPlayerPanel.Stop();
                }

                GifHolder.SetActive(false);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private void SetLoadIconActiveState(bool state)
        {
            if (LoaderImage != null)
            {
                LoaderImage.SetActive(state);
            }
        }

        public void ResetImage()
        {
            // The identity transform is what Update compares against to decide whether the reset
            // button is needed.
            ImageHolder.transform.localScale = Vector3.one;
            ImageHolder.transform.localPosition = Vector3.zero;
            ImageHolder.transform.localEulerAngles = Vector3.zero;
        }

        public GameObject ResetBtn;

        // Update is called once per frame
        void Update()
        {
            if (ImageHolder.gameObject.activeSelf)
            {
                if (ResetBtn)
                {
                    // Only horizontal scale and horizontal position are checked, so a purely
                    // vertical pan leaves the button hidden.
                    ResetBtn.SetActive(ImageHolder.transform.localScale.x != 1 ||
                                       ImageHolder.transform.localPosition.x != 0);
                }
            }


            // The FullScreen hotkey only ever leaves fullscreen here; it never enters it.
            if (!HotkeyManager.IsKeyDown(HotKey.FullScreen))
            {
                return;
            }

            OnFullScreenState(false);
        }

        private int originalIndex;


        public void OnFullScreenState(bool isFullscreen)
        {
            // The viewer does not move when the digital twin is open and this is not the twin
            // viewer, when the popup state does not match this viewer's popup role, or on a
            // headset. Example: a popup viewer while the popup is closed fails the second check
            // and is hidden.
            if (isDigitalTwinOpen.Value && !IsDigitalTwinMediaViewer
                || (isProcedureNodePopupOpen.Value != IsPopupMediaViewer)
                || ApplicationConfig.IsHeadset())
            {
                // The early return leaves the flag unchanged. A non-popup viewer stays visible
                // only while no viewer has the flag set.
                var state = !isMediaInFullscreen && !IsPopupMediaViewer;
                gameObject.SetActive(state);
                return;
            }

            gameObject.SetActive(true);
            if (isFullscreen)
            {
                fullscreenMediaHolder.Value.gameObject.SetActive(true);
            }

            ((RectTransform)transform).SetStretched();
            // Entering fullscreen moves the viewer under the shared holder as its last child.
            // Leaving it restores the original parent and the index saved in Awake.
            transform.parent = isFullscreen ? fullscreenMediaHolder.Value : origParent;
            if (isFullscreen)
            {
                transform.SetAsLastSibling();
            }
            else
            {
                transform.SetSiblingIndex(originalIndex);
            }

            TogglePdfButton(isFullscreen);

            if (GifPlayerPanel.gameObject.activeSelf && gameObject.activeSelf)
            {
                // The GIF is refit in a coroutine because the new parent's size only applies after
                // layout runs.
                StartCoroutine(OnFullScreenStateCo(isFullscreen));
            }

            if (isFullscreen)
            {
                fullscreenMediaHolder.Value.gameObject.SetActive(true);

                if (IsPopupMediaViewer)
                {
                    fullscreenButton.gameObject.SetActive(false);
                }


                if (verticalLayoutGroup)
                {
                    verticalLayoutGroup.padding = new RectOffset(0, 0, 0, 0);
                }
            }
            else
            {
                if (verticalLayoutGroup)
                {
                    verticalLayoutGroup.padding = defaultPadding;
                }
            }

            ((RectTransform)ControlsGo.transform).SetStretched();

            // The size fitter is turned off in fullscreen so the stretched rect is not shrunk back
            // to its content. The background image is hidden for the same mode.
            if (TryGetComponent(out contentSizeFitter))
            {
                contentSizeFitter.enabled = !isFullscreen;
            }


            if (bg != null)
            {
                bg.enabled = !isFullscreen;
            }


            if (isMediaInFullscreen != isFullscreen)
            {
                isMediaInFullscreen = isFullscreen;
            }

            if (fullscreenButton && fullscreenButton.isOn != isFullscreen)
            {
                // The toggle is updated silently to match the state reached by other routes, such
                // as double clicks, the hotkey or the shared variable.
                fullscreenButton.SetIsOnWithoutNotify(isFullscreen);
            }

            if (VideoControlsViewer.gameObject.activeSelf)
            {
                VideoControlsViewer.ReadjustVideoDisplay();
            }

            // Leaving fullscreen while no procedure is open also clears the media.
            if (!isFullscreen && !isProcedureOpen.Value)
            {
                Reset();
            }
        }

        IEnumerator OnFullScreenStateCo(bool fullScreen)
        {
            // Waits one frame for the reparented layout, fits the GIF image to its parent, then
            // waits another frame before restarting playback.
            yield return null;

            GifPlayerPanel.m_GifRawImage.GetComponent<RectTransformModifier>().FitSizeToParent();
            yield return null;
            GifPlayerPanel.Stop();
            GifPlayerPanel.Play();
        }

        public void LoadURL(string url)
        {
            Reset();
            // The viewer is cleared first, then the URL is opened outside the application.
            Application.OpenURL(url);
        }


        public void ShowSingleMediaItem(FileSchema toScheme)
        {
            // Setting the flag first makes LoadAttachment enter fullscreen. Navigation buttons are
            // hidden here, and LoadAttachment does not show them again.
            isMediaInFullscreen = true;
            nextMediaButtons.ForEach(x => x.gameObject.SetActive(false));
            backMediaButtons.ForEach(x => x.gameObject.SetActive(false));
            LoadAttachment(toScheme, true);
        }
    }
}
