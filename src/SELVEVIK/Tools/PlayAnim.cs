/*
 * Plays a legacy Animation clip forward to open and backward to close, on this object, or on
 * DiffModel when isDiffrentModel is set. AnimTime holds the clip position, which a coroutine
 * updates during playback, and each new play starts from it, so a reversal part-way continues from
 * the current frame. When playback stops, the coroutine checks AnimTime and direction to fire
 * OnOpenDone or OnCloseDone, while OnOpen and OnClose fire at the start. SampleReset poses the
 * model at frame zero and clears the open state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace SELVEVIK.Tools
{
    public class PlayAnim : MonoBehaviour
    {
        static bool debug = false;

        public bool ReciveMouseEvents;

        public bool isopend;

        public bool isanothermodelopen = true;

        public bool isDiffrentModel;

        public bool CanOpen = true;

        public float DistanceFrom = -0.15f;

        public bool AnotherModel;

        public float playtime = 1;

        public float PlayDir = 1;

        [Space(10)]

        public float AnimTime;

        [Space(10)]

        public GameObject[] OtherModels;

        public GameObject DiffModel;
        public GameObject SpecialPivotToMove;

        public UnityEvent OnOpen;

        public UnityEvent OnClose;

        public UnityEvent OnOpenDone;

        public UnityEvent OnCloseDone;
        public bool ResetAfterComplete;

        // Use this for initialization
        void Start()
        {
            if (isopend)
            {
                    // Starting already open sets the clip position to its full length, so a first
                    // Close plays backward from the end.
                    Animation startAnim = isDiffrentModel ? DiffModel.transform.GetComponent<Animation>() : transform.GetComponent<Animation>();
                    AnimTime = startAnim[startAnim.clip.name].length;
            }
        }

        public void OnMouseUp()
        {
            if (ReciveMouseEvents)
            {

                // A mouse release toggles only when ReciveMouseEvents is set.
                Toggle();
            }
        }

        /// <summary>
        /// Explicit variant: a request that matches the current state does nothing.
        /// </summary>
        public void Toggle(bool state)
        {
            if (CanOpen)
            {
                if (state && !isopend)
                {
                    open();
                }
                else
                {
                    if (!state && isopend)
                    {
                        Close();
                    }
                }
            }
        }
        public void Toggle()
        {
            if (CanOpen)
            {
                if (!isopend)
                {
                    open();
                }
                else
                {
                    Close();
                }
            }
        }

        public void open()
        {
            if (CanOpen)
            {
                // OnOpen fires whenever CanOpen is true, even if the object is already open and
                // nothing plays.
                OnOpen.Invoke();
                if (!isopend)
                {
                    PlayDir = 1;
                    Animation anim;
                    if (isDiffrentModel)
                    {
                        anim = DiffModel.transform.GetComponent<Animation>();
                    }
                    else
                    {
                        anim = transform.GetComponent<Animation>();
                    }
                    if (anim)
                    {
                        if (anim.clip)
                        {
                            // playtime is the speed multiplier, so 2 plays twice as fast; closing
                            // uses the negative value.
                            anim[anim.clip.name].speed = playtime;
                            // Resumes from the stored position, so an open that interrupts a close
                            // continues forward from that frame.
                            anim[anim.clip.name].time = AnimTime;
                            anim.Play();
                            isopend = true;
                            // Stops any earlier tracking coroutine, so only one coroutine updates
                            // AnimTime.
                            StopAllCoroutines();
                            StartCoroutine(CheckAnimTime());
                        }
                    }
                }
            }
        }

        public void OnEnable()
        {
            if (!isopend)
            {
                // A closed object that is enabled again is posed at frame zero; with playtime 0
                // the pose is left as it is.
                if (playtime != 0)
                {
                    SampleReset();
                }
            }
        }

        public void Close()
        {
            if (isopend)
            {
                PlayDir = -1;
                // Same steps as opening, but with negative speed.
                if (isDiffrentModel)
                {
                    DiffModel.transform.GetComponent<Animation>()[
                            DiffModel.transform.GetComponent<Animation>().clip.name].speed =
                        -playtime;
                    DiffModel.transform.GetComponent<Animation>()[
                            DiffModel.transform.GetComponent<Animation>().clip.name].time =
                        AnimTime;
                    DiffModel.transform.GetComponent<Animation>().Play();
                    isopend = false;
                    StopAllCoroutines();
                    StartCoroutine(CheckAnimTime());
                }
                else
                {
                    transform.GetComponent<Animation>()[
                        transform.GetComponent<Animation>().clip.name].speed = -playtime;
                    transform.GetComponent<Animation>()[
                        transform.GetComponent<Animation>().clip.name].time = AnimTime;
                    transform.GetComponent<Animation>().Play();
                    isopend = false;
                    StopAllCoroutines();
                    StartCoroutine(CheckAnimTime());
                }

                // OnClose fires only when the object was open.
                OnClose.Invoke();
            }

            isopend = false;
        }


        IEnumerator CheckAnimTime()
        {
            GameObject activeObject;

            if (isDiffrentModel)
            {
                activeObject = DiffModel;
            }
            else
            {
                activeObject = this.gameObject;
            }

            // Samples the clip time every 10 ms while the clip plays; AnimTime keeps the last
            // sampled value.
            while (activeObject.transform.GetComponent<Animation>().isPlaying)
            {
                AnimTime = activeObject.transform.GetComponent<Animation>()[
                    activeObject.transform.GetComponent<Animation>().clip.name].time;
                yield return new WaitForSeconds(0.01f);
            }

            if (AnimTime - activeObject.GetComponent<Animation>()[
                activeObject.GetComponent<Animation>().clip.name].length < 0.02f && PlayDir > 0)
            {
                // ResetAfterComplete rewinds and poses frame zero before OnOpenDone fires, which
                // leaves the object ready to open again.
                if (ResetAfterComplete)
                {
                    AnimTime = 0f;
                    isopend = false;
                    SampleReset();
                }

                if (debug)
                {
                    Debug.Log("OnOpen Invoke " + gameObject.name);
                }

                OnOpenDone.Invoke();
            }

            // A close counts as done when the last sampled time is below 0.04 s: 0.03 passes, 0.05
            // does not.
            if (AnimTime < 0.04f && PlayDir < 0)
            {
                OnCloseDone.Invoke();
                if (debug)
                {
                    Debug.Log("OnClose Invoke " + gameObject.name);
                }
            }
        }

        /// <summary>
        /// Poses the model at the clip's first frame without playing and marks it closed.
        /// </summary>
        public void SampleReset()
        {
            isopend = false;
            AnimTime = 0f;
            // Samples the clip of whichever model is animating.
            GameObject sampleTarget = isDiffrentModel ? DiffModel : gameObject;
            sampleTarget.GetComponent<Animation>().clip.SampleAnimation(sampleTarget, 0);
        }
    }
}
