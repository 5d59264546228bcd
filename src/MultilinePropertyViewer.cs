/*
 * Edits a property as multi-line text in a TextMeshPro input field. Each edit removes tabs, stores
 * the text and raises OnValueUpdate. When editing ends, OnValueChanged fires with the stored
 * value. The vertical scrollbar is shown only while the text runs past two lines. After each
 * SetProperty the scrollbar is checked again one frame later, so the count comes from the new
 * text.
 */
using TMPro;
using UnityEngine;

public class MultilinePropertyViewer : PartsCatalogPropertyViewer<string>
{
    [SerializeField] private TMP_InputField inputField;

    private void Start()
    {
        if (!inputField)
            return;

        inputField.onValueChanged.AddListener((text) =>
        {
            // Uses the line count from before this edit; it is checked again after the value is
            // stored.
            inputField.verticalScrollbar.gameObject.SetActive(inputField.textComponent.textInfo.lineCount > 2);

            text = text.Replace("\t", "");

            // Refuses edits that are only spaces once a value exists. For example, with value
            // "abc", typing "   " puts "abc" back. Clearing the field to empty is still accepted.
            if ((string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Replace(" ", ""))) && value != null
                && !string.IsNullOrEmpty(text))
            {
                inputField.SetTextWithoutNotify(value.Replace("\t", ""));
                return;
            }

            if (value == text)
                return;

            value = text;
            inputField.verticalScrollbar.gameObject.SetActive(inputField.textComponent.textInfo.lineCount > 2);
            DrawProperty(false);
            OnValueUpdate?.Invoke(value);
        });
        inputField.onEndEdit.AddListener((text) =>
        {
            // Fires even when the text did not change.
            OnValueChanged?.Invoke(value);
            DrawProperty(false);
        });
    }

    public override void SetProperty(string name, string placeHolder = "")
    {
        base.SetProperty(name, placeHolder);
        inputField.placeholder.GetComponent<TMP_Text>().text = placeHolder;
        SELVEVIK.Tools.Functions.instance.CallInXFrames(() =>
        {
            if(inputField != null && inputField.textComponent.textInfo != null && inputField.verticalScrollbar.gameObject != null)
                inputField.verticalScrollbar.gameObject.SetActive(inputField.textComponent.textInfo.lineCount > 2);
        }, 1);
    }

    public override void SetProperty(string name, string value, string placeHolder = "")
    {
        base.SetProperty(name, value, placeHolder);
        inputField.placeholder.GetComponent<TMP_Text>().text = placeHolder == null ? "" : placeHolder;
        SELVEVIK.Tools.Functions.instance.CallInXFrames(() =>
        {
            inputField.verticalScrollbar.gameObject.SetActive(inputField.textComponent.textInfo?.lineCount > 2);
        }, 1);
    }

    protected override void DrawProperty(bool isValueNull)
    {
        // A null value clears the field.
        inputField.SetTextWithoutNotify(isValueNull ? "" : value.ToString());
    }
}
