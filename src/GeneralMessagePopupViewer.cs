/*
 * Shows a modal message popup built from GeneralMessagePopupData. Draw fills in the title,
 * message, optional device ID, buttons and an optional input field, and then places the popup on
 * its parent canvas. The placement is kept as screen fractions in positionPercents, so LateUpdate
 * and OnRectTransformDimensionsChange can work out the anchored position again when the screen or
 * the rect changes. InitEvents sends the confirm button and input submit to
 * OnConfirmationButtonClicked with the typed text, and sends both close and decline to
 * OnCloseButtonClicked. On small mobile devices, orientation changes call HandleMobileLayout; it
 * is subscribed in Start and removed in OnDestroy.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using Microsoft.MixedReality.Toolkit.Experimental.UI;
using UnityEngine.Events;
using Functions = SELVEVIK.Tools.Functions;
using SELVEVIK.Tools;
using SELVEVIK.Static;
using ApplicationConfig = SELVEVIK.Static.ApplicationConfig;

public class GeneralMessagePopupViewer : Viewer<GeneralMessagePopupData, GeneralMessagePopupEvents>
{
    [SerializeField] private FrontlineText deviceID;
    [SerializeField] private GameObject deviceIDHolder;
    [SerializeField] private FrontlineText title;
    [SerializeField] private FrontlineText message;
    [SerializeField] private FrontlineButton confirmationButton;
    [SerializeField] private FrontlineButton declineButton;
    [SerializeField] private FrontlineButton closeButton;
    [SerializeField] private FrontlineInputField inputfield;
    
    /// <summary>
    /// Optional predicate from the data; when set, it decides after every edit whether the confirm
    /// button can be clicked.
    /// </summary>
    Func<string, bool> inputValidation;
    private Canvas canvas;
    Func<Vector3> getWorldSpacePosition;
    private RectTransform rectTransform;
    /// <summary>
    /// Holds the popup position as fractions of the screen, 0 to 1 on each axis, after
    /// MoveToPosition; HandleMobileLayout instead stores the world position here, and the mobile
    /// branch of LateUpdate reads that.
    /// </summary>
    private Vector2 positionPercents;
    private Canvas parentCanvas;

    private RectTransform uiTarget;
    /// <summary>
    /// Screen size recorded in Draw; LateUpdate compares it with the current size to detect a
    /// resize.
    /// </summary>
    private Vector2 screenSize;
    /// <summary>
    /// Always false, so the mobile branches in Draw, OnRectTransformDimensionsChange and LateUpdate
    /// are not taken; HandleMobileLayout still runs from the orientation event.
    /// </summary>
    private bool isMobile => false;

    private void Start()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged += HandleMobileLayout;
        }
    }

    protected override void OnDestroy()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            SingletonMonoBehavior<ScreenSizeManager>.Instance.onOrientationChanged -= HandleMobileLayout;
        }
    }

    public override void Draw(GeneralMessagePopupData data)
    {
		parentCanvas = data.Canvas;
		getWorldSpacePosition = data.GetWorldSpacePosition;
		
		rectTransform = GetComponent<RectTransform>();
		
		// The device ID row is hidden when the ID is null or empty, though its label text is still
		// assigned.
		deviceIDHolder.SetActive(!String.IsNullOrEmpty(data.DeviceID));
        deviceID.text = "MY DEVICE ID: " + data.DeviceID;

        title.gameObject.SetActive(!String.IsNullOrEmpty(data.Title));
        title.text = data.Title;

        message.text = data.Message;
        
        // A null or empty confirmation text falls back to "Ok".
        confirmationButton.textRef.text = string.IsNullOrEmpty(data.ConfirmationButtonText)?"Ok": data.ConfirmationButtonText;

        // Toggles the field's parent, so the surrounding container is shown or hidden together
        // with the field.
        inputfield.transform.parent.gameObject.SetActive(data.HasInput);
        inputfield.contentType = data.InputFieldContentType;
        inputfield.characterLimit = data.InputFieldCharactersLimit;
        inputValidation = data.InputValidation;
        
        // remove old event data for events not being fired
        inputfield.ClearEvents();
        // A fresh SubmitEvent drops listeners added by earlier Draw calls, so one submit fires the
        // confirmation event once, passing the field's current text.
        inputfield.onSubmit = new TMP_InputField.SubmitEvent();
        inputfield.onSubmit.AddListener(val => { events.OnConfirmationButtonClicked?.Invoke(inputfield.text); });

        declineButton.textRef.text = data.DeclineButtonText;
        declineButton.gameObject.SetActive(!data.DeclineButtonText.IsNullOrEmpty());
        
        if (inputfield.placeholder is TMP_Text placeholder)
        {
            placeholder.text = data.PlaceHolder;
        }

        inputfield.text = data.DefaultString;
        
        if (inputValidation != null)
        {
            inputfield.onValueChanged += value =>
            {
                confirmationButton.interactable = inputValidation(inputfield.text);
            };
            // Sets the starting interactable state from the default text assigned above, before
            // any edit happens.
            confirmationButton.interactable = inputValidation(inputfield.text);
        }
        
        if (isMobile)
        {
            HandleMobileLayout();
        }
        else
        {
            if (data.GetWorldSpacePosition != null)
            {
                // Only reached when a position callback exists, so the second argument is false
                // and the pivot snaps toward the nearest screen corner.
                MoveToPosition(data.GetWorldSpacePosition?.Invoke() ?? data.Canvas.transform.position, getWorldSpacePosition == null);
            }
            screenSize = new Vector2(Screen.width, Screen.height);
        }

        if (data.HasInput)
        {
            // Focuses the field so the user can type without clicking it first.
            inputfield.Select();
        }
    }

    private void HandleMobileLayout()
    {
        // Alpha 0 keeps the popup invisible while the layout is pending; it goes back to 1 inside
        // the delayed callback.
        var canvasGroup = gameObject.GetOrAddComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        
		if (TryGetComponent<RectTransform>(out var myRectTransform))
		{
			// Runs one frame later, then picks a full-size layout for small phones in portrait and
			// a centered layout 400 wide otherwise.
			Functions.Instance.CallInXFrames(() =>
			{
				var isPortrait =
					Screen.orientation == ScreenOrientation.Portrait
					|| Screen.orientation == ScreenOrientation.PortraitUpsideDown;
				
				if (ApplicationConfig.IsSmallMobile() && isPortrait)
				{
					MainSceneLayoutController.ExpandRectTransform(myRectTransform);
				}
				else
				{
					MainSceneLayoutController.CenterRectTransform(myRectTransform,width:400);
				}
					
				positionPercents = transform.position;
				canvasGroup.alpha = 1;
			}, 1);
		}
    }

    protected override void InitEvents()
    {
        events = new GeneralMessagePopupEvents();
        confirmationButton.clicked += () => { events.OnConfirmationButtonClicked?.Invoke(inputfield.text); };
        closeButton.clicked += () => { events.OnCloseButtonClicked?.Invoke(); };

        // Declining raises the same close event as the close button.
        declineButton.clicked += () => { events.OnCloseButtonClicked?.Invoke(); };
    }

    /// <summary>
    /// Converts a screen-space point into an anchored position measured from the canvas's
    /// bottom-left corner. Example: point (480, 270) on a 1920x1080 screen gives fractions (0.25,
    /// 0.25) and rounded pivot (0, 0), so the popup grows up and to the right; with a 1920x1080
    /// canvas at scale factor 2, the anchored position is (240, 135).
    /// </summary>
    private void MoveToPosition(Vector2 targetPosition, bool pivotInCenter)
    {
		var canvasScaleFactor = parentCanvas.scaleFactor;
		var parentCanvasWidth = parentCanvas.pixelRect.width;
		var parentCanvasHeight = parentCanvas.pixelRect.height;

		positionPercents = new Vector2(
            targetPosition.x / Screen.width,
            targetPosition.y / Screen.height
		);
		
        var roundedPositionX = Mathf.RoundToInt(positionPercents.x);
        var roundedPositionY = Mathf.RoundToInt(positionPercents.y);

        var anchoredPositionX = positionPercents.x * parentCanvasWidth / canvasScaleFactor;
        var anchoredPositionY = positionPercents.y * parentCanvasHeight / canvasScaleFactor;

        var myRectTransform = (RectTransform)transform;
        // Rounding each fraction gives pivot 0 in the lower or left half and 1 in the upper or
        // right half (0.5 rounds to 0), so the popup extends toward the screen's interior.
        myRectTransform.pivot = pivotInCenter ? 0.5f * Vector2.one : new Vector2(roundedPositionX, roundedPositionY);
		
        myRectTransform.anchorMin = myRectTransform.anchorMax = Vector2.zero;
        myRectTransform.anchoredPosition = new Vector2(anchoredPositionX, anchoredPositionY);
    }

    /// <summary>
    /// Unity calls this when the rect size changes; it places the popup again at the callback
    /// point, or at the parent canvas position with a centered pivot when no callback is set.
    /// </summary>
    public void OnRectTransformDimensionsChange()
    {
        if (isMobile)
            return;

        if (gameObject.activeSelf)
        {
            // rebuilding is not called when this functions is used outside Draw
            if (getWorldSpacePosition != null || parentCanvas != null)
            {
				MoveToPosition(getWorldSpacePosition?.Invoke() ?? parentCanvas.transform.position, getWorldSpacePosition == null);
            }
        }
    }

    private void LateUpdate()
    {
        if (isMobile)
        {
            if (TouchScreenKeyboard.visible)
            {
                // While the on-screen keyboard is visible, the popup is raised by half its height
                // above the stored position.
                transform.position = positionPercents + Mathf.Abs(rectTransform.sizeDelta.y) / 2 * Vector2.up;
                rectTransform.ForceRebuild();
            }
            else
            {
                transform.position = positionPercents;
            }

            return;
        }

        if (parentCanvas != null)
        {
            // Applies the stored fractions again whenever the screen size differs from the one
            // recorded in Draw, so the popup keeps its relative place after a resize.
            if (screenSize.x != Screen.width || screenSize.y != Screen.height)
            {
                var canvasScaleFactor = parentCanvas.scaleFactor;
                var parentCanvasWidth = parentCanvas.pixelRect.width;
                var parentCanvasHeight = parentCanvas.pixelRect.height;
                
				var anchoredPositionX = positionPercents.x * parentCanvasWidth / canvasScaleFactor;
                var anchoredPositionY = positionPercents.y * parentCanvasHeight / canvasScaleFactor;
				
                rectTransform.anchoredPosition = new Vector2(anchoredPositionX, anchoredPositionY);
                rectTransform.ForceRebuild();
            }
        }
    }
}
