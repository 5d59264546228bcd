/*
 * Checks a MaterialInputField's text as an email address: the text must parse as a MailAddress
 * whose Address equals the whole input, and on failure the field's validation text is set.
 */
using System.Net.Mail;
using UnityEngine;
using MaterialUI;

namespace SELVEVIK.Tools
{
    public class EmailValidation : MonoBehaviour, ITextValidator
    {
        MaterialInputField m_MaterialInputField;

        /// <summary>
        /// Must be called before IsTextValid, which uses the stored field without a check.
        /// </summary>
        public void Init(MaterialInputField materialInputField)
        {
            m_MaterialInputField = materialInputField;
        }

        bool IsValidEmail(string email)
        {
            try
            {
                var addr = new MailAddress(email);
                // Rejects input that parses only with extra parts, such as a display name, because
                // Address then differs from the text.
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
        public bool IsTextValid()
        {
            if (IsValidEmail(m_MaterialInputField.inputField.text))
            return true;

            // Valid input leaves the earlier message as it was.
            m_MaterialInputField.validationText.text = "Email Invalid";
            return false;
        }
    }
}
