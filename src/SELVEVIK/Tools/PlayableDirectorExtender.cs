/*
 * Runs in both edit mode and play mode, copying a PlayableDirector's play state into IsPlaying
 * and, optionally, holding its time fixed. One handler subscribes to the director's played, paused
 * and stopped events, so IsPlaying refreshes on every change. TogglePlay switches between playing
 * and paused.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace SELVEVIK.Tools
{
    [ExecuteAlways]
    public class PlayableDirectorExtender : MonoBehaviour
    {
        public PlayableDirector PlayableDirectorRef;

        public bool ForceTime;
        public float ForcedTime;

        public bool IsPlaying;
        void Start()
        {
            UpdateState();
            // All three events share one handler, which reads the current state rather than the
            // event type.
            PlayableDirectorRef.stopped += PlayableDirectorRef_stopped; ;
            PlayableDirectorRef.paused += PlayableDirectorRef_stopped; ;
            PlayableDirectorRef.played += PlayableDirectorRef_stopped; ;
        }

        private void PlayableDirectorRef_stopped(PlayableDirector obj)
        {
            UpdateState();
        }

        // Update is called once per frame
        void Update()
        {

            // While ForceTime is set, any drift over 0.01 s is pulled back every frame, so even a
            // playing director stays held at ForcedTime.
            if (ForceTime)
            {
                if (Mathf.Abs((float)PlayableDirectorRef.time - ForcedTime) > 0.01f)
                {
                    PlayableDirectorRef.time = ForcedTime;
                    // Schedules an evaluation rather than evaluating at once, so the new time
                    // shows on the next evaluation.
                    PlayableDirectorRef.DeferredEvaluate();
                }
            }
            
        }

        /// <summary>
        /// Stops, rewinds to zero and evaluates again, so the scene shows the first frame.
        /// </summary>
        public void ResetPD()
        {
            PlayableDirectorRef.Stop();
            PlayableDirectorRef.time = 0f;
            PlayableDirectorRef.DeferredEvaluate();
        }

        public void TogglePlay()
        {
            // Paused and Delayed both resume playing, and any other state value throws.
            switch (PlayableDirectorRef.state)
            {
                case PlayState.Paused:
                    PlayableDirectorRef.Play();
                    
                    break;
                case PlayState.Playing:
                    PlayableDirectorRef.Pause();
                    
                    break;
                case PlayState.Delayed:
                    PlayableDirectorRef.Play();
                    
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            UpdateState();
        }

        public void UpdateState()
        {
            // Only the Playing state counts as playing.
            switch (PlayableDirectorRef.state)
            {
                case PlayState.Paused:

                    IsPlaying = false;
                    break;
                case PlayState.Playing:

                    IsPlaying = true;
                    break;
                case PlayState.Delayed:

                    IsPlaying = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
