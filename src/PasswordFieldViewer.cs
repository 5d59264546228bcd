/*
 * Switches a TMP input field between masked password and plain text as a toggle changes, using the
 * TMP_InputField on the same GameObject.
 */
using Frontline.ScriptableData.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class PasswordFieldViewer : MonoBehaviour
{
    [SerializeField] private TeldazoButton ShowPasswordToggle;

    private TMP_InputField InputField;

    private void Start()
    {
        InputField = GetComponent<TMP_InputField>();
        ShowPasswordToggle.onValueChanged += value =>
        {
            if (value)
            {
                InputField.contentType = TMP_InputField.ContentType.Standard;

                // ForceLabelUpdate redraws the shown text so the new content type applies at once.
                InputField.ForceLabelUpdate();
            }
            else
            {
                InputField.contentType = TMP_InputField.ContentType.Password;

                InputField.ForceLabelUpdate();
            }
        };

        ShowPasswordToggle.isOn = false;
    }
}
