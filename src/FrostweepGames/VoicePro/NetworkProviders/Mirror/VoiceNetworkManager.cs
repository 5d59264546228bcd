using UnityEngine;
using UnityEngine.SceneManagement;

namespace FrostweepGames.VoicePro.NetworkProviders.Mirror
{
    public class VoiceNetworkManager : MonoBehaviour
    {
        /// <summary>
        /// Header only labels this field in the Unity Inspector.
        /// </summary>
        [Header("Voice Network Manager Parameters")]
        public bool isServer;

    }
}
