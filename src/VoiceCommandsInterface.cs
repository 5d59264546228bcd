/*
 * Declares an empty MonoBehaviour and a serializable record for a voice keyword: its text, id,
 * activation events, delay, last activation time, category, message name, toast text and an
 * activity predicate that returns true by default.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class VoiceCommandsInterface : MonoBehaviour
{
}


[Serializable]
public class KeyWordControl
{
    public string KeywordText;
    
    public int Id;
    public UnityEvent OnActivated;
    public UnityEventInt OnActivatedWithId = new UnityEventInt();
    public bool BrodcastMessage;

    public float DelaySecondActivation;

    public double LastActivation;

    public CommandCategory Category;

    public Func<bool> isActive =
        delegate { return true; };
    public string BrodcastMessageFn = "";
    public string CustomToast = "";

}
