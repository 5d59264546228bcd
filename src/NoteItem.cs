/*
 * A gallery thumbnail that tells a tap from a long press. Pointer-down starts a timer that Update
 * checks. Holding past the threshold checks this item and turns on selection mode across the
 * gallery, while releasing earlier counts as a click. A click toggles the checkbox when selection
 * mode shows it, and otherwise asks the gallery to open the note.
 */
using SELVEVIK.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NoteItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public ViewNotes notesGallery = null;
    [SerializeField] private Toggle checkbox;
    [SerializeField] private Image textSymbol;
    public string text { get; private set; }
    public Image pic;
    
    private bool isPointerDown;
    private bool longPressTriggered;
    /// <summary>
    /// In seconds: a press starting at Time.time 3.0 fires the long press on the first Update that
    /// sees a time above 4.0, and only once per press.
    /// </summary>
    private float longPressThreshold = 1f;
    private float timePressStarted;
    
    private void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            if (Time.time - timePressStarted > longPressThreshold)
            {
                longPressTriggered = true;
                OnLongClick();
            }
        }
    }

    public void Set(Sprite sprite, string text)
    {
        this.SetSprite(sprite);
        this.SetText(text);        
    }

    private void SetSprite(Sprite sprite)
    {
        if(sprite != null)
        {
            this.pic.sprite = sprite;
        }
    }

    private void SetText(string text)
    {
        this.text = text;
        // The text symbol shows only when the note has text, so null and empty both hide it.
        textSymbol.gameObject.SetActive(!string.IsNullOrEmpty(text));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        isPointerDown = true;
        longPressTriggered = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        bool wasDown = isPointerDown;
        isPointerDown = false;
        // After leaving the item isPointerDown is false, so pointer up skips this click.
        if (!longPressTriggered && wasDown)
        {
            OnClick();
        }        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerDown = false;
    }

    private void OnClick()
    {
        if (checkbox.gameObject.activeSelf)
        {
            SetCheckboxVal(!checkbox.isOn);
        }
        else
        {
            this.notesGallery.OnNoteClick(this);

        }
    }

    public void ShowCheckbox(bool state)
    {
        // Hiding clears the value silently, so no toggle event reaches the gallery while the
        // checkboxes go away.
        if (!state)
            SetCheckboxVal(false, false);
        checkbox.gameObject.SetActive(state);
    }

    private void OnLongClick()
    {
        Debug.Log("Long click");
        // The checkbox is set before ShowCheckboxes(true) so the gallery counts at least one
        // selected item and stays in selection mode instead of leaving it at zero.
        SetCheckboxVal(true);
        notesGallery.ShowCheckboxes(true);
    }

    public void OnCheckboxToggle(bool val)
    {
        this.notesGallery.OnCheckboxToggle(this, val);
    }

    public bool GetCheckboxVal()
    {
        return this.checkbox.isOn;
    }

    public void SetCheckboxVal(bool val, bool notify = true)
    {
        if (notify)
        {
            this.checkbox.isOn = val;
        }
        else
        {
            this.checkbox.SetIsOnWithoutNotify(val);
        }
    }
}
