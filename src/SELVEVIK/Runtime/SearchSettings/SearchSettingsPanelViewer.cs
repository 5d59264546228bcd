/*
 * Binds the search settings panel's controls to the shared current search settings. Start marks
 * the panel closed, copies the settings into the controls without firing their handlers, wires the
 * handlers and adapts the layout on mobile. Each handler writes into the shared settings object
 * and calls Notify only when the value actually differs. The separator holds a single character:
 * while typing, the field is cut to its first character, and on end edit an empty field falls back
 * to the stored separator. The close buttons and a procedure selection each set the panel-open
 * flag to false.
 */
using System;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Frontline.ScriptableData.Events;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Utils;
using UnityEngine.UI;

namespace SELVEVIK.Runtime.SearchSettings
{
	using Procedure = SELVEVIK.Data.Procedure;

	public class SearchSettingsPanelViewer : MonoBehaviour
	{
		[SerializeField] private FrontlineButton closeButtonSmall;
		[SerializeField] private FrontlineButton closeButton;
		[SerializeField] private FrontlineButton isSearchMultipleWords;
		[SerializeField] private FrontlineInputField separatorInputField;
		[SerializeField] private FrontlineButton isContextualFilteringEnabled;
		[SerializeField] private GameObject draggableElement;
		[SerializeField] private ScriptableVariable<bool> isSearchSettingPanelOpen;
		[SerializeField] private ScriptableVariable<SearchSettingsData> currentSearchSettingsData;
		[SerializeField] private ScriptableEventListener<Procedure> procedureSelectedEvent;
		
		private void Start()
		{
			isSearchSettingPanelOpen.Value = false;
			SetValues();
			InitEvents();
			SetMobileView();
		}

		public FrontlineInputField GetSeparatorInputField()
		{
			return separatorInputField;
		}

		public ScriptableVariable<SearchSettingsData> GetCurrentSearchSettingsData()
		{
			return currentSearchSettingsData;
		}

		private void SetValues()
		{
			// The WithoutNotify setters keep this initial sync from reaching the handlers and
			// calling Notify.
			isSearchMultipleWords.SetIsOnWithoutNotify(currentSearchSettingsData.Value.IsSearchMultipleWords);
			separatorInputField.SetTextWithoutNotify(currentSearchSettingsData.Value.Separator.ToString());
			isContextualFilteringEnabled.SetIsOnWithoutNotify(currentSearchSettingsData.Value.IsContextualFilteringEnabled);
		}

		private void InitEvents()
		{
			closeButtonSmall.clicked += () => isSearchSettingPanelOpen.Value = false;
			closeButton.clicked += () => isSearchSettingPanelOpen.Value = false;
			isSearchMultipleWords.onValueChanged += OnIsSearchMultipleWordsChanged;
			separatorInputField.onValueChanged += OnSeparatorChanged;
			isContextualFilteringEnabled.onValueChanged += OnIsContextualFilteringEnabledChanged;
			separatorInputField.onEndEdit.AddListener(OnSeparatorSubmit);

			procedureSelectedEvent.Connect(this, _ => isSearchSettingPanelOpen.Value = false);
		}

		//we keep checking value from onValueChange for situations when a user is changing the pattern by copy-pasting
		private void OnSeparatorChanged(string value)
		{
			// An empty field leaves the stored separator unchanged, and OnSeparatorSubmit restores
			// the text later. Pasting ",;" over a stored ',' also returns here, and the field
			// stays untrimmed until submit.
			if (string.IsNullOrEmpty(separatorInputField.text) || currentSearchSettingsData.Value.Separator == separatorInputField.text[0])
			{
				return;
			}

			// Indexing text[0] is safe here because the check above ruled out an empty field.
			// Example: with ',' stored, pasting ";x" cuts the field to ";" and stores ';'.
			ValidateSeparator();
			currentSearchSettingsData.Value.Separator = separatorInputField.text[0];
			currentSearchSettingsData.Notify();
		}
		
		private void OnSeparatorSubmit(string value)
		{
			// Afterwards the field holds exactly one character, so text[0] below cannot fail.
			ValidateEmptySeparator();
			
			//only notify if the user has made changes
			if (currentSearchSettingsData.Value.Separator == separatorInputField.text[0])
			{
				return;
			}
			
			currentSearchSettingsData.Value.Separator = separatorInputField.text[0];
			currentSearchSettingsData.Notify();
		}

		//only allow 1 character
		private void ValidateSeparator()
		{
			var firstCharacter = separatorInputField.text[0];
			separatorInputField.SetTextWithoutNotify(firstCharacter.ToString());
		}
		
		//set to previous separator if there is no character on the separator
		private void ValidateEmptySeparator()
		{
			var currentText = separatorInputField.text;
			// Example: a cleared field with ',' stored is refilled with ",".
			var separatorChar = string.IsNullOrEmpty(currentText) ? currentSearchSettingsData.Value.Separator : currentText[0];
			separatorInputField.SetTextWithoutNotify(separatorChar.ToString());
		}

		private void OnIsSearchMultipleWordsChanged(bool value)
		{
			if (currentSearchSettingsData.Value.IsSearchMultipleWords != value)
			{
				currentSearchSettingsData.Value.IsSearchMultipleWords = value;
				currentSearchSettingsData.Notify();
			}
		}

		private void OnIsContextualFilteringEnabledChanged(bool value)
		{
			if (currentSearchSettingsData.Value.IsContextualFilteringEnabled == value)
			{
				return;
			}
			
			currentSearchSettingsData.Value.IsContextualFilteringEnabled = value;
			currentSearchSettingsData.Notify();
		}
		
		private void SetMobileView()
		{
			// The steps below run only on mobile; other platforms keep the designed layout.
			if (!ApplicationConfig.IsMobile())
			{
				return;
			}
			
			if (TryGetComponent(out ContentSizeFitter contentSizeFitter))
			{
				contentSizeFitter.enabled = false;
			}
			
			Functions.ExpandRectTransform(gameObject.GetComponent<RectTransform>(), false);
			// Mobile panels get no corner radius.
			gameObject.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
		}

	}
}
