/*
 * Turns mouse presses on a UI image into 0..1 coordinates within the image's texture and passes
 * them to the shared MarkingManager to place markers. OnMouseD records where the press started.
 * OnBeginDrag marks at that recorded point and sets IsDragging, and the OnClick that follows the
 * drag is then swallowed, so one drag never yields two markers. Before marking, each handler makes
 * this instance the static active raycaster and copies its IsLocalMarking onto MarkingManager.
 * GetInputPos can reorient the coordinates for the streaming device's frame, and GetPointerPos
 * does a similar mapping for mixed reality pointers.
 */
using System.Collections;
using SELVEVIK;
using UnityEngine;
using UnityEngine.EventSystems;
using Microsoft.MixedReality.Toolkit.Input;
using Microsoft.MixedReality.Toolkit.Utilities;
using UnityEngine.UI;


public class ChalkBoardRaycaster : MonoBehaviour, IMixedRealityPointerHandler
{
    public bool IsLocalMarking;
    /// <summary>
    /// Static, so MarkingManager and DrawMarkerManager can read MousePos and LastMousePos from
    /// whichever board was pressed last.
    /// </summary>
    public static ChalkBoardRaycaster ActiveChalkBoardRaycaster;
    public Vector2 MousePos;
    public RawImage ThisRawImage;
    public RectTransform RectTransformRef;
    public Canvas RaycastCamera;
    public Vector2 LastMousePos;
    public MarkingManager MarkingManager;
    public string DeviceGuid;
    /// <summary>
    /// Static, so every board shares the one value written by the most recent GetPointerPos call.
    /// </summary>
    public static bool flipXY;
    public RectTransform PointerHolder;
    public string orientation;
    public Vector2 MouseDownPos;
    private bool IsDragging;

    void Start()
    {
        RectTransformRef = this.gameObject.GetComponent<RectTransform>();
        // MarkingManager.Instance is only assigned in MarkingManager.Start; if that has not run
        // yet, this field stays null.
        MarkingManager = MarkingManager.Instance;
    }

    public void SetActiveRaycaster()
    {
        ActiveChalkBoardRaycaster = this;
    }

    void Update()
    {
        // MousePos is refreshed every frame while the left button is held, and MarkingManager's
        // drawing coroutine reads it as the live position.
        if (Input.GetMouseButton(0))
        {
            MousePos = GetInputPos();
        }
    }

    public void OnMouseD(BaseEventData dat)
    {
        MouseDownPos = GetInputPos();
    }

    public void OnClick(BaseEventData dat)
    {
        if(((PointerEventData)dat).button != PointerEventData.InputButton.Left)
        {
            return;
        }
        // The click that ends a drag only clears the flag, so the release after a drag does not
        // place a second marker.
        if(IsDragging)
        {
            IsDragging = false;
            return;
        }
        
        SetActiveRaycaster();
        MarkingManager.IsLocalMarking = IsLocalMarking;
        Vector2 screenPos = GetInputPos();
            
        Debug.Log($"marker screenpos {screenPos}, mouse: {Input.mousePosition}");
        MarkingManager.OnScreenPressed(screenPos);
    }

    public void OnBeginDrag(BaseEventData dat)
    {
        if (((PointerEventData)dat).button != PointerEventData.InputButton.Left)
        {
            // sometimes te OnBeginDrag is triggered with wrong button pressed (middle button), for now the only fix we've found is to ignore
            // it, but it is weird.
            return;
        }

        SetActiveRaycaster();
        MarkingManager.IsLocalMarking = IsLocalMarking;
        // Uses the press position from OnMouseD, so the marker lands where the press began, not
        // where the pointer was when the drag was detected.
        Vector2 screenPos = MouseDownPos;

        Debug.Log($"marker screenpos {screenPos}, mouse: {Input.mousePosition}");
        MarkingManager.OnScreenPressed(screenPos,true);
        // Set after marking so the OnClick fired at release is ignored.
        IsDragging = true;
    }

    public void OnEndDrag()
    {
        IsDragging = false;
    }

