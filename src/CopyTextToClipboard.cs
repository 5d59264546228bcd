/*
 * Copies a TextMeshPro label's text to the clipboard on pointer down. It falls back to a label on
 * the same object and removes itself in Start when there is none.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using MaterialUI;

public class CopyTextToClipboard : MonoBehaviour, IPointerDownHandler
{
    public TextMeshProUGUI text;
    public string message;

    private void Start()
    {
        if (text == null)
        {
            text = GetComponent<TextMeshProUGUI>();
        }

        if (text == null)
        {
            Destroy(this);
            return;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        CopyText();
    }

    public void CopyText()
    {
        // Empty text copies nothing and shows no toast, and the toast also needs a non-empty
        // message.
        if (text == null || string.IsNullOrEmpty(text.text))
        {
            return;
        }

        ClipboardExtension.CopyToClipboard(text.text);
        if (!string.IsNullOrEmpty(message))
        {
            ToastManager.Show(message);
        }
    }
}
