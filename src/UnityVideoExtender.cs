/*
 * Starts a video player one second after Start when the force-play flag is on and the player is
 * assigned and not already playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

public class UnityVideoExtender : MonoBehaviour
{
    public VideoPlayer VideoPlayerRef;
    public bool FOrcePlayOnStart;


    /// <summary>
    /// Start as a coroutine lets the check wait one second without blocking.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1);
        if (FOrcePlayOnStart && VideoPlayerRef &&!VideoPlayerRef.isPlaying)
        {
            VideoPlayerRef.Play();
        }
    }
    private void Update()
    {
    }
}
