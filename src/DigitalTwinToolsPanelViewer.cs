/*
 * Keeps the digital twin tools panel in step with shared scriptable variables. Awake connects a
 * handler to each variable, and the immersive room, procedure, animation builder and AR placement
 * handlers all write isToolPanelOpen, whose own handler, TogglePanelVisibility, is the one place
 * that activates or hides the panel. The toggles write currentTool as 0, 1 or 2, and OnToolChanged
 * sets the toggles back silently, so a change never loops. Extract mode and the move and rotate
 * tools switch each other off, and the support flags show or hide single buttons.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Serialization;

public class DigitalTwinToolsPanelViewer : MonoBehaviour
{
	[Header("Scriptable Variables")]
	[SerializeField]
	private ScriptableVariable<bool> isToolPanelOpen;
	[SerializeField]
	private ScriptableVariable<bool> isToolsPanelPersistent;
	[SerializeField]
	private ScriptableVariable<bool> supportToolsPanel;
	[SerializeField]
	private ScriptableVariable<bool> supportNoTool;
	[SerializeField]
	private ScriptableVariable<bool> supportMoveTool;
	[SerializeField]
	private ScriptableVariable<bool> supportRotateTool;
	[SerializeField]
	private ScriptableVariable<bool> supportExtractMode;
	[SerializeField]
	private ScriptableVariable<bool> isPartsMoved;
	[SerializeField]
	private ScriptableVariable<int> currentTool;
	[SerializeField]
	private ScriptableVariable<bool> isAnimationBuilderOpen;
	[SerializeField]
	private ScriptableVariable<bool> isImmersiveRoomRunning;
	[SerializeField]
	private ScriptableVariable<bool> isHostInImmersiveRoom;
	[SerializeField]
	private ScriptableVariable<bool> isProcedureOpen;
	[SerializeField]
	private ScriptableVariable<bool> isExtractModeActive;
	[SerializeField]
	private ScriptableVariable<bool> isPlacingAr;

	[Header("Scriptable Events")]
	[SerializeField]
	private ScriptableEventInvoker onResetEditedParts;

	[Header("UI Elements")]
	[SerializeField]
	private FrontlineButton noToolToggle;
	[SerializeField]
	private FrontlineButton moveToolToggle;
	[SerializeField]
	private FrontlineButton rotateToolToggle;
	[SerializeField]
	private FrontlineButton resetButton;
	[SerializeField]
	private FrontlineButton extractModeToggle;
	[SerializeField]
	private FrontlineButton persistentPanelToggle;
	[SerializeField]
	private GameObject toolsDivider;
	[SerializeField]
	private GameObject extractDivider;
	
	/// <summary>
	/// isToolsPanelPersistent is assigned only after InitEvents, so its connected handler can react
	/// to the assignment. The mobile layout waits two frames, through the shared Functions
	/// instance.
	/// </summary>
	private void Awake()
	{
		HotkeyManager.EnableHotkeys();
		supportToolsPanel.Value = true;
		isPartsMoved.Value = false;
		InitEvents();
		isToolsPanelPersistent.Value = true;
		Functions.instance.CallInXFrames(SetMobileView, 2);
	}

	/// <summary>
	/// Only small mobile devices move the panel: landscape left or right gives a y offset of -75,
	/// and any other orientation gives -25.
	/// </summary>
	private void SetMobileView()
	{
		if (!ApplicationConfig.IsSmallMobile()) return;
		bool isLandscape = Screen.orientation == ScreenOrientation.LandscapeRight ||
		                   Screen.orientation == ScreenOrientation.LandscapeLeft;
		GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, isLandscape ? -75f : -25f);
	}

	private void InitEvents()
	{
		isAnimationBuilderOpen.Connect(this, OnAnimationBuilderOpened);
		isImmersiveRoomRunning.Connect(this, OnImmersiveRoomOpened);
		isHostInImmersiveRoom.Connect(this, OnImmersiveRoomHostChanged);
		isProcedureOpen.Connect(this, OnProcedureOpenChanged);
		isToolPanelOpen.Connect(this, TogglePanelVisibility);
		isExtractModeActive.Connect(this, OnExtractModeChanged);
		isToolsPanelPersistent.Connect(this, OnPersistentToolsPanelChanged);
		isPartsMoved.Connect(this, SetResetButtonInteractability);
		currentTool.Connect(this, OnToolChanged);
		supportNoTool.Connect(this, SetNoToolVisibility);
		supportMoveTool.Connect(this, SetMoveToolVisibility);
		supportRotateTool.Connect(this, SetRotateToolVisibility);
		supportExtractMode.Connect(this, SetExtractModeVisibility);
		isPlacingAr.Connect(this, OnPlacingArChanged);
	}
	

	/// <summary>
	/// The current isToolPanelOpen value is applied first. isToolPanelOpen is then reassigned from
	/// whether the parts list has any clicked items, so it is true only if at least one item is
	/// clicked.
	/// </summary>
	private void Start()
	{
		TogglePanelVisibility(isToolPanelOpen.Value);
		isToolPanelOpen.Value = ShowInPartsListManager.instance.clickedItems.Count > 0;
		InitButtons();
		SetTooltips();
	}
	
	/// <summary>
	/// The no-tool toggle writes currentTool only when it turns on. Turning it off does nothing,
	/// because some other toggle turning on is what changes the tool.
	/// </summary>
	private void InitButtons()
	{
		noToolToggle.onValueChanged += value =>
		{
			if (value) currentTool.Value = 0;
		};
		moveToolToggle.onValueChanged += OnMoveToggleChanged;
		rotateToolToggle.onValueChanged += OnRotateToggleChanged;
		extractModeToggle.onValueChanged += value => isExtractModeActive.Value = value;
		resetButton.clicked += onResetEditedParts.Invoke;
		persistentPanelToggle.onValueChanged += OnPersistentPanelClicked;
	}

	private void OnPersistentPanelClicked(bool state)
	{
		isToolsPanelPersistent.Value = state;
	}

	/// <summary>
	/// The toggle is set silently so that OnPersistentPanelClicked does not run again. When
	/// persistent, the panel is open whenever the panel is supported. When not persistent, it also
	/// needs at least one clicked part, so zero clicked items closes it.
	/// </summary>
	private void OnPersistentToolsPanelChanged(bool state)
	{
		persistentPanelToggle.SetIsOnWithoutNotify(state);
		isToolPanelOpen.Value = state
			? supportToolsPanel.Value
			: ShowInPartsListManager.instance.clickedItems.Count > 0 && supportToolsPanel.Value;
	}

	/// <summary>
	/// Setting extractModeToggle.isOn, rather than setting it silently, fires its handler, which
	/// also clears isExtractModeActive.
	/// </summary>
	private void OnRotateToggleChanged(bool val)
	{
		if (val)
		{
			currentTool.Value = 2;
			if (extractModeToggle.isOn) extractModeToggle.isOn = false;
		}
	}

	private void OnMoveToggleChanged(bool val)
	{
		if (val)
		{
			currentTool.Value = 1;
			if (extractModeToggle.isOn) extractModeToggle.isOn = false;
		}
	}

	/// <summary>
	/// The toggle is updated silently so it does not write isExtractModeActive back, and its style
	/// is then applied explicitly. Turning extract mode on sets the no-tool toggle through isOn,
	/// which in turn sets currentTool to 0.
	/// </summary>
	private void OnExtractModeChanged(bool state)
	{
		extractModeToggle.SetIsOnWithoutNotify(state);
		extractModeToggle.ApplyStyle();
		if (state) noToolToggle.isOn = true; 
	}

	private void OnProcedureOpenChanged(bool state)
	{
		if (state)
			isToolPanelOpen.Value = false;
	}

	/// <summary>
	/// For booleans the non-short-circuit | gives the same result as ||: the panel opens when no
	/// room is running or when this client is the host. If a room is running and this client is not
	/// the host, the result is false.
	/// </summary>
	private void OnImmersiveRoomHostChanged(bool isHost)
	{
		isToolPanelOpen.Value = !(isImmersiveRoomRunning.Value) | isHost;
	}

	private void OnImmersiveRoomOpened(bool isRunning)
	{
		isToolPanelOpen.Value = !isRunning || isHostInImmersiveRoom.Value;
	}

	/// <summary>
	/// Opening the builder hides the panel. Closing it shows the panel again and turns back on all
	/// four tool support flags that any other code may have turned off.
	/// </summary>
	private void OnAnimationBuilderOpened(bool state)
	{
		isToolPanelOpen.Value = !state;
		if (!state)
		{
			supportNoTool.Value = true;
			supportMoveTool.Value = true;
			supportRotateTool.Value = true;
			supportExtractMode.Value = true;
		}
	}

	private void OnPlacingArChanged(bool state)
	{
		isToolPanelOpen.Value = !state;
	}

	/// <summary>
	/// A running immersive room hides the panel for anyone who is not the host. Otherwise the panel
	/// needs support, must not be in AR placement, and needs either no open procedure or an open
	/// animation builder. For example, a procedure that is open while the builder is also open
	/// still allows the panel.
	/// </summary>
	private bool CanShowToolsPanel()
	{
		if (isImmersiveRoomRunning.Value && !isHostInImmersiveRoom.Value) return false;
		return supportToolsPanel.Value &&
		       (!isProcedureOpen.Value || isAnimationBuilderOpen.Value) &&
		       !isPlacingAr.Value;
	}
	
	
	/// <summary>
	/// In persistent mode the requested state is ignored and CanShowToolsPanel decides, so a false
	/// request can still show the panel. Whenever the panel ends up hidden, the active tool is
	/// reset to 0.
	/// </summary>
	private void TogglePanelVisibility(bool state)
	{
		if (isToolsPanelPersistent.Value) state = CanShowToolsPanel();
		gameObject.SetActive(state);
		SetResetButtonInteractability(isPartsMoved.Value);
		if (!state)
		{
			currentTool.Value = 0;
		}
	}
	
	/// <summary>
	/// On desktop each label ends with its hotkey name in parentheses. On mobile only the selection
	/// tool gets an extra line about a long tap. The same text is put on the on and off styles, so
	/// the tooltip stays the same when the toggle changes state.
	/// </summary>
	private void SetTooltips()
	{
		bool isDesktop = !ApplicationConfig.IsMobile();
		string noToolTooltip = $"Selection Tool{(isDesktop ? $" ({HotkeyManager.GetHotKeyName(HotKey.NoTool)})" : ApplicationConfig.IsMobile() ? "\nLong tap to select" : $"\nPress {HotkeyManager.GetHotKeyName(HotKey.SelectPartSingle)} to select")}";
		string moveToolTooltip = $"Move Tool{(isDesktop ? $" ({HotkeyManager.GetHotKeyName(HotKey.MoveTool)})" : "")}";
		string rotateToolTooltip = $"Rotate Tool{(isDesktop ? $" ({HotkeyManager.GetHotKeyName(HotKey.RotateTool)})" : "")}";
		string extractModeTooltip = $"Extract Mode{(isDesktop ? $" ({HotkeyManager.GetHotKeyName(HotKey.ExtractTool)})" : "")}";

		noToolToggle.offStyle.Tooltip = noToolTooltip;
		moveToolToggle.offStyle.Tooltip = moveToolTooltip;
		rotateToolToggle.offStyle.Tooltip = rotateToolTooltip;
		noToolToggle.onStyle.Tooltip = noToolTooltip;
		moveToolToggle.onStyle.Tooltip = moveToolTooltip;
		rotateToolToggle.onStyle.Tooltip = rotateToolTooltip;
		extractModeToggle.offStyle.Tooltip = extractModeTooltip;
		extractModeToggle.onStyle.Tooltip = extractModeTooltip;
	}
	
	/// <summary>
	/// The toggles are set silently so their handlers do not write currentTool again. Choosing tool
	/// 1 or 2 turns extract mode off through isOn, which fires its handler.
	/// </summary>
	private void OnToolChanged(int tool)
	{
		noToolToggle.SetIsOnWithoutNotify(tool == 0);
		moveToolToggle.SetIsOnWithoutNotify(tool == 1);
		rotateToolToggle.SetIsOnWithoutNotify(tool == 2);
		if (tool == 1 || tool == 2) extractModeToggle.isOn = false;
	}

	private void SetResetButtonVisibility(bool isVisible) =>
		resetButton.gameObject.SetActive(isVisible);

	private void SetResetButtonInteractability(bool state) =>
		resetButton.interactable = state;

	private void SetRotateToolVisibility(bool isVisible) =>
		rotateToolToggle.gameObject.SetActive(isVisible);

	private void SetMoveToolVisibility(bool isVisible) =>
		moveToolToggle.gameObject.SetActive(isVisible);

	private void SetNoToolVisibility(bool isVisible) =>
		noToolToggle.gameObject.SetActive(isVisible);

	/// <summary>
	/// When support is removed while extract mode is active, extract mode is cleared first, so it
	/// cannot stay on behind a hidden toggle.
	/// </summary>
	private void SetExtractModeVisibility(bool state)
	{
		if (isExtractModeActive.Value && !state)
			isExtractModeActive.Value = false;
		
		extractModeToggle.gameObject.SetActive(state);
		extractDivider.SetActive(state);
	}
}
