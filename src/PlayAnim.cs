/*
 * Plays the default clip of an Animation forward to open and backward to close, either on this
 * object or on DiffModel when isDiffrentModel is set. isopend holds the logical state, AnimTime
 * the playhead and PlayDir the last direction. CheckAnimTime polls playback to keep AnimTime
 * current and raises OnOpenDone or OnCloseDone when playback stops. Inactive models, and closing
 * the object's own model, are posed by sampling a frame instead of playing.
 */
using System.Collections;
using UnityEngine;
using SELVEVIK.Static;
using UnityEngine.Events;

public class PlayAnim : MonoBehaviour
{
    public bool isopend = false;
    public bool isanothermodelopen = true;
    public bool CanOpen = true;
    public float DistanceFrom = -0.15f;
    public bool isDiffrentModel = false;
    public bool AnotherModel;
    [Space(10)]
    public float AnimTime;
    public float playtime = 1;
    public float PlayDir = 1;
    public bool UseMouseEvents = true;
    [Space(10)]
    public GameObject[] OtherModels;
    public GameObject DiffModel;
    public GameObject SpecialPivotToMove;
    public UnityEvent OnOpen;
    public UnityEvent OnClose;
    public UnityEvent OnOpenDone;
    public UnityEvent OnCloseDone;
    float maxAnimTime;
    public bool ResetAfterComplete;
    void Start()
    {
        // Without an Animation component on the animated model the script removes itself, since
        // every method needs one.
        var animation = (isDiffrentModel ? DiffModel : gameObject).GetComponent<Animation>();
        if (animation == null)
        {
            Debug.LogWarning("No Animation component found");
            Destroy(this);
            return;
        }

        var clip = animation.clip;
        if (clip == null)
            return;

        var clipName = clip.name;
        if (clipName == null)
            return;

        // maxAnimTime is the default clip's length. With isopend set in the Inspector, the model
        // starts posed at AnimTime equal to that length.
        maxAnimTime = animation[clipName].length;
        if (isopend)
        {
            AnimTime = maxAnimTime;
            GoToEnd();
        }
    }
    /// <summary>
    /// Toggles only when the requested state differs, so repeated SetState(true) calls do nothing.
    /// </summary>
    public void SetState(bool state)
    {
        if (state != isopend)
        {
            Toggle();
        }
    }
    public void OnEnable()
    {
        // Re-enabling re-poses the model: a closed one returns to frame zero when playtime is
        // nonzero, and an open one short of the end jumps to its last frame.
        if (!isopend && playtime != 0)
        {
            SampleReset();
        }
        else if (isopend && AnimTime < maxAnimTime)
        {
            SampleResetEnd();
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
    public void OnMouseUp()
    {
        if (UseMouseEvents)
        {
            Toggle();
        }
    }

    public void open()
    {
        if (CanOpen)
        {
            OnOpen.Invoke();
            // Playback starts only when closed, but OnOpen fires and isopend becomes true on every
            // call while CanOpen holds.
            if (!isopend)
            {
                PlayDir = 1;
                if (isDiffrentModel)
                {
                    Animation diffAnimation = DiffModel.transform.GetComponent<Animation>();
                    if (diffAnimation != null && diffAnimation.clip != null)
                    {
                        if (diffAnimation.gameObject.activeInHierarchy)
                        {
                            // Playback resumes from AnimTime at speed playtime. For example,
                            // AnimTime 0.4 on a 1 s clip at speed 1 plays the remaining 0.6 s.
                            diffAnimation[diffAnimation.clip.name].speed = playtime;
                            diffAnimation[diffAnimation.clip.name].time = AnimTime;
                            diffAnimation.Play();
                            StartCoroutine(CheckAnimTime());
                        }
                        else
                        {
                            // An inactive model cannot play, so it is posed at the end frame and
                            // marked open.
                            SampleResetEnd();
                        }
                    }
                }
                else
                {
                    Animation animation = transform.GetComponent<Animation>();
                    if (animation != null && animation.clip != null)
                    {
                        if (animation.gameObject.activeInHierarchy)
                        {
                            animation[animation.clip.name].speed = playtime;
                            animation[animation.clip.name].time = AnimTime;
                            animation.Play();
                            StartCoroutine(CheckAnimTime());
                        }
                        else
                        {
                            SampleResetEnd();
                        }
                    }
                }
            }
            isopend = true;
        }
    }
    public void Close()
    {
        if (isopend)
        {
            PlayDir = -1;
            if (isDiffrentModel)
            {

                // DiffModel's clip plays backwards from AnimTime at -playtime, whereas closing the
                // object's own model skips playback and resets to frame zero through SampleReset.
                DiffModel.transform.GetComponent<Animation>()[DiffModel.transform.GetComponent<Animation>().clip.name].speed = -playtime;
                DiffModel.transform.GetComponent<Animation>()[DiffModel.transform.GetComponent<Animation>().clip.name].time = AnimTime;
                DiffModel.transform.GetComponent<Animation>().Play();
                isopend = false;
                // Stops any earlier CheckAnimTime loop so only the closing one writes AnimTime.
                StopAllCoroutines();
                StartCoroutine(CheckAnimTime());
            }
            else
            {
                SampleReset();
            }
            OnClose.Invoke();

        }

        isopend = false;
    }


    IEnumerator CheckAnimTime()
    {
        GameObject activeObject;
        if (isDiffrentModel)
            activeObject = DiffModel;
        else
            activeObject = gameObject;
        // Copies the clip time into AnimTime every 0.01 s while it plays, so AnimTime keeps the
        // point where playback stopped.
        while (activeObject.transform.GetComponent<Animation>().isPlaying)
        {
            AnimTime = activeObject.transform.GetComponent<Animation>()[activeObject.transform.GetComponent<Animation>().clip.name].time;
            yield return new WaitForSeconds(0.01f);
        }
        // After forward playback, OnOpenDone fires. With ResetAfterComplete, the model first snaps
        // back to frame zero and is marked closed, so the next Toggle opens it again.
        if (AnimTime - activeObject.GetComponent<Animation>()[activeObject.GetComponent<Animation>().clip.name].length < 0.02f && PlayDir > 0)
        {


            if (ResetAfterComplete)
            {
                AnimTime = 0;
                isopend = false;
                SampleReset();
            }
            OnOpenDone.Invoke();
        }
        // Reverse playback counts as closed once AnimTime is below 0.04 s.
        if (AnimTime < 0.04f && PlayDir < 0)
        {
            OnCloseDone.Invoke();
        }
    }

    /// <summary>
    /// Marks closed and samples frame zero on the animated model, DiffModel when it is used.
    /// </summary>
    public void SampleReset()//AnimTime 0
    {
        isopend = false;
        AnimTime = 0;

        GameObject sampleTarget = isDiffrentModel ? DiffModel : gameObject;
        var animation = sampleTarget.GetComponent<Animation>();
        if (animation == null)
            return;

        var clip = animation.clip;
        if (clip == null)
            return;
        clip.SampleAnimation(sampleTarget, 0);
    }


    public void SampleResetEnd()
    {
        isopend = true;
        // Marks the model open and poses this object's own clip at its last frame.
        AnimTime = maxAnimTime;

        var animation = transform.GetComponent<Animation>();
        if (animation == null)
            return;

        var clip = animation.clip;
        if (clip == null)
            return;
        clip.SampleAnimation(gameObject, maxAnimTime);
    }
    public void GoToEnd()
    {

        GameObject sampleTarget = isDiffrentModel ? DiffModel : gameObject;
        var animation = sampleTarget.GetComponent<Animation>();
        if (animation == null)
            return;

        var clip = animation.clip;
        if (clip == null)
            return;
        // Poses the animated model at the current AnimTime without changing isopend.
        clip.SampleAnimation(sampleTarget, AnimTime);
    }
    public void SampleAnimation(float t)
    {

        var animation = transform.GetComponent<Animation>();
        if (animation == null)
            return;

        var clip = animation.clip;
        if (clip == null)
            return;
        // t is a fraction of the clip length, e.g. 0.5 on a 2 s clip samples the pose at 1 s.
        clip.SampleAnimation(gameObject, maxAnimTime * t);
    }
}
