/*
 * Drives an edit panel for the object target item held in a shared scriptable variable. It fills
 * the name field, toggles, distance slider and preview images from that item, and turns user edits
 * into request events instead of changing the item itself. Awake resets the reusable change-data
 * object, hides two selection buttons, wires the UI callbacks and subscribes to variable changes.
 * When the active item changes, Draw refreshes the controls and SetObjectTargetItemPropertyData
 * points the shared change data at the new item. Slider moves send unsaved distance requests, and
 * the end of a drag sends one with ForceSave set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Services;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.Data.ObjectTarget;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Modules.Popups;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Option = SELVEVIK.FunctionalPatterns.Option;

public class ObjectTargetItemViewer : MonoBehaviour
{
	[Header("UI")]
	[SerializeField]
	private GameObject viewerContent;

	[SerializeField]
	private FrontlineInputField itemNameInputField;

	[SerializeField]
	private FrontlineButton useSelectionAffectedPartsButton;

	[SerializeField]
	private FrontlineButton useSelectionShapePartsButton;

	[SerializeField]
	private FrontlineButton selectionShapePartsButton;

	[SerializeField]
	private FrontlineButton selectionTargetPartsButton;

	[SerializeField]
	private Image shapePreviewImage;

	[SerializeField]
	private Image affectedPartsPreviewImage;

	[SerializeField]
	private FrontlineButton defaultTrackerButton;

	[SerializeField]
	private FrontlineButton enableOnlyInProceduresButton;

	[SerializeField]
	private FrontlineButton deleteItemButton;

	[SerializeField]
	private GameObject viewDistanceSliderHolder;

	[SerializeField]
	private FrontlineSlider FrontlineviewDistanceSlider;

	[SerializeField]
	private FrontlineText distanceText;

	[SerializeField]
	private FrontlineButton learnMoreButton;

	[SerializeField]
	private FrontlineButton selectedPartButton;

	[SerializeField]
	private FrontlineButton selectedShapePartButton;

	[SerializeField]
	private GameObject selectedShapePartHolder;

	[SerializeField]
	private GameObject selectedTargetPartHolder;

	[SerializeField]
	private GameObject affectedPartPreviewHolder;

	[SerializeField]
	private GameObject partsToMoveSectionHolder;

	[Header("Scriptable Variables")]
	[SerializeField]
	private ScriptableVariable<List<ObjectTargetItem>> objectTargetItemList;

	[SerializeField]
	private ScriptableVariable<Texture> objectTargetAffectedPartsTexture;

	[SerializeField]
	private ScriptableVariable<Texture> objectTargetShapeTexture;

	[SerializeField]
	private ScriptableVariable<int> selectedPartsPolyCount;

	[SerializeField]
	private ScriptableVariable<ObjectTargetItem> activeObjectTargetItem;

	[SerializeField]
	private ScriptableVariable<bool> isEditorMode;

	[SerializeField]
	private ScriptableVariable<float> distanceFromShapeParts;

	[Header("Scriptable Events")]
	[Header("Scriptable Events Invokers")]
	[SerializeField]
	private ScriptableEventInvoker setObjectTargetShapePartsEvent;

	[SerializeField]
	private ScriptableEventInvoker setObjectTargetAffectedPartsEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestDeleteObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestSetNameObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestViewDistanceObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestAutoPlaceObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestCanBeSelectedObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<ObjectTargetItemPropertyChangeData> requestDefaultTrackerObjectTargetItemEvent;

	[SerializeField]
	private ScriptableEventInvoker<List<string>> requestPartsSelectedEvent;

	[Header("Scriptable Events Listeners")]
	[SerializeField]
	private ScriptableEventListener activeObjectTargetItemPropertyChangeEvent;

	[SerializeField]
	private InteractableObjectsIntegrationService integrationService;

	[SerializeField]
	private PopupsService popupsService;

	/// <summary>
	/// Reused change-data object for the slider, toggle and snapshot requests. Its target item is
	/// set by SetObjectTargetItemPropertyData, and fields such as NewViewDistance, ForceSave and
	/// NewCanBeSelected keep their values between requests. Name and delete requests build fresh
	/// objects instead.
	/// </summary>
	private ObjectTargetItemPropertyChangeData itemPropertyChangeData;

	/// <summary>
	/// Vertex limit above which ValidateVertexCount shows a warning popup. It does not stop the
	/// selection.
	/// </summary>
	private static int maximumVertexCount => 64000;

	/// <summary>
	/// Distance the slider is set to when shape parts are chosen while the slider is at or below
	/// 0.1.
	/// </summary>
	private float defaultDistance = 1f;

	private void Awake()
	{
		// Must run before InitEvents and InitButtons, because their handlers write into
		// itemPropertyChangeData.
		ClearData();
		ConfigViewerUI();
		InitButtons();
		InitEvents();
	}

	private void ConfigViewerUI()
	{
		shapePreviewImage.color = Color.red;
		selectionShapePartsButton.gameObject.SetActive(value: false);
		selectionTargetPartsButton.gameObject.SetActive(value: false);
	}

	private void InitEvents()
	{
		objectTargetShapeTexture.OnValueChanged += OnShapePreviewImageChanged;
		objectTargetAffectedPartsTexture.OnValueChanged += OnAffectedPartsPreviewImageChanged;
		activeObjectTargetItem.OnValueChanged += Draw;
		activeObjectTargetItem.OnValueChanged += SetObjectTargetItemPropertyData;
		// The property-change listener calls the parameterless Draw, which reads the active item's
		// current value again.
		activeObjectTargetItemPropertyChangeEvent += Draw;
	}

	private void DeInitEvents()
	{
		objectTargetShapeTexture.OnValueChanged -= OnShapePreviewImageChanged;
		objectTargetAffectedPartsTexture.OnValueChanged -= OnAffectedPartsPreviewImageChanged;
		activeObjectTargetItem.OnValueChanged -= Draw;
		activeObjectTargetItem.OnValueChanged -= SetObjectTargetItemPropertyData;
		activeObjectTargetItemPropertyChangeEvent -= Draw;
	}

	private void InitButtons()
	{
		itemNameInputField.onSubmit.AddListener(OnNameChanged);
		itemNameInputField.onDeselect.AddListener(OnNameChanged);
		useSelectionAffectedPartsButton.clicked += OnSelectAffectedParts;
		useSelectionShapePartsButton.clicked += OnSelectShapeParts;
		defaultTrackerButton.onValueChanged += SetDefaultTracker;
		enableOnlyInProceduresButton.onValueChanged += SetEnableOnlyInProcedures;
		deleteItemButton.clicked += OnDeleteButtonClicked;
		FrontlineviewDistanceSlider.onValueChanged.AddListener(OnViewDistanceSliderChanged);
		FrontlineviewDistanceSlider.onDragEndEvent += EndOfSliderDrag;
		FrontlineviewDistanceSlider.onDragStartEvent += StartOfSliderDrag;
		selectedPartButton.clicked += SelectAffectedPartInPartsCatalog;
		selectedShapePartButton.clicked += SelectShapePartInPartsCatalog;
		learnMoreButton.clicked += delegate
		{
			Application.OpenURL("https://helpdesk.example/portal/en/kb/articles/digital-twin-object-tracking");
		};
	}

	private void DeInitButtons()
	{
		itemNameInputField.onValueChanged -= OnNameChanged;
		useSelectionAffectedPartsButton.clicked -= OnSelectAffectedParts;
		useSelectionShapePartsButton.clicked -= OnSelectShapeParts;
		defaultTrackerButton.onValueChanged -= SetDefaultTracker;
		enableOnlyInProceduresButton.onValueChanged -= SetEnableOnlyInProcedures;
		deleteItemButton.clicked -= OnDeleteItem;
		FrontlineviewDistanceSlider.onValueChanged.RemoveListener(OnViewDistanceSliderChanged);
		FrontlineviewDistanceSlider.onDragEndEvent -= EndOfSliderDrag;
		FrontlineviewDistanceSlider.onDragStartEvent -= StartOfSliderDrag;
	}

	private void ClearData()
	{
		itemPropertyChangeData = new ObjectTargetItemPropertyChangeData();
	}

	private void Draw()
	{
		Draw(activeObjectTargetItem.Value);
	}

	/// <summary>
	/// A null item hides the whole panel. An item that still needs a snapshot triggers a request
	/// instead, and its controls are not refreshed in this call.
	/// </summary>
	private void Draw(ObjectTargetItem data)
	{
		if (data == null)
		{
			viewerContent.SetActive(value: false);
		}
		else if (!IsNeededSnapShot(data))
		{
			viewerContent.SetActive(value: true);
			UpdateUIComponents(data);
		}
	}

	private void UpdateUIComponents(ObjectTargetItem data)
	{
		itemNameInputField.SetTextWithoutNotify(data.ObjectTargetName);
		// The toggle shows on only for an item that cannot be selected and is not a default
		// tracker. For example, CanBeSelected false with DefaultTracker true shows off.
		enableOnlyInProceduresButton.SetIsOnWithoutNotify(!data.CanBeSelected && !data.DefaultTracker);
		defaultTrackerButton.SetIsOnWithoutNotify(data.DefaultTracker);
		// The WithoutNotify setters keep this refresh from firing OnViewDistanceSliderChanged or
		// the toggle handlers, which would send requests straight back.
		FrontlineviewDistanceSlider.SetValueWithoutNotify(data.ViewDistance);
		UpdateSliderText(data.ViewDistance);
		UpdateImage(shapePreviewImage, data.TargetPreviewImage);
		UpdateImage(affectedPartsPreviewImage, data.AffectedPartsPreviewImage);
		selectedTargetPartHolder.SetActive(data.AffectedPartsId.Count > 0);
		affectedPartPreviewHolder.SetActive(data.AffectedPartsId.Count > 0);
		selectedShapePartHolder.SetActive(data.TargetPartsId.Count > 0);
		useSelectionAffectedPartsButton.gameObject.SetActive(!data.DefaultTracker);
		partsToMoveSectionHolder.SetActive(!data.DefaultTracker);
		SetSelectedPartButton();
		SetSelectedShapePartButton();
	}

	/// <summary>
	/// A missing target preview while shape parts are assigned means a snapshot is needed. The
	/// current view distance is resent with ForceSave true, then ForceSave is cleared so later
	/// slider moves stay unsaved. Returning true makes Draw skip the UI refresh.
	/// </summary>
	private bool IsNeededSnapShot(ObjectTargetItem data)
	{
		if (data.TargetPreviewImage == null && data.TargetPartsId.Count > 0)
		{
			itemPropertyChangeData.NewViewDistance = data.ViewDistance;
			itemPropertyChangeData.ForceSave = true;
			requestViewDistanceObjectTargetItemEvent.Invoke(itemPropertyChangeData);
			itemPropertyChangeData.ForceSave = false;
			return true;
		}
		return false;
	}

	private void UpdateImage(Image uiImage, Texture2D sourceTexture)
	{
		// A null texture clears the sprite, so no stale preview from a previously shown item
		// remains.
		uiImage.sprite = ((sourceTexture == null) ? null : ConvertTextureToSprite(sourceTexture));
	}

	private void SetObjectTargetItemPropertyData(ObjectTargetItem data)
	{
		if (data != null)
		{
			itemPropertyChangeData.SetDataToChange(data);
		}
	}

	private void StartOfSliderDrag()
	{
		itemPropertyChangeData.ForceSave = false;
	}

	/// <summary>
	/// Fires on every value change and sends a request with whatever ForceSave currently holds. The
	/// value is also mirrored into distanceFromShapeParts.
	/// </summary>
	private void OnViewDistanceSliderChanged(float viewDistance)
	{
		itemPropertyChangeData.NewViewDistance = viewDistance;
		requestViewDistanceObjectTargetItemEvent.Invoke(itemPropertyChangeData);
		distanceFromShapeParts.Value = viewDistance;
		UpdateSliderText(viewDistance);
	}

	private void UpdateSliderText(float distance)
	{
		// Values under 1 are shown in centimetres. For example, 0.45 gives "45.00 cm" and 2.5
		// gives "2.50 m". The invariant culture keeps a dot as the decimal separator.
		string unit = ((!(distance < 1f)) ? " m" : " cm");
		float shownDistance = ((!(distance < 1f)) ? distance : (distance * 100f));
		distanceText.text = shownDistance.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + unit;
	}

	/// <summary>
	/// Sends the final value once with ForceSave true, then clears the flag so later value changes
	/// are unsaved again.
	/// </summary>
	private void EndOfSliderDrag(float viewDistance)
	{
		itemPropertyChangeData.NewViewDistance = viewDistance;
		itemPropertyChangeData.ForceSave = true;
		requestViewDistanceObjectTargetItemEvent.Invoke(itemPropertyChangeData);
		itemPropertyChangeData.ForceSave = false;
	}

	private void OnSelectShapeParts()
	{
		// This only warns. The shape selection goes ahead even above the limit.
		ValidateVertexCount();
		if (FrontlineviewDistanceSlider.value <= 0.1)
		{
			FrontlineviewDistanceSlider.value = defaultDistance;
		}
		setObjectTargetShapePartsEvent.Invoke();
		SetSelectedShapePartButton();
	}

	private void SetSelectedShapePartButton()
	{
		// The null-conditional chain hides the button when there is no item or no part list,
		// instead of throwing.
		bool hasShapeParts = activeObjectTargetItem.Value?.TargetPartsId?.Count > 0;
		selectedShapePartButton.gameObject.SetActive(hasShapeParts);
		if (!hasShapeParts)
		{
			return;
		}
		// GetNames yields one name list per part. Empty lists are dropped, each remaining list is
		// formatted by GetShapePartDisplayName, and null or empty results are removed. Reduce is
		// given "No part selected" as its fallback text.
		selectedShapePartButton.textRef.text = integrationService.GetNames(activeObjectTargetItem.Value.TargetPartsId).Where((List<string> names) => names.Count > 0).Select(GetShapePartDisplayName)
			.WhereNot(string.IsNullOrEmpty)
			.Reduce(() => "No part selected");
	}

	private void ValidateVertexCount()
	{
		if (selectedPartsPolyCount.Value > maximumVertexCount)
		{
			popupsService.ShowMessage("Vertex count too high", $"The selected parts have {selectedPartsPolyCount.Value} vertices, this can affect performance while placing objects.\n Please select parts with less than {maximumVertexCount} vertices.", true, null, null);
		}
	}

	private void SelectAffectedPartInPartsCatalog()
	{
		requestPartsSelectedEvent.Invoke(activeObjectTargetItem.Value.AffectedPartsId);
	}

	private void SelectShapePartInPartsCatalog()
	{
		requestPartsSelectedEvent.Invoke(activeObjectTargetItem.Value.TargetPartsId);
	}

	private void OnSelectAffectedParts()
	{
		setObjectTargetAffectedPartsEvent.Invoke();
		SetSelectedPartButton();
	}

	private void SetSelectedPartButton()
	{
		// Unlike the shape version, this reads Value and AffectedPartsId directly, so it needs a
		// non-null active item. It toggles selectedTargetPartHolder rather than the button itself.
		bool hasAffectedParts = activeObjectTargetItem.Value.AffectedPartsId.Count > 0;
		selectedTargetPartHolder.gameObject.SetActive(hasAffectedParts);
		if (!hasAffectedParts)
		{
			return;
		}
		// Takes the first name of each non-empty name list.
		selectedPartButton.textRef.text = (from names in integrationService.GetNames(activeObjectTargetItem.Value.AffectedPartsId).Where((List<string> names) => names.Count > 0)
			select names[0]).Reduce(() => "No part selected");
	}

	/// <summary>
	/// For example, ["Bolt", "Nut", "Washer"] gives "Bolt (+2)" and ["Bolt"] gives "Bolt".
	/// </summary>
	private static string GetShapePartDisplayName(List<string> names)
	{
		if (names == null || names.Count == 0)
		{
			return "No part selected";
		}
		return (names.Count <= 1) ? names[0] : $"{names[0]} (+{names.Count - 1})";
	}

	/// <summary>
	/// A null texture logs an error and hides the distance slider holder. Otherwise the texture
	/// becomes the shape preview sprite and the slider holder is shown.
	/// </summary>
	private void OnShapePreviewImageChanged(Texture texture)
	{
		if (texture == null)
		{
			Debug.LogError("texture is null, can't set shape preview image");
			viewDistanceSliderHolder.SetActive(value: false);
		}
		else
		{
			// The cast expects a Texture2D. Any other Texture subtype throws InvalidCastException
			// here.
			shapePreviewImage.sprite = ConvertTextureToSprite((Texture2D)texture);
			viewDistanceSliderHolder.SetActive(texture != null);
		}
	}

	private void OnAffectedPartsPreviewImageChanged(Texture texture)
	{
		if (!(texture == null))
		{
			affectedPartsPreviewImage.sprite = ConvertTextureToSprite((Texture2D)texture);
		}
	}

	/// <summary>
	/// Wired to both submit and deselect. A blank or whitespace-only name restores the stored name
	/// and shows a toast. Any other name goes out in a new change-data object together with the
	/// active item.
	/// </summary>
	private void OnNameChanged(string inputFieldText)
	{
		if (string.IsNullOrWhiteSpace(inputFieldText))
		{
			itemNameInputField.SetTextWithoutNotify(activeObjectTargetItem.Value.ObjectTargetName);
			PopMessageToUser("the Name can't be empty");
		}
		else
		{
			requestSetNameObjectTargetItemEvent.Invoke(new ObjectTargetItemPropertyChangeData
			{
				DataToChange = activeObjectTargetItem.Value,
				NewTitleName = inputFieldText
			});
		}
	}

	/// <summary>
	/// Nothing is deleted here. Only the "Delete" option calls OnDeleteItem, and "Cancel" runs an
	/// empty handler.
	/// </summary>
	private void OnDeleteButtonClicked()
	{
		popupsService.ShowPopup(new PopupData
		{
			Title = "Delete Object Target",
			Description = "Content using this target will be affected.\nAre you sure you want to delete " + activeObjectTargetItem.Value.ObjectTargetName + "?",
			Options = new List<PopupOptionBase>
			{
				new PopupOption("Cancel", delegate
				{
				}),
				new PopupOption("Delete", OnDeleteItem)
			}
		});
	}

	private void OnDeleteItem()
	{
		if (activeObjectTargetItem.Value.IsNull())
		{
			Debug.LogError("Data is null, can't delete item");
		}
		requestDeleteObjectTargetItemEvent.Invoke(new ObjectTargetItemPropertyChangeData(activeObjectTargetItem.Value));
	}

	/// <summary>
	/// The toggle means "only in procedures", so it is stored inverted as NewCanBeSelected. A
	/// default tracker cannot be restricted: turning the toggle on for one shows a toast and forces
	/// the toggle back off.
	/// </summary>
	private void SetEnableOnlyInProcedures(bool state)
	{
		if (activeObjectTargetItem.Value.DefaultTracker & state)
		{
			PopMessageToUser("Default targets are always available.");
			enableOnlyInProceduresButton.isOn = false;
			return;
		}
		itemPropertyChangeData.NewCanBeSelected = !state;
		requestCanBeSelectedObjectTargetItemEvent.Invoke(itemPropertyChangeData);
	}

	/// <summary>
	/// DefaultTrackerValidation can veto the change before any request is sent.
	/// </summary>
	private void SetDefaultTracker(bool state)
	{
		if (activeObjectTargetItem == null || activeObjectTargetItem.Value.IsNull())
		{
			Debug.LogError("activeObjectTargetItem is null, can't set default target");
			return;
		}
		if (DefaultTrackerValidation(state))
		{
			return;
		}
		requestDefaultTrackerObjectTargetItemEvent.Invoke(new ObjectTargetItemPropertyChangeData(activeObjectTargetItem.Value)
		{
			NewDefaultTracker = state
		});
		// Turning default on also clears the procedures toggle, matching how UpdateUIComponents
		// shows default trackers.
		if (state)
		{
			enableOnlyInProceduresButton.isOn = false;
		}
	}

	/// <summary>
	/// Returns true, vetoing the change, when the user turns default off and no other item in the
	/// list is a default tracker. The active item is excluded by reference identity. For example,
	/// in a list of three where only the active item is default, turning it off shows a toast and
	/// switches the toggle back on.
	/// </summary>
	private bool DefaultTrackerValidation(bool state)
	{
		if (!objectTargetItemList.Value.Where((ObjectTargetItem item) => !ReferenceEquals(item, activeObjectTargetItem.Value)).Where((ObjectTargetItem item) => item.DefaultTracker).Any<ObjectTargetItem>() && !state)
		{
			PopMessageToUser("At least one default target is required");
			defaultTrackerButton.isOn = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The sprite covers the whole texture, with its pivot at the centre and 100 pixels per unit
	/// unless another value is passed.
	/// </summary>
	private static Sprite ConvertTextureToSprite(Texture2D texture, float pixelsPerUnit = 100f)
	{
		if (texture == null)
		{
			return null;
		}
		return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), pixelsPerUnit);
	}

	private void PopMessageToUser(string message)
	{
		// Shows the message as a toast for two seconds.
		ToastManager.ShowInstantly(message, 2f, null);
	}

	/// <summary>
	/// Reverses Awake: it unsubscribes from the variable and UI callbacks, then drops the shared
	/// change data.
	/// </summary>
	private void OnDestroy()
	{
		DeInitEvents();
		DeInitButtons();
		ClearData();
	}
}
