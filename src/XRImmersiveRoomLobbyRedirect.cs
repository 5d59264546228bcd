/*
 * Switches to the lobby page each time the shared lobby flag reports true. Reports of false are
 * ignored, so clearing the flag never navigates away.
 */
#nullable enable
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using Frontline.PagesSystem;
using UnityEngine;

public class XRImmersiveRoomLobbyRedirect : MonoBehaviour
{
    [SerializeField]
    private Page lobbyPage;

    [SerializeField]
    private ScriptableVariable<bool> isImmersiveRoomLobbyOpen;

    private void Start()
    {
        isImmersiveRoomLobbyOpen.Connect(this, OpenXRLobbyPage);
    }

    private void OpenXRLobbyPage(bool obj)
    {
        if( obj)
            PagesService.SwitchPage(lobbyPage);
    }
}   
