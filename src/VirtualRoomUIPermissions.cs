/*
 * Scene singleton that owns the five permission groups and switches the UI between host and guest
 * behavior. Start subscribes to room state changes and waits in a coroutine until the manager,
 * synchronizer and MediaState exist. It then runs every group's Init and schedules UpdateState
 * every half second, which calls SetForHost or SetForGuest on all groups by role. Its other public
 * methods forward synchronizer-driven actions (options, video, attachments, warnings) to the
 * matching group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Tools;
using SELVEVIK.VirtualRooms;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Video;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Events;

public class VirtualRoomUIPermissions : SingletonMonoBehavior<VirtualRoomUIPermissions>, IOptionalExistenceLifeCycle
{
    [SerializeField] private VTRPGeneralMediaPermissions generalMedia;
    [SerializeField] private VTRVideoPermissions video;
    [SerializeField] private VTRPDFPermissions PDF;
    [FormerlySerializedAs("Procedures UI")]
    [SerializeField] private VTRProceduresUIPermissions proceduresUI;
    [FormerlySerializedAs("Procedures VR UI")]
    [SerializeField] private VTRProceduresVRUIPermissions proceduresVRUI;
    /// <summary>
    /// Read by the groups' RoamFree property; when true, a guest keeps control of its own PDF view,
    /// panels and procedure controls.
    /// </summary>
    public bool RoamFree = false;
    
    private VirtualRoomProcedureSynchronizer synchronizer => VirtualRoomManager.Instance.ProcedureSynchronizer;
    private MediaState mediaState => synchronizer.MediaState;
    public float VideoDelta => video.Delta;

    private bool NoVTRManagerOrIsNotHost()
    {
        return VirtualRoomManager.Instance == null || VirtualRoomManager.IsVirtualRoomRunning() == false || VirtualRoomManager.Instance.isHost == false;
    }

    void Start()
    {
        VirtualRoomManager.OnRoomStateEvent += OnVirtualRoomState;
        StartCoroutine(Init());
    }

    protected override void ClearOnDestroy()
    {
        VirtualRoomManager.OnRoomStateEvent -= OnVirtualRoomState;
        video.OnDestroy();
    }

    IEnumerator Init()
    {
        // The groups' Init methods dereference mediaState and synchronizer, so they cannot run
        // before all three exist.
        yield return new WaitUntil(() => VirtualRoomManager.Instance != null && synchronizer != null && mediaState != null);

        generalMedia.Init();
        video.Init();
        PDF.Init();
        proceduresUI.Init();
        proceduresVRUI.Init();

        // The first update runs one second after Init, then every 0.5 seconds; UpdateState does
        // nothing while no room is running.
        InvokeRepeating("UpdateState", 1f, 0.5f);
    }

    public void AttachCamera()
    {
        proceduresUI.AttachCamera();
    }

    void UpdateState()
    {
        if (VirtualRoomManager.Instance == null || VirtualRoomManager.IsVirtualRoomRunning() == false)
        {
            return;
        }

        if (VirtualRoomManager.Instance.isHost)
        {
            SetForHost();
        }
        else
        {
            SetForGuest();
        }
    }

    void SetForGuest()
    {
        generalMedia.SetForGuest();
        video.SetForGuest();
        PDF.SetForGuest();
        proceduresUI.SetForGuest();
        proceduresVRUI.SetForGuest();
    }

    void SetForHost()
    {
        generalMedia.SetForHost();
        video.SetForHost();
        PDF.SetForHost();
        proceduresUI.SetForHost();
        proceduresVRUI.SetForHost();
    }

    void OnVirtualRoomState(bool isVirtualRoomOn)
    {
        if (isVirtualRoomOn == false)
        {
            // Once the room stops, UpdateState returns early, so host settings are applied here to
            // give the local user full control again.
            SetForHost();
        }
    }

    public void DisplayOptionChoice(int Id)
    {
        proceduresUI.OnChooseOption(Id);
    }

    public void AddOptionButton(FrontlineButton btn)
    {
        proceduresUI.AddOptionButton(btn);
    }

    public void CloneUIButtonAndFadeOut(FrontlineButton btn, Action callback = null)
    {
        Vector3 pos = btn.transform.position;
        // The clone is parented to this singleton and moved to the original's world position; the
        // callback then runs while the clone stays visible.
        var cloned = Instantiate(btn, Instance.transform);
        cloned.transform.position = pos;

        callback?.Invoke();
        
        // The button must carry a CanvasGroup; ignoreParentGroups keeps fades or locks on parent
        // groups from affecting the clone.
        var canvasGroup = cloned.GetComponent<CanvasGroup>();
        canvasGroup.ignoreParentGroups = true;
        StartCoroutine(FadeOutAndDestroy(canvasGroup));
    }

    private IEnumerator FadeOutAndDestroy(CanvasGroup canvasGroup, float seconds = 1f, float secondsToStartFadeout = 0.5f)
    {
        canvasGroup.alpha = 1f;
        float speed = 1f / seconds;
        // With the defaults, t falls from 1 at one unit per second: alpha stays 1 until t reaches
        // 0.5 (about 0.5 s), then SmoothStep gives 0.5 and eases to 0 over the next 0.5 s before
        // the clone is destroyed.
        float t = seconds;
        while (t > secondsToStartFadeout)
        {
            t -= Time.deltaTime * speed;
            yield return null;
        }

        while (t > 0)
        {
            canvasGroup.alpha = Mathf.SmoothStep(0, 1, t);
            t -= Time.deltaTime * speed;
            yield return null;
        }

        Destroy(canvasGroup.gameObject);
    }

    public void PlayVideo()
    {
        video.Play();
    }

    public void PauseVideo()
    {
        video.Pause();
    }

    public void SetMuteVideo(bool state)
    {
        video.SetMute(state);
    }

    public void SetVideoDelta(float delta)
    {
        video.SetDelta(delta);
    }

    public void SetAttachment(int newAttachment)
    {
        generalMedia.SetAttachment(newAttachment);
    }

    public void AddWarningOkButton(FrontlineButton button)
    {
        proceduresUI.AddWarningOkButton(button);
    }

    public bool CanClickOkOnWarning => proceduresUI.CanClickOk;
}
