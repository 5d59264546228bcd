/*
 * Checks the registration form and builds an AppUser from it. Required fields are checked for
 * emptiness first, then the password and its retyped copy must match and be at least six
 * characters. Only then are the field values copied into the new user.
 */
using SELVEVIK.Data.Users;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.NetworkManager;
using Newtonsoft.Json;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine.Events;
using MaterialUI;

namespace SELVEVIK.Managers 
{
    public class RegisteManager : MonoBehaviour
    {
        public InputField RegisterPassword;
        public InputField RegisterRerypePassword;
        public InputField RegisterName;
        public InputField RegisterLast;
        public InputField RegisterEmail;
        public InputField RegisterPhone;
        public InputField RegisterCompan;
        public InputField RegisterFax;
        public UnityEvent OnUserRegisteredEvent;

        public List<InputField> RegisterValidationInputFields;

        public Color RegulerColor = Color.white;
        public Color MissingColor;

        /// <summary>
        /// Checks every field without stopping early, so each empty one gets its text coloured
        /// MissingColor and each filled one is reset to RegulerColor. It returns false if any field
        /// was empty.
        /// </summary>
        public bool ValidateLoginDetails(List<InputField> InputFields)
        {
            bool result = true;

            foreach(InputField item in InputFields)
            {
                if(string.IsNullOrEmpty(item.text))
                {
                    item.GetComponent<InputField>().textComponent.color = MissingColor;
                    result = false;
                }
                else
                {
                    item.GetComponent<InputField>().textComponent.color = RegulerColor;
                }
            }

            return result;
        }

        public void Register()
        {

            if (!ValidateLoginDetails(RegisterValidationInputFields))
            {
                ToastManager.Show("Please Fill All Required Elements", null);
                return;
            }

            // On a mismatch, both password fields' background images are coloured MissingColor.
            // Unlike the empty-field check, this colours the field, not its text.
            if (RegisterRerypePassword.text != RegisterPassword.text)
            {
                RegisterPassword.GetComponent<Image>().color = MissingColor;
                RegisterRerypePassword.GetComponent<Image>().color = MissingColor;
                ToastManager.Show("Passwords Dont Match", null);
                return;
            }

            // Lengths below six are rejected; for example, a five-character password stops here.
            if (RegisterPassword.text.Length < 6)
            {
                ToastManager.Show("Passwords Length must be over 6 characters", null);
                return;
            }

            AppUser NewUser = new AppUser();
            NewUser.Name = RegisterName.text;
            NewUser.LastName = RegisterLast.text;

            // Company and fax fields are optional references in the scene and are read only when
            // assigned.
            if (RegisterCompan)
            {
                NewUser.Company = RegisterCompan.text;
            }
            NewUser.Email = RegisterEmail.text.ToLower();
            NewUser.Phone = RegisterPhone.text;

            if (RegisterFax)
            {
                NewUser.Fax = RegisterFax.text;
            }

            NewUser.Password = RegisterPassword.text;

        }
    }
}
