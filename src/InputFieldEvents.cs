/*
 * Adjusts a bound legacy InputField: ResizeInputField measures the wrapped text and sets the
 * layout height to fit it, and addBold wraps the current selection in rich-text bold tags.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldEvents : MonoBehaviour
{
    public InputField InputFieldGo;

    public void OnInputFieldChanged()
    {
        InputFieldGo.GetComponent<RectTransform>().sizeDelta = InputFieldGo.GetComponent<RectTransform>().sizeDelta;
    }

    private void Start()
    {
    }
    public void ResizeInputField()
    {
        // Measuring against the text component's current rect keeps the width fixed, so the
        // generator returns the height the wrapped text needs at that width.
        Vector2 extents = InputFieldGo.textComponent.rectTransform.rect.size;
        var settings = InputFieldGo.textComponent.GetGenerationSettings(extents);
        // The extra 10 units pad the measured text height.
        float height = new TextGenerator().GetPreferredHeight(InputFieldGo.text, settings) + 10;
        InputFieldGo.GetComponent<LayoutElement>().preferredHeight = height;
    }

    public void addBold()
    {
        if (InputFieldGo.caretPosition - InputFieldGo.selectionAnchorPosition != 0) //we have selection
        {
            string str = InputFieldGo.text;
            // The closing tag goes in first at the selection end, so the start index stays valid
            // whichever way the selection was made.
            int selStart = Mathf.Min(InputFieldGo.caretPosition, InputFieldGo.selectionAnchorPosition);
            int selEnd = Mathf.Max(InputFieldGo.caretPosition, InputFieldGo.selectionAnchorPosition);
            str = str.Insert(selEnd, "</b>");
            str = str.Insert(selStart, "<b>");
            InputFieldGo.text = str;
        }
    }
}
