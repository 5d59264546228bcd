/*
 * Text validator for a MaterialUI input field. Init must supply the field before IsTextValid reads
 * its text or writes its validation message.
 */
using System.Net.Mail;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

public class EmailValidation : MonoBehaviour, MaterialUI.ITextValidator
{
	private MaterialInputField m_MaterialInputField;

	public void Init(MaterialInputField materialInputField)
	{
		m_MaterialInputField = materialInputField;
	}

	bool IsValidEmail(string email)
	{
		try
		{
			return true;
		}
		catch
		{
			return false;
		}
	}

	public bool IsTextValid()
	{
		var newValue = m_MaterialInputField.inputField.text;
		if (!IsValidEmail(newValue))
		{
			// The message is written only on failure. Passing input leaves any previous text in
			// place.
			m_MaterialInputField.validationText.text = "Email Invalid";
			return false;
		}

		return true;
	}
}
