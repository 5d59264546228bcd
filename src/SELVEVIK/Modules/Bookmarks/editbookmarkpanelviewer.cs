/*
 * Runs one modal panel in five modes (create, rename, update, make public and delete), each opened
 * by its own scriptable event. Each opener shows the panel, sets the texts and visible widgets,
 * and subscribes approveButton to a lambda that raises the matching outgoing event with the
 * bookmark data or the typed name. Opening also makes both buttons close the panel, and closing
 * calls ResetEvents on them, so the next opener subscribes its handlers again. The name and
 * description texts swap sibling order for the delete layout and return to the order recorded in
 * Start for the update layout.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Modules.Bookmarks
{
	public class EditBookmarkPanelViewer : MonoBehaviour
	{
		#region UI

		[Header("UI")]
		[SerializeField] private GameObject panelHolder;
		[SerializeField] private FrontlineText titleText;
		[SerializeField] private FrontlineButton approveButton;
		[SerializeField] private FrontlineButton closeButton;
		[SerializeField] private FrontlineInputField nameInputField;
		[SerializeField] private GameObject nameInputFieldHolder;
		[SerializeField] private FrontlineText bookmarkNameText;
		[SerializeField] private FrontlineText descriptionText;
		[SerializeField] private FrontlineIcon warningIcon;
		[SerializeField] private GameObject titleDivider;

		#endregion // UI

		#region Scriptable Events Invokers

		[Header("Scriptable Events Invokers")]
		[SerializeField] private ScriptableEventInvoker<ShortBookmarkData> removeBookmarkEvent;
		[SerializeField] private ScriptableEventInvoker<ShortBookmarkData> updateBookmarkEvent;
		[SerializeField] private ScriptableEventInvoker<string> createBookmarkEvent;
		[SerializeField] private ScriptableEventInvoker<ShortBookmarkData> renameBookmarkEvent;
		[SerializeField] private ScriptableEventInvoker<ShortBookmarkData> makeBookmarkPublicEvent;

		#endregion // Scriptable Events Invokers

		#region Scriptable Events Listeners

		[Header("Scriptable Events Listeners")]
		[SerializeField] private ScriptableEventListener openCreateBookmarkPanelEvent;
		[SerializeField] private ScriptableEventListener<ShortBookmarkData> openRenameBookmarkPanelEvent;
		[SerializeField] private ScriptableEventListener<ShortBookmarkData> openUpdateBookmarkPanelEvent;
		[SerializeField] private ScriptableEventListener<ShortBookmarkData> openRemoveBookmarkPanelEvent;
		[SerializeField] private ScriptableEventListener<ShortBookmarkData> openMakeBookmarkPublicPanelEvent;

		#endregion // Scriptable Events Listeners

		#region Scriptable Variables

		[Header("Scriptable Variables")]
		[SerializeField] private ScriptableVariable<List<ShortBookmarkData>> myBookmarksList;

		#endregion // Scriptable Variables

		/// <summary>
		/// Sibling indices recorded in Start; IsOriginalHierarchyOrder compares against them to
		/// tell whether the delete layout's swap is in effect.
		/// </summary>
		private int bookmarkNameTextOriginalIndex;
		private int descriptionTextOriginalIndex;

		private void Awake()
		{
			SetUpNameInputField();
			// Hides the panel and clears the button handlers before any opener subscribes.
			ClosePanel();
			InitEvents();
		}

		private void Start()
		{
			// Captured before any swap, so the update layout has the scene order to return to.
			bookmarkNameTextOriginalIndex = bookmarkNameText.transform.GetSiblingIndex();
			descriptionTextOriginalIndex = descriptionText.transform.GetSiblingIndex();
		}

		private void InitEvents()
		{
			nameInputField.onValidateInput += ValidateInputField;
			nameInputField.onValueChanged += ValidateInputField;
			// Pressing Enter in the name field acts as approve, but only while the button is
			// interactable, meaning the name is not blank.
			nameInputField.onSubmit.AddListener(OnNameInputFieldSubmit);
			openCreateBookmarkPanelEvent += OnOpenBookmarkPanel;
			openRenameBookmarkPanelEvent += SetBookmarkRenameInterface;
			openUpdateBookmarkPanelEvent += SetBookmarkUpdateInterface;
			openRemoveBookmarkPanelEvent += SetBookmarkDeleteInterface;
			openMakeBookmarkPublicPanelEvent += SetBookmarkPublicInterface;
		}

		private void OnNameInputFieldSubmit(string arg0)
		{
			if (approveButton.interactable)
			{
				approveButton.Click();
			}
		}

		private void OnDestroy()
		{
			DeInitEvents();
		}

		private void DeInitEvents()
		{
			openCreateBookmarkPanelEvent -= OnOpenBookmarkPanel;
			openRenameBookmarkPanelEvent -= SetBookmarkRenameInterface;
			openUpdateBookmarkPanelEvent -= SetBookmarkUpdateInterface;
			openRemoveBookmarkPanelEvent -= SetBookmarkDeleteInterface;
			openMakeBookmarkPublicPanelEvent -= SetBookmarkPublicInterface;
			nameInputField.onValidateInput -= ValidateInputField;
			nameInputField.onValueChanged -= ValidateInputField;
		}

		/// <summary>
		/// Empty or whitespace-only names are cleared and disable approving; any other text enables
		/// it. Example: deleting the whole name leaves an empty field and a disabled button.
		/// </summary>
		private void ValidateInputField(string text)
		{
			if (string.IsNullOrWhiteSpace(text))
			{
				nameInputField.text = "";
				approveButton.interactable = false;
				return;
			}

			approveButton.interactable = true;
		}

		/// <summary>
		/// Per-character filter: a space at index 0 is replaced by '\0', which TMP treats as
		/// rejecting the character, while later spaces pass. Example: typing " a" into an empty
		/// field yields "a".
		/// </summary>
		private char ValidateInputField(string text, int charIndex, char addedChar)
		{
			if (charIndex == 0 && addedChar == ' ')
				return '\0';

			return addedChar;
		}

		/// <summary>
		/// Create mode proposes a name from the private list count, so 3 bookmarks give "Bookmark
		/// 4"; the lambda sends whatever the field holds at click time.
		/// </summary>
		private void OnOpenBookmarkPanel()
		{
			TogglePanelVisibility(true);

			titleText.text = "Bookmark added";
			approveButton.textRef.text = "Done";
			closeButton.textRef.text = "Remove";
			approveButton.interactable = true;
			nameInputFieldHolder.gameObject.SetActive(true);
			bookmarkNameText.gameObject.SetActive(false);
			descriptionText.gameObject.SetActive(false);
			warningIcon.gameObject.SetActive(false);
			titleDivider.SetActive(true);
			nameInputField.text = $"Bookmark {myBookmarksList.Value.Count + 1}";
			nameInputField.Select();

			approveButton.clicked += () => CreateBookmark(nameInputField.text);
		}

		private void SetBookmarkUpdateInterface(ShortBookmarkData data)
		{
			TogglePanelVisibility(true);

			titleText.text = "Bookmark updated";
			approveButton.interactable = true;
			approveButton.textRef.text = "Save";
			closeButton.textRef.text = "Undo";
			nameInputFieldHolder.gameObject.SetActive(false);
			descriptionText.gameObject.SetActive(true);

			// Undoes a swap left by an earlier delete layout, putting both texts back at their
			// recorded indices.
			if (!IsOriginalHierarchyOrder())
			{
				descriptionText.transform.SetSiblingIndex(descriptionTextOriginalIndex);
				bookmarkNameText.transform.SetSiblingIndex(bookmarkNameTextOriginalIndex);
			}

			bookmarkNameText.gameObject.SetActive(true);
			warningIcon.gameObject.SetActive(false);
			titleDivider.SetActive(true);
			bookmarkNameText.text = data.BookmarkName;
			descriptionText.text = "Has been updated to current view";

			// Saves the data as received; this mode has no name field.
			approveButton.clicked += () => SaveBookmarkChanges(data);
		}

		private void SetBookmarkPublicInterface(ShortBookmarkData data)
		{
			TogglePanelVisibility(true);

			titleText.text = "Make public";
			approveButton.interactable = true;
			approveButton.textRef.text = "Make public";
			closeButton.textRef.text = "Cancel";
			nameInputFieldHolder.gameObject.SetActive(false);
			bookmarkNameText.gameObject.SetActive(false);
			descriptionText.gameObject.SetActive(true);
			warningIcon.gameObject.SetActive(false);
			titleDivider.SetActive(true);
			bookmarkNameText.text = data.BookmarkName;
			descriptionText.text = "This will duplicate your bookmark into the public bookmark list. " +
									"You will still have the bookmark in your private list.";

			approveButton.clicked += () => MakeBookmarkPublic(data);
		}

		private void SetBookmarkRenameInterface(ShortBookmarkData data)
		{
			TogglePanelVisibility(true);

			titleText.text = "Rename bookmark";
			approveButton.interactable = true;
			approveButton.textRef.text = "Done";
			closeButton.textRef.text = "Cancel";
			nameInputFieldHolder.gameObject.SetActive(true);
			bookmarkNameText.gameObject.SetActive(false);
			descriptionText.gameObject.SetActive(false);
			warningIcon.gameObject.SetActive(false);
			titleDivider.SetActive(true);
			nameInputField.text = data.BookmarkName;
			nameInputField.Select();

			// The lambda reads the field when clicked, so the edited name is sent, not the one
			// shown on open.
			approveButton.clicked += () => RenameBookmark(data, nameInputField.text);
		}

		private void SetBookmarkDeleteInterface(ShortBookmarkData data)
		{
			TogglePanelVisibility(true);

			warningIcon.gameObject.SetActive(true);
			bookmarkNameText.gameObject.SetActive(true);
			nameInputFieldHolder.gameObject.SetActive(false);
			approveButton.interactable = true;
			descriptionText.gameObject.SetActive(true);
			warningIcon.gameObject.SetActive(true);
			titleDivider.SetActive(false);

			// Swaps only from the recorded order, so opening the delete layout twice does not swap
			// the texts back.
			if (IsOriginalHierarchyOrder())
			{
				SwitchOrderInHierarchy(bookmarkNameText.transform, descriptionText.transform);
			}

			// The texts follow IsPublic ("remove from the public list" against "delete"), but both
			// cases raise the same remove event.
			titleText.text = data.IsPublic ? "Confirm" : "Confirm delete";
			approveButton.textRef.text = data.IsPublic ? "Remove" : "Delete";
			closeButton.textRef.text = "Cancel";
			descriptionText.text = data.IsPublic ? "Are you sure you want to remove the following bookmark " +
															"from the public bookmark list?" : "Are you sure you want to delete the following bookmark?";
			bookmarkNameText.text = data.BookmarkName;

			approveButton.clicked += () => RemoveBookmark(data);
		}

		private bool IsOriginalHierarchyOrder()
		{
			return descriptionText.transform.GetSiblingIndex() == descriptionTextOriginalIndex && bookmarkNameText.transform.GetSiblingIndex() == bookmarkNameTextOriginalIndex;
		}

		/// <summary>
		/// Exchanges two siblings' positions using indices read before either move. Example: name
		/// at 2 and description at 3; moving name to 3 shifts description to 2, and setting
		/// description to 2 leaves them swapped.
		/// </summary>
		private void SwitchOrderInHierarchy(Transform obj1, Transform obj2)
		{
			int tempIndex = obj1.transform.GetSiblingIndex();
			int index = obj2.transform.GetSiblingIndex();
			obj1.SetSiblingIndex(index);
			obj2.SetSiblingIndex(tempIndex);
		}

		private void RemoveBookmark(ShortBookmarkData data)
		{
			removeBookmarkEvent.Invoke(data);
		}

		private void SaveBookmarkChanges(ShortBookmarkData data)
		{
			updateBookmarkEvent.Invoke(data);
		}

		private void CreateBookmark(string bookmarkName)
		{
			createBookmarkEvent.Invoke(bookmarkName);
		}

		private void MakeBookmarkPublic(ShortBookmarkData data)
		{
			makeBookmarkPublicEvent.Invoke(data);
		}

		/// <summary>
		/// Writes the new name into the passed object itself before raising the rename event.
		/// </summary>
		private void RenameBookmark(ShortBookmarkData bookmarkData, string newBookmarkName)
		{
			bookmarkData.BookmarkName = newBookmarkName;
			renameBookmarkEvent.Invoke(bookmarkData);
		}

		/// <summary>
		/// Opening adds ClosePanel to both buttons before the opener adds its own action; closing
		/// clears both buttons with ResetEvents and then hides the holder.
		/// </summary>
		private void TogglePanelVisibility(bool state)
		{
			if (state)
			{
				closeButton.clicked += ClosePanel;
				approveButton.clicked += ClosePanel;
			}
			else
			{
				approveButton.ResetEvents();
				closeButton.ResetEvents();
			}

			panelHolder.SetActive(state);
		}

		private void SetUpNameInputField()
		{
			// Switches the field to regex character validation, alongside the onValidateInput
			// filter that InitEvents adds.
			nameInputField.characterValidation = TMP_InputField.CharacterValidation.Regex;
		}

		private void ClosePanel()
		{
			TogglePanelVisibility(false);
		}
	}
}
