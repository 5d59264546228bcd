/*
 * Push-to-talk example: on start it registers a randomly numbered speaker over PUN2, then records
 * while R is held, starting on key down and stopping on key up.
 */
using UnityEngine;
using UnityEngine.UI;
using FrostweepGames.VoicePro;

namespace FrostweepGames.VoicePro.Examples
{
    public class SoundInput : MonoBehaviour
    {
        public Recorder recorder;
        public Listener listener;
        public bool isRecording = false;
        private void Start()
        {
            // The int overload of Range excludes 100, so numbers run from 0 to 99 and two clients
            // can draw the same one.
            int rnd = UnityEngine.Random.Range(0, 100);
            NetworkRouter.Instance.Register(rnd, "Speaker" + rnd, Enumerators.NetworkType.PUN2);
        }

        private void Update()
        {
            // The isRecording flag makes each key edge trigger only the matching call, so a
            // repeated down or up event is ignored.
            if (Input.GetKeyDown(KeyCode.R) && isRecording == false)
            {
                StartRecord();
                isRecording = true;
            }
            else if (Input.GetKeyUp(KeyCode.R) && isRecording == true)
            {
                StopRecord();
                isRecording = false;
            }
        }

        public void StartRecord()
        {
            recorder.StartRecord();
        }

        public void StopRecord()
        {
            recorder.StopRecord();
        }
    }
}
