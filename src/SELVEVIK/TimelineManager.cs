/*
 * Runs a three-phase PlayableDirector sequence. All BeforeMainLoopAnimations start together, and
 * the main loop follows when the first of them finishes. The AfterMainLoopAnimations start when
 * the main loop finishes or is stopped. WaitForEndOfLoopCoroutine drives each phase change by
 * polling a director every frame and then running a callback; the start and main callbacks check
 * that the play state is still Playing, so pausing or stopping cancels the pending transition.
 * timelineSequenceState records the current phase for pause and resume, and IsStopping blocks new
 * starts while a graceful stop waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace SELVEVIK
{
    [ExecuteInEditMode]
    public class TimelineManager : MonoBehaviour
    {
        private enum TimelinePlayState
        {
            Playing,
            Stopping,
            Pausing
        }

        private enum TimelineSequenceState
        {
            Start,
            Main,
            End
        }


        [Header("On Animation Start")]
        [Tooltip("Playable directors to play before main, the first one on the list will be the lead - i.e will trigger the main loop on finishing")]
        public List<PlayableDirector> BeforeMainLoopAnimations;
        [Tooltip("Events the will be trigger on timeline start")]
        public UnityEvent OnTimelineStart;

        [Header("On Animation Loop")]
        [Tooltip("Main Loop Animation")]
        public PlayableDirector MainLoopAnimation;
        [Tooltip("Events the will be trigger on main loop")]
        public UnityEvent OnMainLoopStart;

        [Header("On Animation End")]
        [Tooltip("Playable directors to play after main, the first one on the list will be the lead - i.e will be triggered by the main loop when the main loop is finished")]
        public List<PlayableDirector> AfterMainLoopAnimations;
        [Tooltip("Events the will be trigger on timeline end")]
        public UnityEvent OnMainLoopEnd;
        
        [Tooltip("This flag will decide if the main loop animation will stop immediately, or wait for the end of its loop")]
        public bool WaitForEndOfLoop = true;
        [Tooltip("This flag will make the main loop animaiton start from the place that is was stopped")]
        public bool ContinueFromStopPlace = false;

        /// <summary>
        /// Both enums default to their first member, so a fresh component is Playing in the Start
        /// phase. StartTimeline then takes the StartTimelineSequence branch because the state is
        /// not Pausing.
        /// </summary>
        private TimelinePlayState timelinePlayState;
        private TimelineSequenceState timelineSequenceState;

        //Speed control
        private float timelineSpeed = 1;

        private DirectorWrapMode OriginalWrapMode;

        private bool IsStopping = false;

        public void SetTimelineState(bool state)
        {
            if (state)
            {
                StartTimeline();
            }
            else
            {
                StopTimelineSequence();
            }
        }

        /// <summary>
        /// Ignored while a graceful stop is still waiting for the main loop to end. From Playing or
        /// Stopping, this runs the whole sequence again from the start phase.
        /// </summary>
        public void StartTimeline()
        {
            if (IsStopping)
            {
                return;
            }

            if (timelinePlayState == TimelinePlayState.Pausing)
            {
                UnPauseTimeline();
            }
            else
            {
                StartTimelineSequence();
            }
        }

        /// <summary>
        /// A paused main director would never reach its end, so the current phase is resumed first
        /// to let a graceful stop finish.
        /// </summary>
        public void StopTimeline()
        {
            if (timelinePlayState == TimelinePlayState.Pausing)
            {
                UnPauseTimeline();
            }

            StopTimelineSequence();
        }

        /// <summary>
        /// Same stop as StopTimeline but with IsResetting set, so the end phase, meaning the after
        /// animations and OnMainLoopEnd, is skipped.
        /// </summary>
        public void ResetTimeline()
        {
            StopTimelineSequence(true);
        }

        /// <summary>
        /// Pauses only the directors of the current phase. The pending phase coroutine keeps
        /// polling, and a paused playable does not report done, so it waits. The Pausing state
        /// makes StartTimeline resume instead of restart.
        /// </summary>
        public void PauseTimeline()
        {
           
            timelinePlayState = TimelinePlayState.Pausing;

            switch (timelineSequenceState)
            {
                case TimelineSequenceState.Start:
                    foreach(var pd in BeforeMainLoopAnimations)
                    {
                        pd.Pause();
                    }
                    break;
                case TimelineSequenceState.Main:
                    MainLoopAnimation.Pause();
                    break;
                case TimelineSequenceState.End:
                    foreach (var pd in AfterMainLoopAnimations)
                    {
                        pd.Pause();
                    }
                    break;
                default:
                    break;
            }
        }
                
        public void UnPauseTimeline()
        {
            timelinePlayState = TimelinePlayState.Playing;

            switch (timelineSequenceState)
            {
                case TimelineSequenceState.Start:
                    foreach (var pd in BeforeMainLoopAnimations)
                    {
                        pd.Play();
                    }
                    break;
                case TimelineSequenceState.Main:
                    MainLoopAnimation.Play();
                    break;
                case TimelineSequenceState.End:
                    foreach (var pd in AfterMainLoopAnimations)
                    {
                        pd.Play();
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Setting Stopping first makes pending start and main callbacks do nothing. Without
        /// WaitForEndOfLoop, every director stops at once and the end phase begins immediately.
        /// With it, the main director's wrap mode is switched to None so a looping main reaches the
        /// end of its duration. The end phase then begins and the wrap mode is restored, and
        /// repeated calls during that wait return early through IsStopping.
        /// </summary>
        private void StopTimelineSequence(bool IsResetting = false)
        {
            timelinePlayState = TimelinePlayState.Stopping;

            if (!WaitForEndOfLoop)
            {
                foreach (var pd in BeforeMainLoopAnimations)
                {
                    pd.Stop();
                }
                foreach (var pd in AfterMainLoopAnimations)
                {
                    pd.Stop();
                }
                MainLoopAnimation.Stop();
                if (!IsResetting)
                {
                    EndTimelineSequence();
                }
            }
            else
            {
                if (IsStopping)
                {
                    return;
                }
                // The wrap mode is saved so the callback can restore it. With a looping mode, the
                // root playable would never report done.
                OriginalWrapMode = MainLoopAnimation.extrapolationMode;
                MainLoopAnimation.extrapolationMode = DirectorWrapMode.None;
                IsStopping = true;

                // The coroutine from StartMainAnimation waits on the same director. When the main
                // loop ends both callbacks run, but that one sees Stopping and does nothing, so
                // the end phase starts once, from here.
                StartCoroutine(WaitForEndOfLoopCoroutine(MainLoopAnimation, () =>
                {
                    IsStopping = false;
                    MainLoopAnimation.extrapolationMode = OriginalWrapMode;
                    if (!IsResetting)
                    {
                        EndTimelineSequence();
                    }
                }));
            }
        }

        private void StartTimelineSequence()
        {
            timelineSequenceState = TimelineSequenceState.Start;
            timelinePlayState = TimelinePlayState.Playing;

            OnTimelineStart.Invoke();
            foreach(var pd in BeforeMainLoopAnimations)
            {
                pd.Play();
            }

            // Only the first director is waited for; the others play alongside it. With an empty
            // list, the main loop starts at once.
            if (BeforeMainLoopAnimations.Count > 0)
            {
                StartCoroutine(WaitForEndOfLoopCoroutine(BeforeMainLoopAnimations[0], ()=> 
                { 
                    if(timelinePlayState == TimelinePlayState.Playing)
                    {
                        StartMainAnimation();
                    }
                }
                ));
            }
            else
            {
                StartMainAnimation();
            }
        }

        private void StartMainAnimation()
        {
            // The phase and OnMainLoopStart are set before the null check. So listeners still run
            // when no main director is assigned, and the sequence then stops here with no end
            // phase.
            timelineSequenceState = TimelineSequenceState.Main;
            OnMainLoopStart.Invoke();
            if (MainLoopAnimation == null)
            {
                Debug.LogError("No main Loop animation");
                return;
            }
            MainLoopAnimation.gameObject.SetActive(true);
            MainLoopAnimation.Play();
            StartCoroutine(WaitForEndOfLoopCoroutine(MainLoopAnimation, () => 
            { 
                if(timelinePlayState == TimelinePlayState.Playing)
                {
                    EndTimelineSequence();                  
                }               
            }));
        }

        /// <summary>
        /// All after animations start together with none waited for, and OnMainLoopEnd fires once
        /// they have been started.
        /// </summary>
        private void EndTimelineSequence()
        {
            timelineSequenceState = TimelineSequenceState.End;
            foreach (var pd in AfterMainLoopAnimations)
            {
                pd.Play();
            }
            OnMainLoopEnd.Invoke();
        }

        /// <summary>
        /// Waits for the end of the loop of a given PlayableDirector and trigger a given action when it is finished
        /// </summary>
        /// <param name="pd">Given PlayableDirector component</param>
        /// <param name="OnEndOfLoop">Action to trigger when loop finishes</param>
        private IEnumerator WaitForEndOfLoopCoroutine(PlayableDirector pd, System.Action OnEndOfLoop)
        {
            // Polls once per frame until the graph is invalid or its root playable is done. The
            // callback runs in both cases, which is why callers check the play state before moving
            // on. An already invalid graph runs the callback on the first step.
            while (pd.playableGraph.IsValid())
            {
                if (!pd.playableGraph.GetRootPlayable(0).IsDone())
                {
                    yield return null;
                }
                else
                {
                    break;
                }
            }
            
            OnEndOfLoop.Invoke();
        }

        
        /// <summary>
        /// Sets the speed of the main loop animation
        /// </summary>
        /// <param name="speed">the speed required</param>
        public void SetTimelineSpeed(float speed)
        {
            // The speed is stored, and it is applied to the root playable only when the main graph
            // reports playing after the rebuild; otherwise a message is logged.
            timelineSpeed = speed;
            MainLoopAnimation.RebuildGraph();
            if (MainLoopAnimation.playableGraph.IsPlaying()) 
            {
                MainLoopAnimation?.playableGraph.GetRootPlayable(0).SetSpeed(timelineSpeed);
            }
            else
            {
                Debug.Log("Trying to set the speed of a timeline that is not playing. Make sure that this function is called while timeline is playing");
            }
            
        }
    }
}
