/*
 * Hooks the reset scene button to the scene manager's ResetScene. UpdateResetSceneButton shows
 * that button only when no virtual room runs, no procedure is active and the app is not restricted
 * to a sub procedure.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.VirtualRooms;
using UnityEngine;

  public class DigitalTwinOptionsViewer : MonoBehaviour
  {
    [Header("Buttons")]
    [SerializeField] private FrontlineButton resetSceneButton;
    [SerializeField] private FrontlineButton createVirtualRoomButton;
    [SerializeField] private FrontlineButton toggleTooltipsButton;
    [SerializeField] private FrontlineButton recorderButton;
    [SerializeField] private FrontlineButton settingsButton;
    [SerializeField] private FrontlineButton editInteractionButton;
    private bool isInProcedure;

    private void Start()
    {
      resetSceneButton.clicked += SceneRefs.instance.runtimeSceneManager.ResetScene;
    }
    
    private void UpdateResetSceneButton() 
    {
      // For example, a running virtual room hides the reset button regardless of the other two
      // conditions.
      resetSceneButton.gameObject.SetActive(!VirtualRoomManager.IsVirtualRoomRunning() && !isInProcedure && !ApplicationConfig.RestrictedToSubProcedure);
    }
  }
