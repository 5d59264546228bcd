/*
 * Polls the screen resolution every frame and raises OnScreenSizeChanged once for each change; the
 * size read in Start is the baseline, so no event fires at startup.
 */
using System;
using UnityEngine;

public class InvokeOnScreenSizeChanged : MonoBehaviour
{
    public event Action OnScreenSizeChanged;

    private RectTransform rectTransform;
    private Vector2 currentResolution;

    private Vector2 ScreenResolution => new Vector2(Screen.width, Screen.height);

    void Start()
    {
        currentResolution = ScreenResolution;
        TryGetComponent<RectTransform>(out rectTransform);
    }

    void Update()
    {
        if (currentResolution.x != Screen.width || currentResolution.y != Screen.height)
        {
            currentResolution = ScreenResolution;
            OnScreenSizeChanged?.Invoke();
        }
    }
}
