/*
 * Polls Screen.orientation each frame and, when it changes, fires the matching portrait or
 * landscape UnityEvent, using the iPhone variants on iOS players, followed by OnOrientationChange.
 * Settings are also applied on every enable, and Awake stores the last awakened manager in the
 * static instance.
 */
using UnityEngine;
using UnityEngine.Events;

public class RotateStateManager : MonoBehaviour
{
    public static RotateStateManager instance ;

    public UnityEvent OnPortraitMode;
    public UnityEvent OnLandscapeMode;
    public UnityEvent OnPortraitModeIphone;
    public UnityEvent OnLandscapeModeIphone;
    public UnityEvent OnOrientationChange=new UnityEvent();
    public ScreenOrientation CurrentOrientation;
    void Awake()
    {
        instance = this;
    }
    public void OnEnable()
    {
        ApplySettings();
    }
    
    void Update()
    {
        // Comparing against the last applied orientation makes the events fire once per change,
        // not every frame.
        if (CurrentOrientation!=Screen.orientation)
        {
            ApplySettings();
        }
    }
    void ApplySettings()
    {
        CurrentOrientation = Screen.orientation;
        // Upside-down portrait uses the portrait events, and both landscape sides use the
        // landscape events.
        switch ( CurrentOrientation)
        {
            case ScreenOrientation.Portrait:
                if(Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnPortraitModeIphone?.Invoke();
                    // This return skips OnOrientationChange, so on iPhone players only the
                    // iPhone-specific event fires for these orientations.
                    return;
                }
                OnPortraitMode?.Invoke();
                break;
            case ScreenOrientation.PortraitUpsideDown:
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnPortraitModeIphone?.Invoke();
                    return;
                }
                OnPortraitMode?.Invoke();
                break;
            case ScreenOrientation.LandscapeLeft:
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnLandscapeModeIphone?.Invoke();
                    return;
                }
                OnLandscapeMode?.Invoke();
                break;
            case ScreenOrientation.LandscapeRight:
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    OnLandscapeModeIphone?.Invoke();
                    return;
                }
                OnLandscapeMode?.Invoke();
                break;
            // AutoRotation fires no mode event, only OnOrientationChange.
            case ScreenOrientation.AutoRotation:

                break;
          
        }
         OnOrientationChange?.Invoke();
    }
}
