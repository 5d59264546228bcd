/*
 * Runs the fullscreen media overlay from isMediaInFullscreenVariable. True shows contentHolder and
 * a tooltip that fades in, stays four seconds and fades out; false hides the content. The exit
 * button, or two clicks within two seconds, set the variable back to false.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class FullscreenMediaViewer : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private CanvasGroup exitFullscreenTooltip;
    [SerializeField] private ScriptableVariable<bool> isMediaInFullscreenVariable;
    [SerializeField] private FrontlineButton exitFullscreenButton;
    [SerializeField] private TransformRecorder transformRecorder;
    private float lastClickTime;
    private const float doubleClickThreshold = 2;
    private Tween delayedCall;
    private float fadeDuration = 0.5f;

    private void Awake()
    {
        // Always starts out of fullscreen with the panel hidden.
        isMediaInFullscreenVariable.Value = false;
        InitEvents();

        TogglePanelVisibility(isMediaInFullscreenVariable.Value);
    }

    private void InitEvents()
    {
        isMediaInFullscreenVariable.Connect<bool>(this, TogglePanelVisibility);
        exitFullscreenButton.clicked += ExitFullscreenButtonClicked;
    }

    private void ExitFullscreenButtonClicked()
    {
        isMediaInFullscreenVariable.Value = false;
    }

    private void OnEnable()
    {
        RecordTransform(true);
    }

    private void RecordTransform(bool state)
    {
        transformRecorder.RecordTransform();
    }


    private void TogglePanelVisibility(bool isFullscreen)
    {
        contentHolder.SetActive(isFullscreen);

        ShowExitFullscreenTooltip(isFullscreen);
    }


    private void ShowExitFullscreenTooltip(bool isFullscreen)
    {
        if (!isFullscreen)
        {
            // Leaving fullscreen cancels the pending four-second wait, so its fade-out does not
            // start.
            delayedCall?.Kill();
            return;
        }

        exitFullscreenTooltip.gameObject.SetActive(true);
        exitFullscreenTooltip.GetComponent<CanvasGroup>().alpha = 0;
        // Stops fades left on the tooltip from an earlier show before restarting at alpha 0.
        exitFullscreenTooltip.DOKill();

        exitFullscreenTooltip.DOFade(1, fadeDuration).From(0).OnComplete(() =>
        {
            delayedCall = DOVirtual.DelayedCall(4, () =>
            {
                exitFullscreenTooltip.DOFade(0, fadeDuration).From(1).OnComplete(() => { exitFullscreenTooltip.gameObject.SetActive(false); });
            });
        });
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks outside this object's rectangle are ignored and do not update lastClickTime.
        if (!RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera))
        {
            return;
        }
        // Example: clicks at 10.0 s and 11.5 s are 1.5 s apart, within the 2 s threshold, so the
        // second click leaves fullscreen.
        if (Time.time - lastClickTime <= doubleClickThreshold)
        {
            isMediaInFullscreenVariable.Value = false;
        }

        lastClickTime = Time.time;
    }

}
