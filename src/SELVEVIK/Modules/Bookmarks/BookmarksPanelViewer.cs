/*
 * Drives the bookmarks panel's visibility and controls from shared scriptable variables and
 * events, so other modules open, close or refill it by writing those values instead of calling
 * this component. Awake first applies the current variable values to the widgets, then subscribes
 * the handlers, then writes the open flag false. The tab buttons, guest users and the immersive
 * room decide whether the private tab and the new bookmark button are shown and which list view is
 * selected. A socket drop is shown as offline only after a 30 second grace timer. On mobile the
 * panel is stretched to full size and can switch to a split layout that follows screen
 * orientation.
 */
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using MaterialUI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Modules.Bookmarks
{
	public class BookmarksPanelViewer : MonoBehaviour
	{
		#region UI

		[Header("UI")]
		[SerializeField] private GameObject bookmarksPanel;
		[SerializeField] private GameObject footerPanel;
		[SerializeField] private GameObject tabsPanel;
		[SerializeField] private GameObject loadingBookmarksIndicator;
		[SerializeField] private GameObject noBookmarksFoundIndicator;
		[SerializeField] private GameObject bookmarksListHolder;
		[SerializeField] private FrontlineButton myBookmarksButton;
		[SerializeField] private FrontlineButton publicBookmarksButton;
		[SerializeField] private FrontlineButton closeButton;
		[SerializeField] private FrontlineButton newBookmarkButton;
		[SerializeField] private LayoutElement newBookmarkButtonLayoutElement;
		[SerializeField] private FrontlineInputField bookmarkSearchInputField;
		[SerializeField] private FrontlineButton cancelSearchButton;
		[SerializeField] private GameObject searchIconHolder;
		[SerializeField] private FrontlineText headerText;
		[SerializeField] private FrontlineText searchPlaceHolderText;
		[SerializeField] private FrontlineIcon dragIcon;
		[SerializeField] private FrontlineButton splitScreenButton;

		#endregion // UI

		#region Scriptable Variables

		[Header("Scriptable Variables")]
		[SerializeField] private ScriptableVariable<bool> isBookmarksPanelOpen;
		[SerializeField] private ScriptableVariable<bool> isPublicBookmarksViewSelected;
		[SerializeField] private ScriptableVariable<List<ShortBookmarkData>> publicBookmarksList;
		[SerializeField] private ScriptableVariable<List<ShortBookmarkData>> myBookmarksList;
		[SerializeField] private ScriptableVariable<AppUser> activeUser;
		[SerializeField] private ScriptableVariable<bool> isOperationOn;
		[SerializeField] private ScriptableVariable<bool> isModesPanelOpenVariable;
		[SerializeField] private ScriptableVariable<bool> isLoadingBookmarksVariable;
		[SerializeField] private ScriptableVariable<bool> isDigitalTwinEditorOpen;
		[SerializeField] private ScriptableVariable<bool> isNoDeviceOpenVariable;
		[SerializeField] private ScriptableVariable<bool> isSocketConnected;

		[SerializeField] private ScriptableVariable<bool> isImmersiveRoomOpenVariable;

		#endregion // Scriptable Variables

		#region Scriptable Events

		[Header("Scriptable Events")]
		[SerializeField] private ScriptableEventInvoker openBookmarkPanelEvent;
		[SerializeField] private ScriptableEventInvoker requestBookmarkDataFromServerEvent;
		[SerializeField] private ScriptableEventListener<string> getBookmarkByIdEvent;

		#endregion // Scriptable Events

		/// <summary>
		/// Whether the panel presents itself as online; it turns false only when the offline timer
		/// completes, so a short drop never changes it.
		/// </summary>
		private bool currentConnectionStateConnected = true;
		/// <summary>
		/// Set by a reconnect so that a timer still waiting does not mark the panel offline when it
		/// wakes.
		/// </summary>
		private bool cancelGoingOffline = false;
		private const float OFFLINE_TIMEOUT = 30f;
		/// <summary>
		/// Running offline timer, or null; SetConnectivityState starts at most one at a time.
		/// </summary>
		private Coroutine goOfflineRoutine;
		
		/// <summary>
		/// Cached in Awake for the split-screen layout in OnOrientationChanged and
		/// ToggleSplitScreen.
		/// </summary>
		private RectTransform rectTransform;


		private void Awake()
		{
			// Clears the shared operation flag, which OnNewBookmarkButtonClicked checks before
			// allowing a new bookmark.
			isOperationOn.Value = false;
			rectTransform = GetComponent<RectTransform>();
			
			// Applies the current values once by hand before InitEvents subscribes the same
			// handlers to later changes.
			OnMyBookmarksButtonClicked(myBookmarksButton.isOn);
			OnBookmarksListChanged(isPublicBookmarksViewSelected.Value ? publicBookmarksList.Value : myBookmarksList.Value);
			SetGuestView();
			OnImmersiveRoomOpenVariable(isImmersiveRoomOpenVariable.Value);
			InitEvents();
			// Comes after InitEvents so that ToggleVisibility is already subscribed when the open
			// flag is written false.
			ClosePanel();
			ToggleMobileView();
		}

		private void InitEvents()
		{
			if (ScreenSizeManager.HasInstance)
			{
				ScreenSizeManager.Instance.onOrientationChanged += OnOrientationChanged;
			}

			myBookmarksButton.onValueChanged += OnMyBookmarksButtonClicked;
			publicBookmarksButton.onValueChanged += OnPublicBookmarksButtonClicked;
			splitScreenButton.onValueChanged += ToggleSplitScreen;
			closeButton.clicked += ClosePanel;
			newBookmarkButton.clicked += OnNewBookmarkButtonClicked;
			bookmarkSearchInputField.onSelect.AddListener(OnBookmarkSearchInputFieldSelected);
			bookmarkSearchInputField.onDeselect.AddListener(OnBookmarkSearchInputFieldDeselected);
			cancelSearchButton.clicked += ResetSearchText;

			isBookmarksPanelOpen.OnValueChanged += ToggleVisibility;
			myBookmarksList.OnValueChanged += OnBookmarksListChanged;
			publicBookmarksList.OnValueChanged += OnBookmarksListChanged;
			isModesPanelOpenVariable.OnValueChanged += ClosePanel;
			isLoadingBookmarksVariable.OnValueChanged += ToggleLoadingIndicator;
			isDigitalTwinEditorOpen.OnValueChanged += SetDigitalTwinEditorView;
			isSocketConnected.OnValueChanged += SetConnectivityState;
			getBookmarkByIdEvent += OnBookmarkClicked;
			
			isImmersiveRoomOpenVariable.Connect(this, OnImmersiveRoomOpenVariable);
		}

		/// <summary>
		/// An open immersive room disables the private side: true here hides the My bookmarks tab
		/// and the new bookmark button and selects the public view.
		/// </summary>
		private void OnImmersiveRoomOpenVariable(bool value)
		{
			SetIsPrivateActive(!value);
		}

		/// <summary>
		/// True shows the private tab and the new button and selects the private view; false hides
		/// both and selects the public view. SetGuestView also calls it.
		/// </summary>
		private void SetIsPrivateActive(bool value)
		{
			myBookmarksButton.gameObject.SetActive(value);
			isPublicBookmarksViewSelected.Value = !value;
			newBookmarkButton.gameObject.SetActive(value);
		}

		private void ResetSearchText()
		{
			bookmarkSearchInputField.text = string.Empty;
			bookmarkSearchInputField.Select();
		}

		private void OnDestroy()
		{
			DeInitEvents();
		}

		private void DeInitEvents()
		{
			if (ScreenSizeManager.HasInstance)
			{
				ScreenSizeManager.Instance.onOrientationChanged -= OnOrientationChanged;
			}

			isBookmarksPanelOpen.OnValueChanged -= ToggleVisibility;
			myBookmarksList.OnValueChanged -= OnBookmarksListChanged;
			publicBookmarksList.OnValueChanged -= OnBookmarksListChanged;
			isModesPanelOpenVariable.OnValueChanged -= ClosePanel;
			isLoadingBookmarksVariable.OnValueChanged -= ToggleLoadingIndicator;
			isDigitalTwinEditorOpen.OnValueChanged -= SetDigitalTwinEditorView;
			isSocketConnected.OnValueChanged -= SetConnectivityState;
			getBookmarkByIdEvent -= OnBookmarkClicked;
		}

		/// <summary>
		/// Fed by getBookmarkByIdEvent; on mobile a non-null id turns split screen on and a null id
		/// turns it off.
		/// </summary>
		private void OnBookmarkClicked(string bookmarkId)
		{
			if (ApplicationConfig.IsMobile())
			{
				splitScreenButton.isOn = bookmarkId != null;
			}
		}

		/// <summary>
		/// Called by the socket variable and on every panel open. Example: a drop at 0 s starts the
		/// 30 s timer; a reconnect at 10 s stops it, and since the panel never left the connected
		/// state there is no toast and no header change.
		/// </summary>
		private void SetConnectivityState(bool socketConnected)
		{
			if (socketConnected)
			{
				cancelGoingOffline = true;
				if (goOfflineRoutine != null)
				{
					StopCoroutine(goOfflineRoutine);
					goOfflineRoutine = null;
				}
			}

			// Only a real offline-to-online transition restores the header, refetches the data and
			// shows the toast.
			if (socketConnected && !currentConnectionStateConnected)
			{
				headerText.text = "Bookmarks";
				requestBookmarkDataFromServerEvent.Invoke();
				currentConnectionStateConnected = true;
				ToastManager.ShowInstantly("You are back online.", 4f, null);
			}
			else if (!socketConnected && currentConnectionStateConnected && goOfflineRoutine == null && gameObject.activeInHierarchy)
			{
				// Starts the grace timer only if none is running and the object is active, since
				// StartCoroutine needs an active GameObject.
				goOfflineRoutine = StartCoroutine(GoOfflineWithTimeout());
			}
		}

		private IEnumerator GoOfflineWithTimeout()
		{
			// Reset at the start so that an earlier reconnect does not cancel this new wait.
			cancelGoingOffline = false;
			yield return new WaitForSeconds(OFFLINE_TIMEOUT);

			if (!cancelGoingOffline)
			{
				currentConnectionStateConnected = false;
				headerText.text = "Bookmarks (Offline)";
				// Data is refetched on entering offline as well as on reconnecting.
				requestBookmarkDataFromServerEvent.Invoke();
				// The toast appears only while the panel is open; the header changes either way.
				if (isBookmarksPanelOpen.Value)
				{
					ToastManager.ShowInstantly("You are currently offline. Some features may not be available.", 4f, null);
				}
			}
		}

		/// <summary>
		/// Hides the new bookmark button while the digital twin editor is open and shows it when
		/// the editor closes, whichever tab is selected.
		/// </summary>
		private void SetDigitalTwinEditorView(bool state)
		{
			newBookmarkButton.gameObject.SetActive(!state);
		}

		/// <summary>
		/// Both list variables share this handler, which uses the list passed in; the indicator
		/// appears only in the public view when that list is empty.
		/// </summary>
		private void OnBookmarksListChanged(List<ShortBookmarkData> list)
		{
			noBookmarksFoundIndicator.SetActive(isPublicBookmarksViewSelected.Value && list.Count == 0);
		}

		/// <summary>
		/// Guests lose the tabs panel and the private side, which leaves them on the public view.
		/// </summary>
		private void SetGuestView()
		{
			if (!activeUser.Value.IsGuest)
				return;

			tabsPanel.SetActive(false);
			SetIsPrivateActive(false);
		}

		private void ToggleLoadingIndicator(bool state)
		{
			loadingBookmarksIndicator.SetActive(state);
		}

		/// <summary>
		/// Runs only when the field is empty on focus: it names the current view in the
		/// placeholder, swaps the search icon for the cancel button and shrinks the new button's
		/// minimum width to 0 over 0.2 s.
		/// </summary>
		private void OnBookmarkSearchInputFieldSelected(string text)
		{
			if (!string.IsNullOrEmpty(text))
				return;

			searchPlaceHolderText.text = isPublicBookmarksViewSelected.Value ? "Search public bookmarks" : "Search my bookmarks";
			cancelSearchButton.gameObject.SetActive(true);
			searchIconHolder.SetActive(false);
			newBookmarkButtonLayoutElement.DOMinSize(new Vector2(0, newBookmarkButtonLayoutElement.preferredHeight), 0.2f).SetEase(Ease.OutQuad);
		}

		/// <summary>
		/// Mirror of the select handler, also skipped while text remains: it restores the generic
		/// placeholder and the icon and sets the minimum width back to 120.
		/// </summary>
		private void OnBookmarkSearchInputFieldDeselected(string text)
		{
			if (!string.IsNullOrEmpty(text))
				return;

			searchPlaceHolderText.text = "Search bookmarks";
			cancelSearchButton.gameObject.SetActive(false);
			searchIconHolder.SetActive(true);
			newBookmarkButtonLayoutElement.DOMinSize(new Vector2(120, newBookmarkButtonLayoutElement.preferredHeight), 0.2f).SetEase(Ease.OutQuad);
		}

		/// <summary>
		/// Creation requires that no operation is active and that isNoDeviceOpenVariable is true;
		/// only then is openBookmarkPanelEvent raised.
		/// </summary>
		private void OnNewBookmarkButtonClicked()
		{
			if (isOperationOn.Value)
			{
				ToastManager.ShowInstantly("Please close all active operations", 2f, null);
				return;
			}

			if (!isNoDeviceOpenVariable.Value)
			{
				ToastManager.ShowInstantly("Please close the subsystem before creating a new bookmark.", 2f, null);
				return;
			}
			
			openBookmarkPanelEvent.Invoke();
		}

		/// <summary>
		/// Subscribed to the modes panel flag: the bookmarks panel closes when the modes panel
		/// opens and ignores it closing.
		/// </summary>
		private void ClosePanel(bool state)
		{
			if (state)
			{
				ClosePanel();
			}
		}

		private void ClosePanel()
		{
			isBookmarksPanelOpen.Value = false;
		}

		/// <summary>
		/// On open it rechecks connectivity, resets the tabs to My bookmarks and selects the
		/// private view for non-guests; guests stay on the public view that SetGuestView set.
		/// </summary>
		private void ToggleVisibility(bool state)
		{
			if (state)
			{
				SetConnectivityState(isSocketConnected.Value);
				myBookmarksButton.isOn = true;
				publicBookmarksButton.isOn = false;
				if (!activeUser.Value.IsGuest)
				{
					isPublicBookmarksViewSelected.Value = false;
				}
			}

			bookmarksPanel.SetActive(state);
		}

		private void OnMyBookmarksButtonClicked(bool state)
		{
			// Shows the new button again only if the private tab is visible and the editor is
			// closed.
			if (state && !isDigitalTwinEditorOpen.Value && myBookmarksButton.gameObject.activeSelf)
			{
				newBookmarkButton.gameObject.SetActive(true);
			}
		}

		private void OnPublicBookmarksButtonClicked(bool state)
		{
			if (state)
			{
				newBookmarkButton.gameObject.SetActive(false);
				// Unlike OnBookmarksListChanged, this reads the public list directly when the
				// public tab is chosen.
				noBookmarksFoundIndicator.SetActive(publicBookmarksList.Value.Count == 0);
			}
			else
				noBookmarksFoundIndicator.SetActive(false);

			isPublicBookmarksViewSelected.Value = state;
		}
		
		/// <summary>
		/// Mobile only: turns off the size fitter, removes the corner radius, stretches the panel
		/// to full size, hides the drag icon and shows the split-screen toggle.
		/// </summary>
		private void ToggleMobileView()
		{
			if (!ApplicationConfig.IsMobile())
				return;

			bookmarksPanel.GetComponent<ContentSizeFitter>().enabled = false;
			bookmarksPanel.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;

			Functions.ExpandRectTransform(bookmarksPanel.GetComponent<RectTransform>());
			
			dragIcon.gameObject.SetActive(false);
			splitScreenButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// Only LandscapeLeft and LandscapeRight count as horizontal, and every other orientation
		/// takes the portrait branch. In split screen, landscape passes UpperScreen with 0.7 and
		/// portrait passes LeftScreen with 0.4; in landscape the button label shrinks to a plus
		/// sign.
		/// </summary>
		private void OnOrientationChanged()
		{
			bool isHorizontal = Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft;
			
			if (splitScreenButton.isOn)
			{
				Functions.ExpandRectTransform(rectTransform, isHorizontal ? Functions.ScreenSection.UpperScreen : Functions.ScreenSection.LeftScreen, isHorizontal ? 0.7f : 0.4f);
			}

			newBookmarkButton.textRef.text = isHorizontal ? "+" : "+ New bookmark";
		}
		
		/// <summary>
		/// Turning split screen on reuses the orientation layout; turning it off stretches the
		/// panel back to full size.
		/// </summary>
		private void ToggleSplitScreen(bool isSplitScreen)
		{
			if (isSplitScreen)
			{
				OnOrientationChanged();
				return;
			}
			
			Functions.ExpandRectTransform(rectTransform);
			
		}
	}
}
