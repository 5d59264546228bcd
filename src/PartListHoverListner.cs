using System;
using SELVEVIK.Lists.SceneObjects;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns pointer events on a parts list row into hover highlighting, mobile long-press or
/// two-finger input, and selection on desktop.
/// </summary>
public class PartListHoverListner : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
    IPointerUpHandler
{
    public SceneObjectListItem SceneObjectListItemRef;

    // These fields hold the time when the finger is down and 
    //a bool is set only if two fingers is clicked
    private DateTime fingerDownTimeTime;

    private const int longPressDuration = 400;
    private bool isTwoFingersClick;

    // Start is called before the first frame update
    void Start () {
        // Falls back to the parent list item when none is assigned in the inspector.
        if (!SceneObjectListItemRef) {
            SceneObjectListItemRef = GetComponentInParent<SceneObjectListItem> ();
        }
    }

    public void OnPointerEnter (PointerEventData eventData) {
        //# Set hover value as true to use TOOL_TIP in hierarchy
        ShowInPartsListManager.Instance.isItHoverOnPartsCatalog = true;
        // Clears hover feedback if joint or bone was already hovered
        if (SceneObjectListItem.CurrentHoveredItem != null && ShowInPartsListManager.Instance.CanHighlightOnHoverOnPartsCatalog) {
            // Sends null first so the previously hovered object is cleared before the new one is
            // highlighted.
            InteractableObject.onHoveredObjectChanged?.Invoke (null);
        }
        //Highlight Hovered object is a bone or a joint and save this item as CurrentHoveredItem
        SceneObjectListItem.CurrentHoveredItem = SceneObjectListItemRef;
        if (ShowInPartsListManager.Instance.CanHighlightOnHoverOnPartsCatalog) {
            InteractableObject.onHoveredObjectChanged?.Invoke (SceneObjectListItemRef.InteractableObjectHolderRef.interactable);
        }
        SceneObjectListItem.CurrentHoveredItem.isHovered = true;
    }

    public void OnPointerExit (PointerEventData eventData) {
        // Only the row that owns the hover clears it, so an exit arriving late from an old row
        // cannot wipe a newer hover.
        if (SceneObjectListItem.CurrentHoveredItem == SceneObjectListItemRef) {
            InteractableObject.onHoveredObjectChanged?.Invoke (null);
            ShowInPartsListManager.Instance.isItHoverOnPartsCatalog = false;
            SceneObjectListItem.CurrentHoveredItem = null;
            InteractableObject.currentHoveredObject = null;
            SceneObjectListItemRef.isHovered = false;
        }
    }

    void OnDisable () {
        // Passes null, which is fine because OnPointerExit never reads eventData; disabling a row
        // releases any hover it holds.
        OnPointerExit (null);
    }

    public void OnPointerDown (PointerEventData eventData) {
        // Timing is only recorded on mobile while the catalog is not being edited; otherwise the
        // long-press measure uses an older down time.
        if (!ShowInPartsListManager.instance.IsEditingPartsCatalog && ApplicationConfig.IsMobile ()) {
            // On mobile devices, Whenever a user clicks down we save the time
            //  'fingerDownTimeTime' with the help of the DateTime object.
            fingerDownTimeTime = DateTime.Now;
            // isTwoFingersClick' value is set true only when the user held his 
            // finger after two fingers on the screen are detected
            isTwoFingersClick = Input.touches.Length == 2;
            // Marks this row as current so OnPointerUp can clear it once the press ends.
            SceneObjectListItem.CurrentHoveredItem = SceneObjectListItemRef;
        }
    }

    public void OnPointerUp (PointerEventData eventData) {
        if (ApplicationConfig.IsMobile ()) {
            // Check if the user is holding finger down for 400(const value)
            bool longPress = (DateTime.Now - fingerDownTimeTime).TotalMilliseconds >= longPressDuration;
            // Check if the user has made a two-fingers tap
            bool twoFinger = Input.touches.Length == 2 && isTwoFingersClick;
            //we call SelectPart to indicate that our press action has ended for two finger tap
            ShowInPartsListManager.instance.SelectPart (twoFinger, longPress);
            //For duplicate Actions if the CurrentHoveredItem is this 
            //Assign Current item to null
            if (SceneObjectListItem.CurrentHoveredItem == SceneObjectListItemRef) {
                SceneObjectListItem.CurrentHoveredItem = null;
            }
        } else {
            // No selection while a camera rotate or move hotkey is held, so dragging the view does
            // not pick parts.
            if (!HotkeyManager.IsKey (HotKey.RotateCamera) && !HotkeyManager.IsKey (HotKey.Pan)) {
                bool isRightButton = eventData.button == PointerEventData.InputButton.Right;
                // Because && binds tighter than ||, any button other than the right one always
                // selects, and a right click selects only when the hovered item is not already
                // selected.
                if (SceneObjectListItem.CurrentHoveredItem != null && !SceneObjectListItem.CurrentHoveredItem.InteractableObjectHolderRef.IsSelected || !isRightButton) {
                    SceneObjectListItemRef.SetSelected (true);
                }
            }
        }
    }
}
