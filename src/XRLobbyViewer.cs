/*
 * Runs the lobby page shown at startup, with buttons leading to the knowledge base projects page,
 * remote support and the immersive room. Awake wires the buttons and switches to the lobby page.
 * Start writes a grouped device ID and draws a top bar titled with the active workspace, and the
 * same bar is drawn again each time the page opens. The remote support button either switches
 * pages or, if a session is already open, hides the main XR UI.
 */
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using SELVEVIK.Static;

public class XRLobbyViewer : MonoBehaviour
{
	[Header("UI Elements")]
	[SerializeField] private FrontlineButton knowledgeBaseButton;
	[SerializeField] private FrontlineButton remoteSupportButton;
	[SerializeField] private FrontlineButton immersiveRoomButton;
	
	[SerializeField] private FrontlineText deviceIdText;

  [Header("Scriptable Variables")] 
  [SerializeField] private ScriptableVariable<Workspace> activeWorkspace;
  [SerializeField] private ScriptableVariable<bool> isRemoteSupportOpen;
  [SerializeField] private ScriptableVariable<bool> isXrMainUiVisible;
  
  [Header("Pages")] 
  [SerializeField] private Page lobbyPage;
  [SerializeField] private Page projectsPage;
  [SerializeField] private Page remoteSupportPage;
  [SerializeField] private Page immersiveRoomPage;

  [Header("Scriptable Events")] 
  [SerializeField] private ScriptableEventInvoker<XRTopBarData> drawXRTopBarEvent;


  private void Awake()
  {
    InitButtons();
    
    // Makes the lobby the current page as soon as this component wakes.
    PagesService.SwitchPage(lobbyPage);
    
    GetComponent<PageVisibilityViewer>().PageOpenedEvent += OnPageOpened;
  }

  private void Start()
  {
	  // Splits the first nine characters into three groups: "ABCDEFGHIJ" becomes "ABC DEF GHI "
	  // with a trailing space. A GUID shorter than nine characters makes Substring throw.
	  deviceIdText.text = ApplicationConfig.DeviceGUID.Substring(0, 3)
	                      + " " + ApplicationConfig.DeviceGUID.Substring(3, 3)
	                      + " " + ApplicationConfig.DeviceGUID.Substring(6, 3) + " ";
	  DrawTopBar();
  }

  private void OnPageOpened()
  {
	DrawTopBar();
  }
  
  private void DrawTopBar()
  {
	  // The lobby is the root page, so the top bar has neither Home nor Back.
	  drawXRTopBarEvent.Invoke(new XRTopBarData
	  {
		  Title = activeWorkspace.Value.DisplayName,
		  ShowPin = true,
		  ShowDeviceInfo = true,
		  ShowUserIcon = true,
		  ShowHome = false,
		  ShowBack = false,
	  });
  }

  private void InitButtons()
  {
	  knowledgeBaseButton.clicked += OnKnowledgeBaseButtonClicked;
	  remoteSupportButton.clicked += OnRemoteSupportButtonClicked;
	  immersiveRoomButton.clicked += OnImmersiveRoomButtonClicked;
  }

  private void OnImmersiveRoomButtonClicked()
  {
    PagesService.SwitchPage(immersiveRoomPage);
  }
  
  private void OnRemoteSupportButtonClicked()
  {
    // While a remote support session is open, the button hides the main XR UI instead of opening
    // the remote support page again.
    if (isRemoteSupportOpen.Value)
    {
      isXrMainUiVisible.Value = false;
      return;
    }
    
    PagesService.SwitchPage(remoteSupportPage);
  }

  private void OnKnowledgeBaseButtonClicked()
  {
    PagesService.SwitchPage(projectsPage);
  }
}
