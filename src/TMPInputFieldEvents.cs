using TMPro;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Helpers for a TMP input field: resizes to its text and wraps the selection in bold tags.
/// </summary>
public class TMPInputFieldEvents : MonoBehaviour
{
    public TMP_InputField InputFieldGo;
    public float SizeAdditive;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnInputFieldChanged()
    {
        InputFieldGo.GetComponent<RectTransform>().sizeDelta = InputFieldGo.GetComponent<RectTransform>().sizeDelta;
    }

    public void ResizeInputField()
    {
        var n = InputFieldGo.textComponent.rectTransform.rect.size;
        // Preferred text height plus SizeAdditive padding.
        float height = LayoutUtility.GetPreferredHeight(InputFieldGo.textComponent.rectTransform) + SizeAdditive;

        InputFieldGo.GetComponent<LayoutElement>().preferredHeight = height;
    }

    public void addBold()
    {
        // Runs only when text is selected.
        if (InputFieldGo.caretPosition - InputFieldGo.selectionAnchorPosition != 0)
        {
            string txt = InputFieldGo.text;
            int start = Mathf.Min(InputFieldGo.caretPosition, InputFieldGo.selectionAnchorPosition);
            int end = Mathf.Max(InputFieldGo.caretPosition, InputFieldGo.selectionAnchorPosition);
            // Inserts the closing tag first because the end follows the start, which keeps the start
            // index valid, e.g. start 2, end 5.
            txt = txt.Insert(end, "</b>");
            txt = txt.Insert(start, "<b>");
            InputFieldGo.text = txt;
        }
    }



}
