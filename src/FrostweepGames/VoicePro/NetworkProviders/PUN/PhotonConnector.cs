using UnityEngine;
using UnityEngine.SceneManagement;
using FrostweepGames.VoicePro;

namespace FrostweepGames.VoicePro.NetworkProviders.PUN
{
    /// <summary>
    /// Unity adds a PhotonLobby automatically when this component is attached.
    /// </summary>
    [RequireComponent(typeof(PhotonLobby))]
    public class PhotonConnector : MonoBehaviour
    {
        PhotonLobby _lobby;
        float _connectTimer;
    }
}
