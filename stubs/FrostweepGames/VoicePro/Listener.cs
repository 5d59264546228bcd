// Stand-in for Frostweep Games' Voice Pro plug-in (FrostweepGames.VoicePro): Listener, the component
// that plays the remote speakers. Voice comes in over a voice network (Photon, Mirror) that is not
// here, so no speaker joins unless the host adds one; muting and resets act on the list it holds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FrostweepGames.VoicePro
{
    public class Listener : MonoBehaviour
    {
        public static Listener Instance { get; private set; }

        /// <summary>The channel count of the output the speakers are mixed for.</summary>
        public static int SystemChannels = 2;

        public event Action<List<Speaker>> SpeakersUpdatedEvent;

        private readonly List<Speaker> _speakers = new List<Speaker>();

        private bool _muted;

        public List<Speaker> Speakers => _speakers;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        /// <summary>Mutes or unmutes every remote speaker.</summary>
        public void SetMuteStatus(bool status)
        {
            _muted = status;
            foreach (Speaker speaker in _speakers)
            {
                speaker.IsMute = status;
            }
        }

        /// <summary>Drops every remote speaker, as at the end of a call.</summary>
        public void ResetSpeakers()
        {
            _speakers.Clear();
            SpeakersUpdatedEvent?.Invoke(_speakers);
        }
    }
}
