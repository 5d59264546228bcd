/*
 * Copies a TextMeshPro label's text to the clipboard through a temporary TextEditor, then shows a
 * toast; null labels are ignored.
 */
using MaterialUI;
using TMPro;
using UnityEngine;
using TextEditor = UnityEngine.TextEditor;

public class CopyToClipboard : MonoBehaviour
{
    public void Copy(TextMeshProUGUI text)
    {
        if (text == null) return;

        TextEditor te = new TextEditor();
        te.text = text.text;
        te.SelectAll();
        te.Copy();
        ToastManager.Show("Copied to clipboard");
    }
}
