/*
 * Panel shown by Open, which stores a callback, and hidden by Close, which runs that callback
 * first. The done button raises OnCameraViewSet and then closes. Awake subscribes the button once,
 * so repeated Open calls do not add handlers; each Open replaces the stored callback.
 */
using System;
using UnityEngine;
using Frontline.ScriptableData.Events;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData.Utils;
using SELVEVIK.FunctionalPatterns;
using UnityEngine.UI;
using SELVEVIK.Interactions;
using DG.Tweening;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.RuntimeManagment;
using MaterialUI;

public class InteractionCameraEditControls : MonoBehaviour
{
    [SerializeField] private Vector3Slider locationSlider;

    [SerializeField] private Vector3Slider rotationSlider;

    [SerializeField] private FrontlineButton doneButton;
    /// <summary>
    /// Set by Open and invoked once per Close; when null, Close only hides the panel.
    /// </summary>
    private Action cb;

    public event Action OnCameraViewSet;
    #region Mono

    private void Awake()
    {
        InitCallbacks();

    }
    private void Start()
    {
    }
    #endregion

    public void Open(Action cb)
    {
        gameObject.SetActive(true);
        this.cb = cb;
    }

    public void Close()
    {
        cb?.Invoke();
        gameObject.SetActive(false);
    }

    private void InitCallbacks()
    {
        doneButton.clicked += OnDone;
    }

    private void OnDone()
    {
        OnCameraViewSet?.Invoke();
        Close();
    }



}
