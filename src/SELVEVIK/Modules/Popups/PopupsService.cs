/*
 * Is the asset-level entry point for showing popups. The convenience overloads build a PopupData,
 * and each path ends in ShowPopup or ShowInputPopup. Those run ValidatePopupOptions, then either
 * raise the matching event for the viewer or log the error. For example, ShowMessage("T", "D")
 * builds one "Ok" option with background clicks allowed.
 */
using System;
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;

namespace SELVEVIK.Modules.Popups
{
	[CreateAssetMenu(menuName = "Scriptable Data/Services/Popups Service")]
	public class PopupsService : ScriptableObject
	{
		/// <summary>
		/// Popups with neither options nor links are logged as errors and never shown.
		/// </summary>
		[SerializeField] private ScriptableEventInvoker<PopupData> showChoiceMessagePopupEvent;
		[SerializeField] private ScriptableEventInvoker<InputPopupData> showInputPopupEvent;
		[SerializeField] private ScriptableVariable<bool> canClickOnPopupBackground;

		public void ShowPopup(PopupData data)
		{
			// The validated value comes back as the base type, so it is cast back before the event
			// is raised.
			ValidatePopupOptions(data).Match(popupData => { showChoiceMessagePopupEvent.Invoke((PopupData)popupData); },
				Debug.LogError);
		}

		public void ShowInputPopup(InputPopupData data)
		{
			ValidatePopupOptions(data).Match(inputPopupData => { showInputPopupEvent.Invoke((InputPopupData)inputPopupData); },
				Debug.LogError);
		}

		public void ShowMultiChoiceMessage(string title, string description, Action onExit,
			params PopupOptionBase[] choices)
		{
			// This overload always allows closing by a background click.
			ShowMultiChoiceMessage(title, description, true, onExit, choices);
		}

		public void ShowMessage(string title, string description, bool canClickOnBackground = true, Action onExit = null,
			Action onClick = null)
		{
			ShowMultiChoiceMessage(title, description, canClickOnBackground, onExit, new PopupOption("Ok", onClick));
		}

		public void ShowMultiChoiceMessage(string title, string description, bool canClickOnBackground, Action onExit,
			params PopupOptionBase[] choices)
		{
			var data = new PopupData
			{
				Title = title,
				Description = description,
				CanClickOnBackground = canClickOnBackground,
				Options = new List<PopupOptionBase>(choices),
				OnExit = onExit
			};

			ShowPopup(data);
		}

		private Try<PopupDataBase> ValidatePopupOptions(PopupDataBase data)
		{
			// With Options empty and Links null the popup is rejected; with Options empty but two
			// links it passes, because a link can close it.
			if ((data.Options == null || data.Options.Count < 1) && !(data.Links?.Count > 0))
			{
				return new Exception("A pop up must contain at least one choice");
			}

			// Set only for popups that pass, and before the event is raised, so the holder reads
			// the right value when the open flag changes.
			canClickOnPopupBackground.Value = data.CanClickOnBackground;
			return data;
		}
	}
}
