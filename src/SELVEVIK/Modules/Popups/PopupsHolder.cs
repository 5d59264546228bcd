/*
 * Keeps a single persistent popup background across scenes and shows it whenever the shared
 * isPopupOpen flag is true. A click on the background clears the flag, which closes the open
 * popup.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

namespace SELVEVIK.Modules.Popups
{
	public class PopupsHolder : MonoBehaviour
	{
		[SerializeField] private ScriptableVariable<bool> isPopupOpen;
		[SerializeField] private ScriptableVariable<bool> canClickOnPopupBackground;
		[SerializeField] private FrontlineButton popupBackground;

		/// <summary>
		/// The first instance wins; later copies destroy themselves in Awake.
		/// </summary>
		private static bool hasInstance;

		private void Awake()
		{
			if (hasInstance)
			{
				Destroy(gameObject);
				return;
			}

			hasInstance = true;
			// DontDestroyOnLoad only applies to root objects, so the holder is detached first.
			transform.parent = null;
			DontDestroyOnLoad(gameObject);

			popupBackground.clicked += ClosePopup;
			isPopupOpen.OnValueChanged += OnPopupOpenChanged;
			isPopupOpen.Value = false;
		}

		private void OnDestroy()
		{
			isPopupOpen.OnValueChanged -= OnPopupOpenChanged;
		}

		private void OnPopupOpenChanged(bool isOpen)
		{
			popupBackground.gameObject.SetActive(isOpen);
			// Reads the setting when the flag changes, so PopupsService must set it before it
			// raises the open event.
			popupBackground.interactable = canClickOnPopupBackground.Value;
		}

		private void ClosePopup()
		{
			isPopupOpen.Value = false;
		}
	}
}
