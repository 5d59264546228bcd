/*
 * Plays named or indexed clips from an inspector-filled library through one shared AudioSource, so
 * a new sound replaces whatever was playing. Start hooks the manipulation start and end sounds to
 * ObjectManipulator's static event.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELVEVIK;
using Microsoft.MixedReality.Toolkit.UI;
 
 [System.Serializable]
    public class AudioLibrary
    {
        public string name;
        public AudioClip Audio;
        public bool IsSystemAudio;
    }
public class GlobalAudioPlayer : Singleton<GlobalAudioPlayer>
{
    public AudioSource audioSource;
    public List<AudioLibrary> AudioLibrary = new List<AudioLibrary>();
   private void Start()
    {
        ObjectManipulator.onManipulationStartedStatic.AddListener(state =>
        {
            if(state)
                PlaySound("ManipulationStart", gameObject);
            else
                PlaySound("ManipulationEnd", gameObject);
        });
    }

    private void Update()
    {
        
    }
    public void PlaySound(string id, GameObject Location, bool Is3D = false)
    {
        if (!audioSource)
            return;

        // Names match case-insensitively and the first matching entry wins. With no match, the
        // spatial blend still changes but nothing plays.
        var sound = AudioLibrary.Find(library => library.name.ToLower() == id.ToLower());
        if(Is3D)
            audioSource.spatialBlend = 1.0f;
        else
            audioSource.spatialBlend = 0.0f;

        if(sound != null)
        {
            audioSource.clip = sound.Audio;
            audioSource.Play();

            // System clips stop SystemAudioManager's source after this one starts.
            if (sound.IsSystemAudio)
            {
                SystemAudioManager.Instance.SystemAudio.Stop();
            }
        }
    }
     public void PlaySound(int id, GameObject Location, bool Is3D = false)
    {
        // Out-of-range indices play nothing, and this overload never stops system audio.
        if (id < 0 || AudioLibrary.Count <= id) 
            return;

        var sound = AudioLibrary[id];
        if(Is3D)
            audioSource.spatialBlend = 1.0f;
        else
            audioSource.spatialBlend = 0.0f;

        if(sound != null)
        {
            audioSource.clip = sound.Audio;
            audioSource.Play();
        }
    }
}
