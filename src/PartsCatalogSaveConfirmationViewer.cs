/*
 * A confirmation panel that shows either a saving state or a saved state with continue, publish
 * and close buttons, driven by scriptable events and variables. Awake wires the buttons and
 * listeners, then hides the panel until ShowPanel opens it. The publish button is disabled while
 * the publish form variable is true, and enabled again on a publish success or failure event.
 * Pressing M hides the panel except while the saving state is shown.
 */
using System;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PartsCatalogSaveConfirmationViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private FrontlineButton continueBtn;
    [SerializeField] private FrontlineButton closePanelBtn;
    [SerializeField] private FrontlineButton publishButton;
    [SerializeField] private TMP_Text title;
    [SerializeField] private GameObject description;
    [SerializeField] private GameObject savingIndication;

    [Header("Variables")]
    [SerializeField] private ScriptableVariable<bool> isPublishFormVisible;

    [Header("Events")]
    [SerializeField] private ScriptableEventListener digitalTwinPublishSuccessEvent;
    [SerializeField] private ScriptableEventListener digitalTwinPublishFailEvent;
    [SerializeField] private ScriptableEventListener<bool> showPartsCatalogSaveConfirmationEvent;
    [SerializeField] private ScriptableEventListener hidePartsCatalogSaveConfirmationEvent;

    public event Action OnContinueButtonPressed;
    public event Action OnCloseEditorButtonPressed;

    /// <summary>
    /// Set by ShowPanel; while it is true, the M hotkey cannot close the panel.
    /// </summary>
    private bool isSaving;
    private void Awake()
    {
        InitButtons();
        InitEvents();
        HidePanel();
    }
    
    private void InitButtons()
    {
        // The lambda reads OnContinueButtonPressed at click time, so handlers subscribed after
        // Awake still run.
        continueBtn.clicked += () => OnContinueButtonPressed?.Invoke();
        publishButton.clicked += OnPublishButtonPressed;
        closePanelBtn.clicked += HidePanel;
    }

    private void InitEvents()
    {
        digitalTwinPublishSuccessEvent.Connect(this, SetPublishButtonInteractable);
        digitalTwinPublishFailEvent.Connect(this, SetPublishButtonInteractable);
        showPartsCatalogSaveConfirmationEvent.Connect(this, ShowPanel);
        hidePartsCatalogSaveConfirmationEvent.Connect(this, HidePanel);
        isPublishFormVisible.Connect(this, OnPublishFormStateChanged);
    }

    /// <summary>
    /// Close the panel when pressing the M key
    /// </summary>
    private void Update()
    {
        if (HotkeyManager.IsKeyDown(HotKey.M) && !isSaving)
        {
            HidePanel();
        }
    }


    public void ShowPanel(bool isLoading)
    {
        this.isSaving = false;

        if (!gameObject.activeSelf){
            gameObject.SetActive(true);
        }
        if (isLoading)
        {
            title.text = "Saving...";
            description.SetActive(false);

            continueBtn.gameObject.SetActive(false);
            publishButton.gameObject.SetActive(false);
            closePanelBtn.gameObject.SetActive(false);
            savingIndication.SetActive(true);
            
            // The bottom padding is 50 in the saving state and 0 in the saved state, applied to
            // the first VerticalLayoutGroup found on this object or its children.
            GetComponentInChildren<VerticalLayoutGroup>().padding.bottom = 50;

            isSaving = true;
        }
        else
        {
            title.text = "Your changes have been saved!";
            description.SetActive(true);

            continueBtn.gameObject.SetActive(true);
            publishButton.gameObject.SetActive(true);
            closePanelBtn.gameObject.SetActive(true);
            savingIndication.SetActive(false);
            
            GetComponentInChildren<VerticalLayoutGroup>().padding.bottom = 0;
            
            isSaving = false;
        }
    }

    private void SetPublishButtonInteractable()
    {
        publishButton.interactable = true;
    }

    private void OnPublishButtonPressed()
    {
        // Setting the variable reaches OnPublishFormStateChanged through the connection made in
        // InitEvents, which disables this button while the form is visible.
        isPublishFormVisible.Value = true;
    }

    private void OnPublishFormStateChanged(bool state)
    {
        publishButton.interactable = !state;
    }

    /// <summary>
    /// Hides the panel without touching isSaving; the next ShowPanel call sets it again.
    /// </summary>
    public void HidePanel()
    {
        if (gameObject.activeSelf){
            gameObject.SetActive(false);
        }
    }

}
