/*
 * One second after Start, turns the event system and the MRTK input module off, waits for the end
 * of that frame, then turns both back on, restarting their input handling once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Microsoft.MixedReality.Toolkit.Input;

public class MixedRealityPlaygroundExtender : MonoBehaviour
{
    public EventSystem eventSystemRef;
    public MixedRealityInputModule inputModuleRef;

    public IEnumerator ResetEventSystem()
    {
        yield return new WaitForSeconds(1f);
        eventSystemRef.enabled = false;
        inputModuleRef.enabled = false;
        yield return new WaitForEndOfFrame();
        eventSystemRef.enabled = true;
        inputModuleRef.enabled = true;
    }

    void Start()
    {
        StartCoroutine(ResetEventSystem());

    }
}
