/*
 * Plays system messages on a separate SystemAudio source: it asks CloudTTSManager.GetAudioClip for
 * a clip, plays it, and stops the global audio player. The static Say and Stop methods do nothing
 * until Start has set Instance.
 */
using UnityEngine;

public class SystemAudioManager : MonoBehaviour
{
    public static SystemAudioManager Instance;
    public AudioSource SystemAudio;


    public void SayText(string t)
    {
        CloudTTSManager.Instance.GetAudioClip(t, clip =>
        {
            SystemAudio.clip = clip;
            SystemAudio.Play();
            if (GlobalAudioPlayer.Instance && GlobalAudioPlayer.Instance.audioSource)
                GlobalAudioPlayer.Instance.audioSource.Stop();
        });
    }

    public static void Say(string t)
    {
        if (Instance)
        {
            Instance.SayText(t);
        }
    }

    public static void Stop()
    {
        if (Instance)
        {
            Instance.SystemAudio.Stop();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
    }
}
