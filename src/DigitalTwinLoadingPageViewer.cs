/*
 * Loading page for a digital twin that mirrors load progress events into a name, a status line and
 * a slider. When the page opens it asks for a top bar that has only a back button, and pressing
 * back raises the cancel-load event.
 */
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(PageVisibilityViewer))]
public class DigitalTwinLoadingPageViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private TextMeshProUGUI digitalTwinName;
    [SerializeField] private TextMeshProUGUI statusText;
    [SerializeField] private Slider loadingSlider;

    [Header("Events")]
    [SerializeField] private ScriptableEventListener<ItemLoadEventData> digitalTwinLoadingProgressEvent;
    [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;
    [SerializeField] private ScriptableEventInvoker cancelDigitalTwinLoadEvent;

    private PageVisibilityViewer pageVisibilityViewer;    

    private void Awake()
    {
        digitalTwinLoadingProgressEvent.Connect(this, OnItemLoadingProgressEvent);
        // RequireComponent makes sure a PageVisibilityViewer is present, so the subscription below
        // has a target.
        TryGetComponent(out pageVisibilityViewer);
        pageVisibilityViewer.PageOpenedEvent += DrawTopBar;
    }

    private void OnDestroy()
    {
        pageVisibilityViewer.PageOpenedEvent -= DrawTopBar;
    }

    private void DrawTopBar()
    {
        drawXRTopBarEvent.Invoke(new XRTopBarData
        {
            Title = "Loading Digital Twin",
            ShowPin = false,
            ShowDeviceInfo = false,
            ShowUserIcon = false,
            ShowHome = false,
            ShowBack = true,
            OnReturnClicked = () => cancelDigitalTwinLoadEvent.Invoke()
        });
    }

    private void OnItemLoadingProgressEvent(ItemLoadEventData data)
    {
        digitalTwinName.text = data.ItemName;
        statusText.text = data.Status;
        // Progress is assigned directly, so it must lie in the slider's configured range, for
        // example 0 to 1 with default slider settings.
        loadingSlider.value = data.Progress;
    }
}
