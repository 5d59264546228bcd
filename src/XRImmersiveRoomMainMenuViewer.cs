/*
 * Raises the exit digital twin event on each click of the exit button; the handler is wired once
 * in Start.
 */
#nullable enable
using Frontline.ScriptableData.Events;
using UnityEngine;


public class XRImmersiveRoomMainMenuViewer : MonoBehaviour
{
    [SerializeField] private ScriptableEventInvoker exitDigitalTwin = null!;
    [SerializeField] private FrontlineButton exitImmersiveRoomButton = null!;

    private void Start()
    {
        exitImmersiveRoomButton.clicked += () => exitDigitalTwin.Invoke();
    }
}
