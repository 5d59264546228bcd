/*
 * Connects the video controls to the synchronizer. Init forwards play, mute and slider changes as
 * full video states (playing, muted, position) through OnVideoStateChanged. The Play, Pause,
 * SetMute and SetDelta methods let incoming state drive the local scriptable variables and slider
 * event. OnDestroy removes the slider subscriptions Init made.
 */
using System;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;
using JetBrains.Annotations;

[Serializable]
public class VTRVideoPermissions : VTRDataPermisision
{
    [Header("Video")]
    public VideoControlsViewer videoViewer;
    [SerializeField] private ScriptableVariable<bool> isVideoPlaying;
    [SerializeField] private ScriptableVariable<bool> isVideoMuted;
    [SerializeField] private ScriptableVariable<float> videoSlider;
    [SerializeField] private ScriptableEventListener<float> onSliderChangedListener;
    [SerializeField] private ScriptableEventInvoker<float> onSliderChangedInvoker;
    
    [Header("Buttons")]
    [SerializeField] private FrontlineButton playVideoControlFrontlineButton;
    [SerializeField] private FrontlineButton playVideoDisplayFrontlineToggle;
    [SerializeField] private FrontlineButton muteVideoFrontlineToggle;
    
    /// <summary>
    /// This serialized synchronizer hides the base class's manager lookup, so every call here goes
    /// to the instance set on this field.
    /// </summary>
    [SerializeField] private VirtualRoomProcedureSynchronizer synchronizer;
    
    public float Delta => videoSlider.Value;
    private MediaState mediaState => synchronizer.MediaState;

    public void Init()
    {
        playVideoControlFrontlineButton.onValueChanged += val =>
        {
            // The mute flag comes from the shared MediaState, while the position is the local
            // slider value.
            synchronizer.OnVideoStateChanged(val, mediaState.IsVideoMute, videoSlider.Value);
        };
        onSliderChangedListener += new Action<float>(OnSliderChanged);
        videoSlider.OnValueChanged += synchronizer.SetSliderDelta;
        playVideoDisplayFrontlineToggle.onValueChanged += val =>
        {
            synchronizer.OnVideoStateChanged(val, mediaState.IsVideoMute,
                videoSlider.Value);
        };
        muteVideoFrontlineToggle.onValueChanged += val =>
        {
            // A mute change reports the position stored in MediaState rather than the local
            // slider.
            synchronizer.OnVideoStateChanged(mediaState.IsVideoPlaying, val, mediaState.VideoSliderDelta);
        };
    }

    private void OnSliderChanged(float val)
    {
        synchronizer.OnVideoStateChanged(mediaState.IsVideoPlaying, mediaState.IsVideoMute, val);
    }

    public void SetForGuest()
    {
        // Guests may use the video controls only when the host state enables buttons; RoamFree is
        // not consulted here.
        videoViewer.SetInteractableState(mediaState.IsButtonsEnabled);
        playVideoDisplayFrontlineToggle.interactable = mediaState.IsButtonsEnabled;
    }

    public void SetForHost()
    {
        videoViewer.SetInteractableState(true);
        playVideoDisplayFrontlineToggle.interactable = true;
        // The host writes its local playing flag into MediaState on every tick.
        mediaState.IsVideoPlaying = isVideoPlaying.Value;
    }

    public void Play()
    {
        isVideoPlaying.Value = true;
    }

    public void Pause()
    {
        isVideoPlaying.Value = false;
    }

    public void SetMute(bool state)
    {
        isVideoMuted.Value = state;
    }

    public void SetDelta(float delta)
    {
        // The new position is raised as the slider event instead of being written to videoSlider
        // directly.
        onSliderChangedInvoker.Invoke(delta);
    }

    public void OnDestroy()
    {
        // The plain reference check also holds for a destroyed manager, so the handler is removed during teardown too.
        if (!ReferenceEquals(synchronizer, null))
        {
            videoSlider.OnValueChanged -= synchronizer.SetSliderDelta;
        }
        onSliderChangedListener -= new Action<float>(OnSliderChanged);
    }
}
