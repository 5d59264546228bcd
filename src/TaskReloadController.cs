/*
 * Detects the same pull-down-to-reload gesture on a scroll list, but reports the reload through a
 * UnityEvent.
 */
using System;
using UnityEngine;

/// <summary>
/// Marked Serializable so the Inspector can wire listeners that receive a completion callback.
/// </summary>
[Serializable]
public class UnityEventAction : UnityEngine.Events.UnityEvent<Action>
{
        
}
public class TaskReloadController : MonoBehaviour
{
    public float contentScrollHeight = 200f;

    private bool isReloadNeedReset;

    public RectTransform ListContent;

    public GameObject ReloadSpinner;

    public UnityEventAction Reload;

    void Update()
    {
        if (isReloadNeedReset == false)
        {
            if (ListContent.anchoredPosition.y < -contentScrollHeight)
            {
                isReloadNeedReset = true;
                
                ReloadSpinner.SetActive(true);
            }
        }

        if (isReloadNeedReset)
        {
            if (ListContent.anchoredPosition.y > -0.1f)
            {
                // Listeners get a callback that hides the spinner and should call it when their
                // reload is done; until then, the spinner stays on.
                isReloadNeedReset = false;
                
                // Reload
                Reload?.Invoke(()=> ReloadSpinner.SetActive(false));
            }
        }
    }
}
