/*
 * Plays call and chat sounds through one AudioSource: short cues use PlayOneShot, while the two
 * ringing tones become the source's looping clip until StopPlayCalling.
 */
using UnityEngine;

public class RemoteSupportCallSoundsController : MonoBehaviour
{
    [SerializeField] AudioClip PhoneEnd;
    [SerializeField] AudioClip Calling;
    [SerializeField] AudioClip CallingWhileInMeeting;

    [SerializeField] AudioClip UserJoined;
    [SerializeField] AudioClip UserLeft;

    [SerializeField] AudioClip MessageSent;
    [SerializeField] AudioClip MessageReceived;

    [SerializeField] AudioSource audioSource;

    /// <summary>
    /// One-shot cues leave clip and loop untouched, so they can sound over a ringing tone.
    /// </summary>
    public void PlayPhoneEnd() => audioSource.PlayOneShot(PhoneEnd);

    public void PlayUserJoined() => audioSource.PlayOneShot(UserJoined);
    public void PlayUserLeft() => audioSource.PlayOneShot(UserLeft);
    public void PlayMessageSent() => audioSource.PlayOneShot(MessageSent);
    public void PlayMessageReceived() => audioSource.PlayOneShot(MessageReceived);

    /// <summary>
    /// Replaces any current clip, so starting one ringing tone ends the other.
    /// </summary>
    public void PlayCalling()
    {
        audioSource.loop = true;
        audioSource.clip = Calling;
        audioSource.Play();
    }

    public void PlayCallingWhileInMeeting()
    {
        audioSource.loop = true;
        audioSource.clip = CallingWhileInMeeting;
        audioSource.Play();
    }

    /// <summary>
    /// Undoes both settings made by PlayCalling or PlayCallingWhileInMeeting.
    /// </summary>
    public void StopPlayCalling()
    {
        audioSource.Stop();
        audioSource.clip = null;
        audioSource.loop = false;
    }
}
