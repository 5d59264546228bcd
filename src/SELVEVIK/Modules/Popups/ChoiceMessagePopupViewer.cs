/*
 * Shows one popup view at a time, in one of two forms: a choice popup or an input popup, each
 * opened by its own scriptable event. Each Open resets the view through InitializePopup, spawns
 * one button per option through DrawOptions with every click wrapped by CloseWithAction, then
 * FinalizePopup raises the shared isPopupOpen flag and shows the object. Clearing that flag, from
 * a button here or from anywhere else, runs Close(bool), which destroys the spawned buttons and
 * hides the view. Input popups also check every typed character and disable the option buttons
 * while the text is invalid.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;

namespace SELVEVIK.Modules.Popups
{
	public class ChoiceMessagePopupViewer : MonoBehaviour
	{
		[SerializeField] private ScriptableEventListener<PopupData> showChoiceMessagePopupEvent;
		[SerializeField] private ScriptableEventListener<InputPopupData> showInputPopupEvent;
		[SerializeField] private ScriptableVariable<bool> isPopupOpen;
		[SerializeField] private FrontlineText title;
		[SerializeField] private FrontlineText description;
		[SerializeField] private FrontlineButton buttonPrefab;
		[SerializeField] private Transform buttonsHolder;
		[SerializeField] private FrontlineInputField inputField;
		[SerializeField] private FrontlineText invalidInputText;
		[SerializeField] private FrontlineButton closeButton;

		private void Awake()
		{
			showChoiceMessagePopupEvent.Connect<PopupData>(this, Open);
			showInputPopupEvent.Connect<InputPopupData>(this, Open);
			// Binds to the bool overload of Close, so any change of the shared flag reaches this
			// view.
			isPopupOpen.Connect(this, Close);
			gameObject.SetActive(false);
		}

		private void Open(PopupData data)
		{
			InitializePopup(data);
			// Wraps the option's own action; the option becomes the button's click action after
			// closing.
			DrawOptions(data, option => ((PopupOption)option).OnClick);
			FinalizePopup();
		}

		private void Open(InputPopupData data)
		{
			InitializePopup(data, true);
			// The popup's ContentType lists the input field's content types in the same order.
			inputField.contentType = (TMP_InputField.ContentType)data.ContentType;
			inputField.characterLimit = data.CharacterLimit;
			// The lambda reads inputField.text when the button is clicked, not when the popup
			// opens, so the option gets the final typed text.
			var buttons = DrawOptions(data, option => () => { ((InputPopupOption)option).OnClick(inputField.text); });
			// The cancel button is left out of the buttons list, so it stays clickable while the
			// input is invalid; it closes with no action.
			InstantiateButton(data.CancelText).clicked += CloseWithAction(null);
			inputField.onValidateInput = (text, _, addedChar) => ValidateInput(data, text, addedChar, buttons);
			FinalizePopup();
		}

		private List<FrontlineButton> DrawOptions(PopupDataBase data, System.Func<PopupOptionBase, System.Action> converter)
		{
			var buttons = new List<FrontlineButton>();

			foreach (var option in data.Options)
			{
				var btn = InstantiateButton(option.Option);
				btn.clicked += CloseWithAction(converter(option));
				buttons.Add(btn);
			}

			return buttons;
		}

		private void InitializePopup(PopupDataBase data, bool showInputField = false)
		{
			// Clearing the flag first runs the connected Close handler, removing buttons left from
			// an earlier popup before new ones are made.
			isPopupOpen.Value = false;
			inputField.text = string.Empty;
			title.text = data.Title;
			description.text = data.Description;
			description.RemoveLinks();

			// Drops handlers from the previous popup so its OnExit cannot fire for this one.
			closeButton.ResetEvents();
			closeButton.gameObject.SetActive(data.HasCloseButton);
			closeButton.clicked += CloseWithAction(data.OnExit);

			inputField.gameObject.SetActive(showInputField);
			invalidInputText.gameObject.SetActive(false);

			if (data.Links?.Count > 0)
			{
				description.AddLinks(data.OnLinkClicked, data.Links.ToArray());
			}
		}

		private FrontlineButton InstantiateButton(string buttonText)
		{
			var btn = Instantiate(buttonPrefab, buttonsHolder);
			btn.textRef.text = buttonText;
			return btn;
		}

		private char ValidateInput(InputPopupData data, string text, char addedChar, List<FrontlineButton> buttons)
		{
			// Checks the text as it would be with the new character on the end; the second tuple
			// item is the message shown to the user.
			if (!data.ValidateInput(text + addedChar).Item1)
			{
				invalidInputText.text = data.ValidateInput(text + addedChar).Item2;
				invalidInputText.gameObject.SetActive(true);

				foreach (var btn in buttons)
				{
					btn.interactable = false;
				}

				// TextMeshPro treats a returned zero character as a rejected keystroke, so the
				// invalid character is not added.
				return (char)0;
			}

			invalidInputText.gameObject.SetActive(false);

			foreach (var btn in buttons)
			{
				btn.interactable = true;
			}

			return addedChar;
		}

		private void FinalizePopup()
		{
			isPopupOpen.Value = true;
			gameObject.SetActive(true);
		}

		private void Close()
		{
			isPopupOpen.Value = false;
		}

		private System.Action CloseWithAction(System.Action buttonAction)
		{
			return () =>
			{
				// Ignores clicks once the view is hidden, for example when another source already
				// cleared the flag.
				if (!gameObject.activeSelf)
				{
					return;
				}

				// Close runs before the action, so an action that opens a new popup keeps it open;
				// the typed text stays in the field for the action to read.
				Close();
				buttonAction?.Invoke();
			};
		}

		private void Close(bool isOpen)
		{
			// Only a change to false closes; a change to true comes from FinalizePopup and must
			// leave the new buttons in place.
			if (isOpen)
			{
				return;
			}

			DestroyCreatedButtons();
			gameObject.SetActive(false);
		}

		private void DestroyCreatedButtons()
		{
			foreach (Transform child in buttonsHolder)
			{
				Destroy(child.gameObject);
			}
		}
	}
}
