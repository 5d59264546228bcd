/*
 * At the end of the first frame, raises inspector events that describe the platform: desktop or
 * handheld flags, big or small layout, an iPhone-only event and whether this is a dev build.
 */
using SELVEVIK.Static;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;


public class StartupEvents : MonoBehaviour
{
    public UnityEventBool OnStandaloneStartup;
    public UnityEventBool OnMobileStartup;
    public UnityEventBool OnARStartup;
    public UnityEvent OnBigLayout;
    public UnityEvent OnSmallLayout;
    public UnityEvent OnIphonePlatformEvent;
    public UnityEventBool OnIsDev;
    public UnityEvent OnHpBuild;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        // Each platform event receives true for its own case and false otherwise. On device types
        // other than desktop or handheld, none of these three is raised.
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            OnStandaloneStartup.Invoke(true);
            OnMobileStartup.Invoke(false);
            OnARStartup.Invoke(false);
        }
        else if (SystemInfo.deviceType == DeviceType.Handheld)
        {
            OnStandaloneStartup.Invoke(false);
            OnMobileStartup.Invoke(true);
            OnARStartup.Invoke(false);
        }
        if (ApplicationConfig.IsBigLayout)
        {
            OnBigLayout.Invoke();
        }
        else
        {
            OnSmallLayout.Invoke();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OnIphonePlatformEvent?.Invoke();
        }

        OnIsDev.Invoke(ApplicationConfig.IsDev());


    }
}
