/*
 * Edits a property as integer text in a TextMeshPro input field. When editing ends, a changed
 * value is stored, redrawn and passed to OnValueChanged. A non-null value passed to SetProperty
 * must be digits only, or it is logged and ignored.
 */
using TMPro;
using UnityEngine;

public class IntegerPropertyViewer : PartsCatalogPropertyViewer<string>
{
    [SerializeField] private TMP_InputField inputField;

    private void Start()
    {
        inputField.contentType = TMP_InputField.ContentType.IntegerNumber;
        inputField.onEndEdit.AddListener((text) =>
        {
            // Stops OnValueChanged from firing when editing ends with the text unchanged.
            if (value == text)
                return;

            value = text;
            DrawProperty(false);
            OnValueChanged?.Invoke(value);
        });
    }

    public override void SetProperty(string name, string placeHolder = "")
    {
        base.SetProperty(name, placeHolder);
        inputField.placeholder.GetComponent<TMP_Text>().text = placeHolder;
    }

    public override void SetProperty(string name, string value, string placeHolder = "")
    {
        if(value != null)
        {
            if(!IsNumber(value))
            {
                Debug.LogError("Wrong input, value must be number.", this);
                return;
            }
        }
        base.SetProperty(name, value, placeHolder);
        // A null placeholder is shown as empty text.
        inputField.placeholder.GetComponent<TMP_Text>().text = placeHolder == null ? "" : placeHolder;
    }

    protected override void DrawProperty(bool isValueNull)
    {
        if(!isValueNull)
        {
            // For a null value the field keeps whatever text it already has.
            inputField.SetTextWithoutNotify(value);
        }
    }

    private bool IsNumber(string text)
    {
        // Accepts only the characters 0 to 9, so "-5" fails. An empty string has no characters and
        // passes.
        foreach (char c in text)
            if (c < '0' || c > '9')
                return false;
        return true;
    }
}
