/*
 * Lays out remote support video tiles from a shared list. They go either into a grid of four rows
 * or, while a video is fullscreen, with that video alone in the first row and the rest in a
 * small-video row. Update rebuilds the grid every frame unless a video is fullscreen or the list
 * is empty. It uses one tile per row on a portrait mobile screen and two per row otherwise.
 * Changes to the fullscreen and minimized variables drive those paths, and a failed or ended call
 * destroys all tiles and restores the starting rows.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Frontline.Data;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

public class SupportARVideosHolder : MonoBehaviour
{
    [SerializeField] private HorizontalLayoutGroup row1;
    [SerializeField] private HorizontalLayoutGroup row2;
    [SerializeField] private HorizontalLayoutGroup row3;
    [SerializeField] private HorizontalLayoutGroup row4;
    [SerializeField] private LayoutGroup smallVideosRow;
    [SerializeField] private GameObject smallVideoScrollView;
    [SerializeField] private ScriptableVariable<bool> isMobileFrontCameraVariable;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportDrawMenuOpen;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportPaused;
    [SerializeField] private ScriptableVariable<bool> isRemoteSupportMinimized;
    [SerializeField] private ScriptableEventListener endRemoteSupportCallEvent;
    [SerializeField] private ScriptableVariable<List<RemoteViewHolder>> remoteSupportVideos;
    [SerializeField] private ScriptableVariable<RemoteViewHolder> currentVideoInFullscreen;
    [SerializeField] private ScriptableEventListener failRemoteSupportCallEvent;
    
    /// <summary>
    /// This is the tile count per row in the two-per-row layout, and the second row is shown once
    /// the list holds more than this.
    /// </summary>
    private const int MAX_IN_ROW = 2;
    /// <summary>
    /// The video being maximized is passed to every tile when the minimized state changes, and
    /// CancelFullscreen clears it.
    /// </summary>
    private RemoteViewHolder currentMaximizedVideo;
    private Transform originalParent;
    private int originalSiblingIndex;
    public int VideoCount;
    private ScreenOrientation? currentScreenOrientation;
    /// <summary>
    /// True only for the two portrait orientations; any other value, including landscape, makes
    /// UpdateRowsMobile fall back to the desktop layout.
    /// </summary>
    bool DeviceIsPortrait
    {
        get
        {
            if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                return true;
            }

            return false;
        }
    }
    bool DeviceISLandscape
    {
        get
        {

            if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                     Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                return true;
            }
            return false;

        }
    }


    void Awake()
    {
        isRemoteSupportMinimized.OnValueChanged += SetMinimizedState;
        currentVideoInFullscreen.OnValueChanged += SetFullscreenState;
        failRemoteSupportCallEvent += Reset;
        endRemoteSupportCallEvent += Reset;

        originalParent = transform.parent;
        originalSiblingIndex = transform.GetSiblingIndex();
    }

    void OnDestroy()
    {
        isRemoteSupportMinimized.OnValueChanged -= SetMinimizedState;
        currentVideoInFullscreen.OnValueChanged -= SetFullscreenState;
        failRemoteSupportCallEvent -= Reset;
        endRemoteSupportCallEvent -= Reset;
    }

    private void SetMinimizedState(bool isMinimized)
    {
        smallVideoScrollView.gameObject.SetActive(!isMinimized && currentVideoInFullscreen.Value != null);

        // Every tile receives the new state and the maximized video, which may be null.
        for (int i = remoteSupportVideos.Value.Count - 1; i >= 0 ; i--)
        {
            remoteSupportVideos.Value[i].SetMinimizedState(isMinimized, currentMaximizedVideo);
        }

        // On restore the parent is reactivated first. Then this holder returns under it at the
        // sibling index recorded in Awake, keeping its local layout values because
        // worldPositionStays is false.
        if (!isMinimized)
        {
            originalParent.gameObject.SetActive(true);
            transform.SetParent(originalParent, false);
            transform.SetSiblingIndex(originalSiblingIndex);
        }
    }

    public void AddVideo(RemoteViewHolder video)
    {
        remoteSupportVideos.Value.Add(video);
        AddToRows(video);
    }

    private void AddToRows(RemoteViewHolder video)
    {
        video.ShowText();
        // Row1 takes the tile while it has two or fewer children, so a third tile still lands
        // there and a fourth goes to row2.
        video.transform.SetParent(row1.transform.childCount <= MAX_IN_ROW ? row1.transform : row2.transform, false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    public void RemoveVideo(RemoteViewHolder video)
    {
        remoteSupportVideos.Value.Remove(video);
        RefreshVideos();
    }
    
    private void RefreshVideos()
    {
        for (int i = remoteSupportVideos.Value.Count - 1; i >= 0 ; i--)
        {
            var video = remoteSupportVideos.Value[i];

            // With no video in fullscreen the tiles are in the rows; beside a fullscreen video they
            // are in the small row.
            if (currentVideoInFullscreen.Value == null)
            {
                AddToRows(video);
            }
            else
            {
                video.transform.SetParent(smallVideosRow.transform);
            }
        }
        
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    private void SetFullscreenState(RemoteViewHolder video)
    {
        if (video == null)
        {
            CancelFullscreen();
        }
        else
            MaximizeVideo(video).Forget();

    }

    async UniTaskVoid MaximizeVideo(RemoteViewHolder video)
    {
        // Waiting one frame applies the fullscreen layout after the value-change callback returns
        // rather than inside it.
        await UniTask.DelayFrame(1);
        isRemoteSupportPaused.Value = false;
        currentMaximizedVideo = video;
        video.ResetDrawButtonToggle();
        
        // On mobile the small-video strip and row are hidden, leaving the fullscreen tile alone;
        // other platforms show them.
        if (ApplicationConfig.IsMobile())
        {
            smallVideoScrollView.SetActive(false);
            smallVideosRow.gameObject.SetActive(false);
        }
        else
        {
            smallVideoScrollView.SetActive(true);
            smallVideosRow.gameObject.SetActive(true);
        }


        // Every other tile moves to the small row. Rows 2–4 are then hidden and the chosen tile
        // goes into row1.
        foreach (RemoteViewHolder element in remoteSupportVideos.Value.Where(element => element != video))
        {
            element.transform.SetParent(smallVideosRow.transform);
            element.ResetToggles((remoteSupportVideos.Value.Count > 1));
        }

        row2.gameObject.SetActive(false);
        row3.gameObject.SetActive(false);
        row4.gameObject.SetActive(false);
        video.transform.SetParent(row1.transform);
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);

        // After the rebuild, each video entry that has a view holder is told to update its layout
        // against the new sizes.
        foreach (var vData in ConferenceApp.Instance.AllVideosData.Where(v => v.RemoteViewHolderRef))
        {
            vData.RemoteViewHolderRef.OnUpdateLayout();
        }
        
    }

    private void CancelFullscreen()
    {
        isRemoteSupportPaused.Value = false;
        currentMaximizedVideo = null;
        // RefreshVideos runs while the fullscreen value is already null, so every tile goes back
        // through AddToRows into the grid.
        RefreshVideos();
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
        smallVideoScrollView.gameObject.SetActive(false);
        isRemoteSupportDrawMenuOpen.Value = false;

        foreach (var vData in ConferenceApp.Instance.AllVideosData.Where(v => v.RemoteViewHolderRef))
        {
            vData.RemoteViewHolderRef.OnUpdateLayout();
        }
        
    }

    void OnEnable()
    {
        // On mobile the stored orientation is cleared on each enable and disable, and
        // UpdateRowsMobile records it again on its next run.
        if (ApplicationConfig.IsMobile())
            currentScreenOrientation = null;
    }

    void OnDisable()
    {
        if (ApplicationConfig.IsMobile())
            currentScreenOrientation = null;
    }
    void UpdateRowsMobile()
    {
        currentScreenOrientation = Screen.orientation;
        VideoCount = remoteSupportVideos.Value.Count;
        if (DeviceIsPortrait)
        {
            // hasRow1, hasRow2 and hasRow3 decide rows 2, 3 and 4, and each row is toggled only
            // when its active state differs.
            var hasRow1 = VideoCount > 1;
            var hasRow2 = VideoCount > 2;
            var hasRow3 = VideoCount > 3;
            if (row2.gameObject.activeSelf != hasRow1)
                row2.gameObject.SetActive(hasRow1);
            if (row3.gameObject.activeSelf != hasRow2)
                row3.gameObject.SetActive(hasRow2);
            if (row4.gameObject.activeSelf != hasRow3)
                row4.gameObject.SetActive(hasRow3);


            // At most the first four tiles are placed, one per row. For example, three videos
            // activate row2 and row3, put tiles 0–2 into rows 1–3, and return at the hasRow3
            // check.
            if (remoteSupportVideos.Value.Count <= 0) return;
            remoteSupportVideos.Value[0].transform.SetParent(row1.transform);
            if (!hasRow1) return;
            remoteSupportVideos.Value[1].transform.SetParent(row2.transform);
            if (!hasRow2) return;
            remoteSupportVideos.Value[2].transform.SetParent(row3.transform);
            if (!hasRow3) return;
            remoteSupportVideos.Value[3].transform.SetParent(row4.transform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);


        }
        else
        {
            UpdateRowsDesktop();
        }
    }
    void UpdateRowsDesktop()
    {

        // Places up to four tiles, two per row. With three videos row2 is shown, tiles 0 and 1 go
        // into row1 and tile 2 into row2, returning before the rebuild.
        bool row2Needed = remoteSupportVideos.Value.Count > MAX_IN_ROW;
        row2.gameObject.SetActive(row2Needed);
        row3.gameObject.SetActive(false);
        row4.gameObject.SetActive(false);

        if (remoteSupportVideos.Value.Count <= 0) return;
        remoteSupportVideos.Value[0].transform.SetParent(row1.transform);
        if (remoteSupportVideos.Value.Count <= 1) return;
        remoteSupportVideos.Value[1].transform.SetParent(row1.transform);
        if (remoteSupportVideos.Value.Count <= 2) return;
        remoteSupportVideos.Value[2].transform.SetParent(row2.transform);
        if (remoteSupportVideos.Value.Count <= 3) return;
        remoteSupportVideos.Value[3].transform.SetParent(row2.transform);
        
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform as RectTransform);
    }

    void Update()
    {
        // Unity's object truth test is used here, so a destroyed fullscreen view counts as none.
        if (currentVideoInFullscreen.Value || remoteSupportVideos.Value.Count == 0)
        {
            // With a fullscreen video and only one tile left, fullscreen is cleared; an empty list
            // just skips the layout.
            if (remoteSupportVideos.Value.Count == 1)
                currentVideoInFullscreen.Value = null;
            return;
        }

        // Otherwise the grid is rebuilt every frame, so tiles added or removed since the last
        // frame are placed without an explicit call.
        if (ApplicationConfig.IsMobile())
        {
            UpdateRowsMobile();
        }
        else
        {
            UpdateRowsDesktop();
        }
    }

    public void Reset()
    {
        // Destroy takes effect at the end of the frame, so the children still count toward each
        // row's childCount until then.
        foreach (Transform child in row1.transform)
            Destroy(child.gameObject);
        foreach (Transform child in row2.transform)
            Destroy(child.gameObject);
        foreach (Transform child in row3.transform)
            Destroy(child.gameObject);
        foreach (Transform child in row4.transform)
            Destroy(child.gameObject);
        foreach (Transform child in smallVideosRow.transform)
            Destroy(child.gameObject);

        row1.gameObject.SetActive(true);
        row2.gameObject.SetActive(false);
        row3.gameObject.SetActive(false);
        row4.gameObject.SetActive(false);
        smallVideoScrollView.gameObject.SetActive(false);
    }
}
