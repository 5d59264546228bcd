/*
 * Sets a LayoutElement's preferred width by device type every frame, including in the editor. It
 * also relays the landscape and portrait events from RotateStateManager to this component's own
 * UnityEvents.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Static;

/// <summary>
/// Meant to override preferred layout values that respond to platform type in runtime
/// </summary>
[ExecuteAlways]
public class CrossPlatformLayoutElement : MonoBehaviour
{
    public LayoutElement LayoutElementRef;
    public bool UpdatePreferredWidth;
    public float MobilePreferredWidth;
    public float StandalonePreferredWidth;

    public UnityEvent OnPortrait;
    public UnityEvent OnLandScape;

    public float newValue;
    
    private RotateStateManager rotateStateManager;

    void Start()
    {
        // The subscription happens only if the manager singleton already exists when Start runs.
        // Otherwise the orientation events are never relayed.
        rotateStateManager = RotateStateManager.instance;

        if (rotateStateManager != null)
        {
            rotateStateManager.OnLandscapeMode.AddListener(ChangeToLandscape);
            rotateStateManager.OnPortraitMode.AddListener(ChangedToPortrait);
        }
        
    }

    private void ChangeToLandscape()
    {
        OnLandScape?.Invoke();
    }

    private void ChangedToPortrait()
    {
        OnPortrait?.Invoke();
    }

    void Update()
    {
        // When either orientation event has listeners assigned in the inspector, those listeners
        // own the layout and the device-based width is skipped entirely.
        if (OnLandScape.GetPersistentEventCount() > 0 ||
        OnPortrait.GetPersistentEventCount() > 0)
        {
            
            return;
            
        }
        if (!LayoutElementRef)
        {
            return;
        }

        if (UpdatePreferredWidth)
        {
            // This resets to 0 each frame, so Unknown and Console devices end up with a preferred
            // width of 0.
            newValue = 0;
            switch (SystemInfo.deviceType)
            {
                case DeviceType.Unknown:
                    break;
                case DeviceType.Handheld:
                    // Handheld devices that ApplicationConfig marks as using the big layout get
                    // the desktop width instead of the mobile one.
                    if (ApplicationConfig.IsBigLayout)
                    {
                        newValue = StandalonePreferredWidth;
                    }
                    else
                    {
                        newValue = MobilePreferredWidth;
                    }
                    break;
                case DeviceType.Console:
                    break;
                case DeviceType.Desktop:
                    newValue = StandalonePreferredWidth;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Writing only on a change avoids marking the layout dirty on every frame.
            if(newValue != LayoutElementRef.preferredWidth)
                LayoutElementRef.preferredWidth = newValue;
        }
    }

    /// <summary>
    /// While UpdatePreferredWidth is on and no orientation listeners exist, the next Update
    /// overwrites this value with the device-based width.
    /// </summary>
    public void SetValue(float newValue)
    {
        this.newValue = newValue;
        LayoutElementRef.preferredWidth = newValue;
    }
}
