/*
 * Provides a collapsible side panel that subclasses specialize by supplying opener positions,
 * opener movement and how pages are shown or hidden. On desktop, the opener button toggles between
 * Open and Close; these animate the panel's LayoutElement width with the TweenWindow coroutine
 * while moving and rotating the opener, and ForceOpen and ForceClose reach the same end state
 * instantly. On mobile, opening and closing only activate or deactivate the panel and hide the
 * opener. Start must run before the other methods, because it caches the components, open width
 * and opener positions they use; guest sessions keep the panel and opener hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Static;
using Frontline.ScriptableData.Variables;

public class SidePanelData
{
    //Makes the side panel open or close based on the value.
    //If this is null, the panel will do nothing.
    public bool? PanelIsOpen;

    //If true, the panel will change its state immediately, otherwise it requires the user to click on the opener button.
    public bool ChangeStateImmediately;

    public bool ShowOpener = true;
}

public abstract class GeneralSidePanelViewer<Data, Events> : Viewer<Data, Events> where Data : SidePanelData where Events : new()
{
    [SerializeField] private FrontlineButton opener;

    private Transform openerChild;
    private Transform openerIcon;
    private Vector2 openerStartPosition;
    private Vector2 openerLastPosition;
    private LayoutElement layoutElement;
    /// <summary>
    /// Width the panel returns to when opened; captured from the layout in Start.
    /// </summary>
    protected float lastSize;
    /// <summary>
    /// Only one tween direction runs at a time: starting one stops the other.
    /// </summary>
    private Coroutine openCoroutine;
    private Coroutine closeCoroutine;
    private const float OPEN_CLOSE_SECONDS = 0.1f;
    private RectTransform rectTransform;
    
    /// <summary>
    /// Tracks the desktop open state; the mobile paths do not update it.
    /// </summary>
    protected bool isOpen = true;
    protected bool isMobile;
    
    /// <summary>
    /// When true, Start hides the panel and opener, and ForceOpen does nothing.
    /// </summary>
    [SerializeField] private ScriptableVariable<bool> wasLoggedInAsGuest;
    
    protected virtual void Start()
    {
        if (wasLoggedInAsGuest.Value)
        {
            gameObject.SetActive(false);
            opener.gameObject.SetActive(false);
        }
        isMobile = ApplicationConfig.IsMobile();
        rectTransform = GetComponent<RectTransform>();
        layoutElement = GetComponent<LayoutElement>();
        lastSize = GetPreferredSize();

        openerIcon = opener.GetComponentInChildren<FrontlineIcon>().transform;
        var openerTransform = opener.GetComponent<RectTransform>();

        openerStartPosition = GetOpenerOpenPositions(openerTransform);
        openerLastPosition = GetOpenerClosedPositions(openerTransform);

        openerChild = opener.transform.GetChild(0);
        opener.isToggle = false;
        InitOpener();
    }

    protected void InitOpener()
    {
        // Clearing the opener's events first keeps repeated calls from stacking several toggle
        // handlers.
        opener.ResetEvents();
        opener.clicked += () =>
        {
            if (isOpen)
                Close();
            else
                Open();
        };
    }

    protected virtual Quaternion RotationOffset()
    {
        return Quaternion.identity;
    }

    private void ShowOpenIcon()
    {
        if (openerIcon)
        {
            openerIcon.transform.localRotation = Quaternion.identity * RotationOffset();
        }
    }

    private void ShowCloseIcon()
    {
        if (openerIcon)
        {
            // The closed state flips the icon 180 degrees about Z, on top of the subclass offset.
            openerIcon.transform.localRotation = Quaternion.Euler(0, 0, 180) * RotationOffset();
        }
    }

    protected void ForceOpen()
    {
        if (wasLoggedInAsGuest.Value)
            return;
        if (isMobile)
        {
            opener.gameObject.SetActive(false);
            gameObject.SetActive(true);
            ShowCurrentPage();
            return;
        }

        opener.SetIsOnWithoutNotify(true);
        isOpen = true;
        // Passing t = 1 with equal start and end points puts the opener at its open position
        // without animating.
        LerpOpener(opener.GetComponent<RectTransform>(), openerStartPosition, openerStartPosition, 1);
        ShowOpenIcon();
        ShowCurrentPage();
        // Stopping coroutines cancels any running tween so it cannot overwrite the size set next.
        StopAllCoroutines();
        SetPreferredSize(lastSize);
    }

    protected void ForceClose()
    {
        if (isMobile)
        {
            opener.gameObject.SetActive(false);
            gameObject.SetActive(false);
            return;
        }

        opener.SetIsOnWithoutNotify(false);
        isOpen = false;
        LerpOpener(opener.GetComponent<RectTransform>(), openerLastPosition, openerLastPosition, 1);
        ShowCloseIcon();
        HidePages();
        StopAllCoroutines();
        SetPreferredSize(0);
    }

    /// <summary>
    /// Returns the panel height on mobile (0 while inactive) and the preferred width on desktop.
    /// </summary>
    private float GetPreferredSize()
    {
        if (isMobile)
        {
            if (gameObject.activeSelf) return rectTransform.rect.height;
            return 0;
        }
        else
        {
            return layoutElement.preferredWidth;
        }
    }

    private void SetPreferredSize(float size)
    {
        // Nothing is written while the panel is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
            return;
        if (isMobile)
        {
            // On mobile, sizes of 10 or less deactivate the panel; the same size is also written
            // to the width below.
            gameObject.SetActive(size > 10);
            layoutElement.minHeight = layoutElement.preferredHeight = size;
        }

        layoutElement.minWidth = layoutElement.preferredWidth = size;
    }

    protected void Open()
    {
        if (isMobile)
        {
            opener.gameObject.SetActive(false);
            gameObject.SetActive(true);
            ShowCurrentPage();
            return;
        }

        // Already open: only the opener is snapped back into place.
        if (isOpen)
        {
            LerpOpener(opener.GetComponent<RectTransform>(), openerStartPosition, openerStartPosition, 1);
        }
        else
        {
            opener.SetIsOnWithoutNotify(true);
            ShowOpenIcon();
            isOpen = true;

            if (closeCoroutine != null)
            {
                StopCoroutine(closeCoroutine);
                closeCoroutine = null;
            }

            // Tweens to the remembered width; pages appear once progress passes 0.8.
            openCoroutine = StartCoroutine(TweenWindow(lastSize, openerStartPosition, 0.8f,() =>
            {
                ShowCurrentPage();
            }));
        }
    }

    protected void Close()
    {
        if (isMobile)
        {
            opener.gameObject.SetActive(false);
            gameObject.SetActive(false);
            return;
        }

        if (!isOpen)
        {
            LerpOpener(opener.GetComponent<RectTransform>(), openerLastPosition, openerLastPosition, 1);
        }
        else
        {
            opener.SetIsOnWithoutNotify(false);
            ShowCloseIcon();
            isOpen = false;

            if (openCoroutine != null)
            {
                StopCoroutine(openCoroutine);
                openCoroutine = null;
            }

            // Collapses to 0 and hides pages early, once progress passes 0.2.
            closeCoroutine = StartCoroutine(TweenWindow(0, openerLastPosition, 0.2f, HidePages));
        }
    }

    protected void SetOpenerVisibility(bool isVisible)
    {
        // Guests never see the opener, whatever visibility is requested.
        opener.gameObject.SetActive(isVisible && !wasLoggedInAsGuest.Value);
    }

    private IEnumerator TweenWindow(float targetWidth, Vector2 openerTargetPosition, float callbackLimit, System.Action callback = null)
    {
        var parentTransform = transform.parent as RectTransform;

        var startWidth = GetPreferredSize();

        var openerRectTransform = opener.GetComponent<RectTransform>();
        // This local shadows the field and holds the opener's current position, so a reversed
        // tween continues from where the last one stopped.
        var openerStartPosition = openerRectTransform.anchoredPosition;

        // InverseLerp of the start value against itself yields 0, so progress always begins at 0.
        var t = Mathf.InverseLerp(startWidth, targetWidth, startWidth);
        var speed = 10f;
        while (t < 1)
        {
            SetPreferredSize(Mathf.Lerp(startWidth, targetWidth, t));
            LerpOpener(openerRectTransform, openerStartPosition, openerTargetPosition, t);
            LayoutRebuilder.ForceRebuildLayoutImmediate(parentTransform);
            
            // At speed 10, progress reaches 1 after about 0.1 seconds of frame time, roughly six
            // frames at 60 fps.
            t += Time.deltaTime * speed;
            if (t > callbackLimit)
            {
                // The callback is cleared after firing, so it runs once, either mid-tween or after
                // the loop.
                callback?.Invoke();
                callback = null;
            }

            yield return null;
        }

        callback?.Invoke();
        // Final values are set exactly at t = 1 because the loop exits before drawing that step.
        LerpOpener(openerRectTransform, openerStartPosition, openerTargetPosition, 1);
        SetPreferredSize(targetWidth);
        layoutElement.minWidth = targetWidth;
    }

    protected abstract bool ShowCurrentPage();

    protected abstract Vector2 GetOpenerOpenPositions(RectTransform openerTransform);
    protected abstract Vector2 GetOpenerClosedPositions(RectTransform openerTransform);
    protected abstract void LerpOpener(RectTransform openerTransform, Vector2 startPosition, Vector2 endPosition, float t);
    protected abstract void HidePages();
}
