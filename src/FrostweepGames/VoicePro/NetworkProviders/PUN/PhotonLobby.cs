using UnityEngine;
using UnityEngine.SceneManagement;

namespace FrostweepGames.VoicePro.NetworkProviders.PUN
{
    /// <summary>
    /// Required by PhotonConnector through RequireComponent, and holds no state of its own.
    /// </summary>
    public class PhotonLobby : MonoBehaviour
    {       
    }
}
