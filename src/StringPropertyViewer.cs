/*
 * The text-field version of the property viewer. Every edit is normalized, with carriage returns
 * removed and newlines turned into spaces, then stored in value and reported through
 * OnValueUpdate; ending the edit raises OnValueChanged. DrawProperty copies value back into the
 * field, or clears the field when the value is flagged null.
 */
using System;
using TMPro;
using UnityEngine;

public class StringPropertyViewer : PartsCatalogPropertyViewer<string>
{
    [SerializeField] private FrontlineInputField _inputField;

    private void Start()
    {
        _inputField.onEndEdit.AddListener((string text) => 
        {
            text = text.Replace("\r", "").Replace("\n", " ");
            // This passes the stored value, already set by the edits below, rather than the
            // end-edit text.
            OnValueChanged?.Invoke(value);
            _inputField.SetTextWithoutNotify(text);
        });
        
        _inputField.onValueChanged += (string text) =>
        {
            text = text.Replace("\r", "").Replace("\n", " ");
            // The field is rewritten before tabs are stripped, so tabs stay visible in the field
            // but never reach value.
            _inputField.SetTextWithoutNotify(text);
            text = text.Replace("\t", "");
            
            // We strip it of whitespaces but we keep the latest one to purely allow the user to go further
            if(string.IsNullOrEmpty(text) || string.IsNullOrEmpty(text.Replace(" ", "")))
            {
                // A non-empty, all-space entry with a stored value puts that value (tabs removed)
                // back into the field and keeps it; an empty entry falls through and stores "".
                if(value != null && string.IsNullOrEmpty(text) == false)
                {
                    _inputField.SetTextWithoutNotify(value.Replace("\t", ""));
                    return;
                }
            }
            if(value == text)
                {
                    return;
                }
            value = text;
            DrawProperty(false);
            OnValueUpdate?.Invoke(value);
        };
    }

    /// <inheritdoc cref="SetProperty(string, string)"/>
    public override void SetProperty(string name, string placeHolder = "")
    {
        base.SetProperty(name, placeHolder);
        _inputField.placeholder.GetComponent<TMP_Text>().text = (placeHolder ?? "");
    }

    /// <inheritdoc cref="SetProperty(string, string, string)"/>
    public override void SetProperty(string name, string value, string placeHolder)
    {
        base.SetProperty(name, value, placeHolder);
        _inputField.placeholder.GetComponent<TMP_Text>().text = (placeHolder ?? "");
    }

    /// <inheritdoc cref="PartsCatalogPropertyViewer{T}.DrawProperty"/>
    protected override void DrawProperty(bool isValueNull)
    {
        //Update input field accordingly
        _inputField.SetTextWithoutNotify(isValueNull ? "" : value);
    }
}
