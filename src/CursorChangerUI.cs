/*
 * Shows a custom cursor while the pointer is over this element. When keepOnDrag is set, the cursor
 * also stays for the whole of a drag begun here, even after the pointer leaves. Pointer and drag
 * events set two flags, UpdateCursor combines them, and SetCursor calls Cursor.SetCursor only when
 * the combined state flips.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CursorChangerUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField] private Texture2D cursorTexture;
    [SerializeField] private bool keepOnDrag;
    [SerializeField] private Vector2 hotSpot = Vector2.zero;

    private Selectable selectable;
    /// <summary>
    /// Records what this component last applied, so repeated enter or exit events don't reset the
    /// cursor again.
    /// </summary>
    private bool isCursorOn = false;

    private bool isDragging = false;
    private bool isPointerAbove = false;
    private CursorMode cursorMode = CursorMode.Auto;

    private void Awake()
    {
        selectable = GetComponent<Selectable>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerAbove = true;
        // A Selectable that is not interactable never counts as hovered.
        if (selectable != null && !selectable.interactable)
        {
            isPointerAbove = false;
        }
        UpdateCursor();
    }

    public void SetCursorTexture(Texture2D texture)
    {
        // Takes effect the next time the cursor switches on, not immediately.
        cursorTexture = texture;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerAbove = false;
        UpdateCursor();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDragging = true;
        UpdateCursor();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDragging = false;
        UpdateCursor();
    }

    /// <summary>
    /// Disabling the object mid-hover or mid-drag puts back the default cursor.
    /// </summary>
    private void OnDisable()
    {
        isPointerAbove = false;
        isDragging = false;
        UpdateCursor();
    }

    private void UpdateCursor()
    {
        if (!keepOnDrag)
        {
            SetCursor(isPointerAbove);
            return;
        }

        SetCursor(isDragging || isPointerAbove);
    }

    private void SetCursor(bool state)
    {
        if (isCursorOn == state)
            return;

        isCursorOn = state;
        if (isCursorOn)
        {
            Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
        }
        else
        {
            // A null texture restores the system default cursor.
            Cursor.SetCursor(null, Vector2.zero, cursorMode);
        }
    }
}
