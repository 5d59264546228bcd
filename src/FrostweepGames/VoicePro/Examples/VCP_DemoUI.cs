/*
 * Demo panel for voice chat: it wires UI controls to a Recorder and a Listener, registers this
 * client with the network router, and keeps one instantiated row per remote speaker. Changes to
 * the speaker list arrive through the listener's SpeakersUpdatedEvent, which destroys rows whose
 * speaker is gone and adds rows for new ones. Each frame it writes the router's state, server and
 * room into the texts and lets every row pick which of its two toggles to show.
 */
using FrostweepGames.VoicePro;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FrostweepGames.VoicePro.Examples
{
    public class VCP_DemoUI : MonoBehaviour
    {
        public Enumerators.NetworkType networkType = Enumerators.NetworkType.PUN2;

        public Dropdown microphonesDropdown;
        public Button refreshMicrophonesButton;
        public Toggle debugEchoToggle;
        public Toggle reliableTransmissionToggle;
        public Toggle muteRemoteClientsToggle;
        public Text stateText;
        public Text serverText;
        public Text roomNameText;

        public Transform parentOfRemoteClients;
        public Toggle muteMyClientToggle;
        public GameObject remoteClientPrefab;

        public Recorder recorder;
        public Listener listener;

        /// <summary>
        /// Created in Start before the event is subscribed, so the handler never meets a null list.
        /// </summary>
        List<RemoteSpeakerItem> _remoteSpeakerItems;

        void Start()
        {
            this.refreshMicrophonesButton.onClick.AddListener(RefreshMicrophonesButtonOnClickHandler);
            this.muteMyClientToggle.onValueChanged.AddListener(MuteMyClientToggleValueChanged);
            this.muteRemoteClientsToggle.onValueChanged.AddListener(MuteRemoteClientsToggleValueChanged);
            this.debugEchoToggle.onValueChanged.AddListener(DebugEchoToggleValueChanged);
            this.reliableTransmissionToggle.onValueChanged.AddListener(ReliableTransmissionToggleValueChanged);
            this.microphonesDropdown.onValueChanged.AddListener(MicrophoneDropdownOnValueChanged);

            _remoteSpeakerItems = new List<RemoteSpeakerItem>();

            // Runs the refresh once at start so the dropdown is filled and the first device is
            // chosen without a click.
            this.RefreshMicrophonesButtonOnClickHandler();
            this.listener.SpeakersUpdatedEvent += SpeakersUpdatedEventHandler;


            // Same 0 to 99 random id as in the other example; the display name is built from it.
            int rnd = UnityEngine.Random.Range(0, 100);
            NetworkRouter.Instance.Register(rnd, "Speaker" + rnd, networkType);
        }

        private void Update()
        {
            this.stateText.text = "Client state: " + NetworkRouter.Instance.GetNetworkState();
            this.serverText.text = "Server: " + NetworkRouter.Instance.GetConnectionToServer();
            this.roomNameText.text = "Room: " + NetworkRouter.Instance.GetCurrentRoomName();

            foreach (var remoteSpeakerItem in _remoteSpeakerItems)
                remoteSpeakerItem.Update();
        }

        /// <summary>
        /// Reconciles rows with the new list: rows whose speaker is absent have their GameObject
        /// destroyed, then are removed, then a row is added for each speaker with none. With rows
        /// {A, B} and list {B, C}, A's object is destroyed and the rows become {B, C}.
        /// </summary>
        private void SpeakersUpdatedEventHandler(List<Speaker> speakers)
        {
            if (_remoteSpeakerItems.Count > 0)
            {
                // Destruction happens in its own pass because removing items from the list while
                // enumerating it would throw.
                foreach (var remoteSpeakerItem in _remoteSpeakerItems)
                {
                    if (!speakers.Contains(remoteSpeakerItem.Speaker))
                        remoteSpeakerItem.Dispose();
                }

                _remoteSpeakerItems.RemoveAll(item => !speakers.Contains(item.Speaker));
            }

            foreach (var speaker in speakers)
            {
                if (_remoteSpeakerItems.Find(item => item.Speaker == speaker) == null)
                    _remoteSpeakerItems.Add(new RemoteSpeakerItem(parentOfRemoteClients, remoteClientPrefab, speaker));
            }
        }

        void RefreshMicrophonesButtonOnClickHandler()
        {

            // Options are rebuilt from the current device list, and when any device exists the
            // recorder is set to the first entry.
            CustomMicrophone.RequestMicrophonePermission();
            this.microphonesDropdown.ClearOptions();
            this.microphonesDropdown.AddOptions(CustomMicrophone.devices.ToList());

            if (CustomMicrophone.HasConnectedMicrophoneDevices())
                this.recorder.SetMicrophone(CustomMicrophone.devices[0]);
        }

        /// <summary>
        /// A checked toggle starts recording and an unchecked one stops it.
        /// </summary>
        void MuteMyClientToggleValueChanged(bool status)
        {
            if (status)
                this.recorder.StartRecord();
            else
                this.recorder.StopRecord();
        }

        void MuteRemoteClientsToggleValueChanged(bool status)

        {
            this.listener.SetMuteStatus(status);
        }

        void DebugEchoToggleValueChanged(bool status)
        {
            this.recorder.debugEcho = status;

           
        }

        void ReliableTransmissionToggleValueChanged(bool status)
        {
        }

        /// <summary>
        /// The index maps to a device because the options were filled from devices in the same
        /// order.
        /// </summary>
        void MicrophoneDropdownOnValueChanged(int index)
        {
            if (CustomMicrophone.HasConnectedMicrophoneDevices())
                this.recorder.SetMicrophone(CustomMicrophone.devices[index]);
        }

        /// <summary>
        /// Owns one row instance; the prefab needs children named Text, Remote IsTalking and
        /// Remote_NotTalking, or Find returns null and the constructor throws.
        /// </summary>
        private class RemoteSpeakerItem
        {
            public Speaker Speaker { get; private set; }
            GameObject _selfObject;
            Text _speakerNameText;
            Toggle _muteToggle, _notTalkingToggle;

            public RemoteSpeakerItem(Transform parent, GameObject prefab, Speaker speaker)
            {
                this.Speaker = speaker;

                _selfObject = GameObject.Instantiate(prefab, parent, false);
                _speakerNameText = _selfObject.transform.Find("Text").GetComponent<Text>();
                _muteToggle = _selfObject.transform.Find("Remote IsTalking").GetComponent<Toggle>();
                _notTalkingToggle = _selfObject.transform.Find("Remote_NotTalking").GetComponent<Toggle>();

                _speakerNameText.text = this.Speaker.Name;

                _muteToggle.onValueChanged.AddListener(MuteToggleValueChangedEventHandler);
                _notTalkingToggle.onValueChanged.AddListener(MuteToggleNotTalkingValueChangedEventHandler);
            }

            /// <summary>
            /// Exactly one of the two toggles is shown, chosen by whether the speaker is currently
            /// playing.
            /// </summary>
            public void Update()
            {
                _notTalkingToggle.gameObject.SetActive(!Speaker.Playing);
                _muteToggle.gameObject.SetActive(Speaker.Playing);
            }

            /// <summary>
            /// Only the GameObject is destroyed; the caller must also drop the item from its list,
            /// as the event handler does.
            /// </summary>
            public void Dispose()
            {
                GameObject.Destroy(_selfObject);
            }

            /// <summary>
            /// Both toggles set the same mute flag and copy the value to the other toggle; setting
            /// isOn on the hidden toggle fires its handler, which returns at the activeInHierarchy
            /// check, so the two handlers don't call each other endlessly.
            /// </summary>
            void MuteToggleValueChangedEventHandler(bool value)
            {
                if (!_muteToggle.gameObject.activeInHierarchy)
                    return;

                this.Speaker.IsMute = value;
                _notTalkingToggle.isOn = value;
            }

            void MuteToggleNotTalkingValueChangedEventHandler(bool value)
            {
                if (!_notTalkingToggle.gameObject.activeInHierarchy)
                    return;

                this.Speaker.IsMute = value;
                _muteToggle.isOn = value;
            }
        }
    }
}