    /// <summary>
    /// While the left button is held, writes the normalized position to LastMousePos once per
    /// frame; DrawMarkerManager projects LastMousePos into the scene.
    /// </summary>
    IEnumerable TrackMousePos()
    {
        while (Input.GetMouseButton(0))
        {
            LastMousePos = GetInputPos();
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Reorients a 0..1 position for the device that sent the frame. A remote MobileAR stream in
    /// portrait swaps the axes, so (0.2, 0.7) becomes (0.7, 0.8). An ARHeadset in portrait and any
    /// other system type mirror both axes, giving (0.8, 0.3). A landscape headset stream mirrors
    /// only y, and only when it is flipped. Local or landscape MobileAR is returned unchanged.
    /// </summary>
    Vector2 HandlePercentagePosition(Vector2 percentagePosition, SupportARFrameInformation frameInformation, bool isLandscape, bool isLocal)
    {
        switch (frameInformation.SupportArSystemType)
        {
            case SupportArSystemType.MobileAR:

                if (!isLocal && !isLandscape)
                {
                    (percentagePosition.x, percentagePosition.y) = (percentagePosition.y, 1 - percentagePosition.x);
                }

                break;

            case SupportArSystemType.ARHeadset:

                if (!isLandscape)
                {
                    percentagePosition.x = 1 - percentagePosition.x;
                    percentagePosition.y = 1 - percentagePosition.y;
                }
                else if (frameInformation.IsStreamFlipped)
                {
                    percentagePosition.y = 1 - percentagePosition.y;
                }

                break;
            default:
                percentagePosition.x = 1 - percentagePosition.x;
                percentagePosition.y = 1 - percentagePosition.y;

                break;
        }

        return percentagePosition;
    }
    
    private Vector2 GetInputPos()
    {
        # region mouse screen
        Vector2 localPosition;
        Rect canvasRect = RectTransformRef.rect;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTransformRef, Input.mousePosition, null, out localPosition);

        // Offsets from the rect's minimum corner and scales into texture pixels, clamped to [0,
        // width]. Example: rect x = -200, width 400, texture width 800, local x = 100 gives 300 *
        // 800 / 400 = 600, so xPer = 0.75. The int cast snaps the value to whole texels.
        int xS = (int)Mathf.Clamp((((localPosition.x - canvasRect.x) * ThisRawImage.texture.width) / canvasRect.width), 0, ThisRawImage.texture.width);
        int yS = (int)Mathf.Clamp((((localPosition.y - canvasRect.y) * ThisRawImage.texture.height) / canvasRect.height), 0, ThisRawImage.texture.height);

        float xPer = (float)xS / ThisRawImage.texture.width;
        float yPer = (float)yS / ThisRawImage.texture.height;

        // Without a remote view carrying frame information, the unrotated percentages are
        // returned.
        if(RemoteConnectionManager.Instance != null && RemoteConnectionManager.Instance.ActiveView != null && RemoteConnectionManager.Instance.ActiveView.ActiveArFrameInformation != null)
        {
            // Only a z rotation of exactly 0 counts as landscape; any other rotation is treated as
            // portrait.
            bool isLandscape = RectTransformRef.eulerAngles.z == 0;
            SupportARFrameInformation frameInformation = RemoteConnectionManager.Instance.ActiveView.ActiveArFrameInformation;

            return HandlePercentagePosition(new Vector2(xPer, yPer), frameInformation, isLandscape, IsLocalMarking);
        }
        return new Vector2(xPer, yPer);
        #endregion
    }

    // for fingers
    private Vector2 GetPointerPos(MixedRealityPointerEventData pointer)
    {
        Vector2 localPosition;
        Rect canvasRect = RectTransformRef.rect;
        // Moves PointerHolder onto the cursor's world position and reads back its
        // anchoredPosition, which the code then uses as a point in the board's local rectangle.
        PointerHolder.transform.position = pointer.Pointer.BaseCursor.Position;
        localPosition = PointerHolder.anchoredPosition;

        Debug.Log($"marker screenpos {localPosition}, mouse: {(Vector2)pointer.Pointer.Position} , Rect {RectTransformRef.rect.x}");

        int xS = (int)Mathf.Clamp((((localPosition.x - canvasRect.x) * ThisRawImage.texture.width) / canvasRect.width), 0, ThisRawImage.texture.width);
        int yS = (int)Mathf.Clamp((((localPosition.y - canvasRect.y) * ThisRawImage.texture.height) / canvasRect.height), 0, ThisRawImage.texture.height);

        float xPer = (float)xS / ThisRawImage.texture.width;
        float yPer = (float)yS / ThisRawImage.texture.height;

        // Mirrors both axes first; the branches below may undo this. Local MobileAR mirrors twice,
        // which restores the original values.
        xPer = Mathf.Abs(1-xPer);
        yPer = Mathf.Abs(1-yPer);

        // fix rotation
        
        if (SupportARManager.Instance.SupportArSystemType == SupportArSystemType.MobileAR && IsLocalMarking)
        {
                xPer = Mathf.Abs(1 - xPer);
                yPer = Mathf.Abs(1 - yPer);
                flipXY = false;
        }
        else if (SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView != null &&
                SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.ActiveArFrameInformation != null &&
                SELVEVIK.Singleton<RemoteConnectionManager>.Instance.ActiveView.ActiveArFrameInformation.SupportArSystemType == SupportArSystemType.MobileAR &&
                !IsLocalMarking)
        {
            // A remote MobileAR stream in portrait keeps the mirrored x and swaps the axes
            // afterwards. Example: (0.3, 0.6) is mirrored to (0.7, 0.4) and then swapped to (0.4,
            // 0.7).
            if (RectTransformRef.eulerAngles.z == 0)
            {
                xPer = Mathf.Abs(1 - xPer);
                flipXY = false;
            }
            else
            {
                flipXY = true;
            }
        }
        else if (SupportARManager.Instance.SupportArSystemType == SupportArSystemType.ARHeadset)
        {
            xPer = Mathf.Abs(1 - xPer);
            flipXY = false;
        }
        else
        {
            flipXY = false;
        }


        if (flipXY)
        {
            (xPer, yPer) = (yPer, xPer);
        }

        return new Vector2(xPer, yPer);
    }

    #region WIP hand markings

    /// <summary>
    /// Only pointer-down places a marker; the drag, up and click handlers below do nothing.
    /// </summary>
    public void OnPointerDown(MixedRealityPointerEventData eventData)
    {
        SetActiveRaycaster();
        MarkingManager.IsLocalMarking = IsLocalMarking;
        var screenPos = GetPointerPos(eventData);

        MarkingManager.OnScreenPressed(screenPos);
    }

    public void OnPointerDragged(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerUp(MixedRealityPointerEventData eventData)
    {
    }

    public void OnPointerClicked(MixedRealityPointerEventData eventData)
    {
    }
    #endregion
}
