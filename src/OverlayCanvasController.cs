/*
 * Switches the overlay canvas between panels such as loading, procedure, web view and the fetching
 * popup, and drives a loading toast and a loading bar from scriptable events. A loading request
 * draws the toast and, when a progress function is given, rewrites its text with a percentage
 * every frame. All panels close once the request's end condition holds, unless a newer request has
 * replaced it. CloseAllPanels hides tooltips, draws the closed state and raises OnCloseAllPanels.
 */
using System;
using System.Collections;
using Frontline.PagesSystem;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using InnovationJam.UI.ScriptableData;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using UnityEngine;

public class OverlayCanvasController : FrontlineUIController
{
    /// <summary>
    /// Last page drawn through DrawPage; CloseAllPanels draws the closed state without changing it.
    /// </summary>
    public OverlayCanvasPanel CurrentPage { get; private set; }

    private Viewer<OverlayCanvasPanel, NoEvents> viewer;
    private Viewer<LoadingBarData, NoEvents> loadingBarViewer;
    private LoadingBarData loadingBarData;
    private LoadingToastPopupViewer loadingToastViewer;
    private Coroutine loadingTextUpdateCoroutine;
    /// <summary>
    /// End condition of the newest loading request; each earlier request compares against it to see
    /// whether it was superseded.
    /// </summary>
    private Func<bool> activeEndCondition;
    
    [SerializeField] private ScriptableEventListener<LoadingToastRequestData> OnLoadingRequestEvent;
    [SerializeField] private ScriptableEventListener CloseLoadingScreenEvent;
    [SerializeField] private ScriptableEventListener<Procedure> loadingDigitalTwinEvent;
    [SerializeField] private ScriptableEventListener<ItemLoadEventData> digitalTwinLoadingProgressEvent;
    public event Action OnCloseAllPanels;

    IEnumerator Start()
    {
        viewer = GetViewer<OverlayCanvasViewer>();
        loadingBarViewer = GetViewer<LoadingBarViewer>();
        loadingBarData = new LoadingBarData();
        CloseAllPanels();

        loadingToastViewer = GetViewer<LoadingToastPopupViewer>();

        // Event listeners are connected only after one frame, once the viewers above exist.
        yield return null;

        OnLoadingRequestEvent.Connect<LoadingToastRequestData>(this, OnLoadingRequest);
        CloseLoadingScreenEvent.Connect(this, CloseAllPanels);
        // The procedure argument is ignored.
        loadingDigitalTwinEvent.Connect<Procedure>(this, _ => OpenLoadingPanel());
        digitalTwinLoadingProgressEvent.Connect<ItemLoadEventData>(this, OnLoading);
    }

    public void OpenLoadingPanel()
    {
        FrontlineToolTipManager.Hide();
        DrawPage(OverlayCanvasPanel.LoadingDigitalTwin);
    }
    
    public void OpenPrepareProcedurePanel()
    {
        FrontlineToolTipManager.Hide();
        DrawPage(OverlayCanvasPanel.PrepareProcedureBeforeLoading);
    }
    
    public void OpenProcedure2DPanel()
    {
        FrontlineToolTipManager.Hide();
        DrawPage(OverlayCanvasPanel.Procedure2D);
    }

    public void OpenWebView()
    {
        FrontlineToolTipManager.Hide();
        DrawPage(OverlayCanvasPanel.WebView);
    }

    public void OpenFetchingPopup(string message)
    {
        DrawPage(OverlayCanvasPanel.FetchingPopup);
        loadingToastViewer.Draw(new LoadingToastPopupData()
        {
            Text = message
        });
    }

    private void OnLoadingRequest(LoadingToastRequestData requestData)
    {
        var data = new LoadingToastPopupData()
        {
            Text = requestData.Message
        };
        // The cancel handler is set right away, outside the dispatcher, and is cleared only when
        // the end condition of the latest request is met.
        loadingToastViewer.GetEvents().OnCancel = requestData.OnCancel;
        // Set right away, before the dispatched drawing, so the next request replaces it at once:
        // with request A then B, A's condition later finds B active and leaves the panels open.
        activeEndCondition = requestData.EndCondition;
        
        SELVEVIK_Battlehub.Dispatcher.Dispatcher.Current.BeginInvoke(() =>
        {
            DrawPage(OverlayCanvasPanel.FetchingPopup);
            loadingToastViewer.Draw(data);

            // Only one progress coroutine runs at a time; the previous request's coroutine is
            // stopped first.
            if (loadingTextUpdateCoroutine != null)
            {
                StopCoroutine(loadingTextUpdateCoroutine);
            }
            
            if (requestData.ProgressFunc != null)
            {
                loadingTextUpdateCoroutine = StartCoroutine(UpdateTextOnProgress(requestData.ProgressFunc, data));
            }
            
            CloseAllPanelsWhenConditionIsMet(requestData.EndCondition, loadingTextUpdateCoroutine);
        });
    }

    private IEnumerator UpdateTextOnProgress(Func<float> getProgress, LoadingToastPopupData data)
    {
        // The base text is read once, so each frame rewrites the text rather than appending to it;
        // "Loading" with progress 0.425 shows "Loading 42.5%".
        var baseText = data.Text;
        // Never ends on its own and stops only through StopCoroutine.
        while (true)
        {
            data.Text = $"{baseText} {getProgress() * 100:0.0}%";
            loadingToastViewer.Draw(data);
            yield return null;
        }
    }
    
    private void CloseAllPanelsWhenConditionIsMet(Func<bool> endCondition, Coroutine loadingTextUpdateCoroutine = null)
    {
        Functions.instance.ExecuteByCondition(endCondition, () =>
        {
            // Reference comparison, so the condition of a superseded request does nothing.
            if (endCondition != activeEndCondition)
            {
                return;
            }

            CloseAllPanels();
            if (loadingTextUpdateCoroutine != null)
            {
                StopCoroutine(loadingTextUpdateCoroutine);
            }

            loadingToastViewer.GetEvents().OnCancel = null;
        }, -1);
    }

    public void CloseAllPanels()
    {
        FrontlineToolTipManager.Hide();
        viewer.Draw(OverlayCanvasPanel.AllPanelsAreClose);
        OnCloseAllPanels?.Invoke();
    }

    private void OnLoading(ItemLoadEventData data)
    {
        // Errors while drawing progress are logged as warnings and do not stop later updates.
        try
        {
            // One LoadingBarData instance is reused for every update.
            loadingBarData.value = data.Progress;
            loadingBarData.OperationName = data.Status;
            loadingBarViewer.Draw(loadingBarData);
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    private void DrawPage(OverlayCanvasPanel panel)
    {
        // Recorded before drawing so CurrentPage matches what the viewer shows.
        CurrentPage = panel;
        viewer.Draw(CurrentPage);
    }
}
