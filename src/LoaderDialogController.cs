using System;
using UnityEngine;
using TMPro;
using Microsoft.MixedReality.Toolkit.UI;
using Frontline.ScriptableData.Variables;

[RequireComponent(typeof(ProgressIndicatorLoadingBar))]
public class LoaderDialogController : MonoBehaviour
{
    [Header("Shared data")]
    [SerializeField]
    private ScriptableVariable<float> LoaderProgress;

    #region Serialized Vars

    /// <summary>
    /// Title text of the dialog
    /// </summary>
    [SerializeField]
    [Tooltip("Title text of the dialog")]
    private TextMeshPro titleText;

    public TextMeshPro TitleText { get { return titleText; } set { titleText = value; } }


    /// <summary>
    /// Description text of the dialog
    /// </summary>
    [SerializeField]
    [Tooltip("Description text of the dialog")]
    private TextMeshPro descriptionErrorText;

    public TextMeshPro DescriptionErrorText { get { return descriptionErrorText; } set { descriptionErrorText = value; } }

    /// <summary>
    /// Progress Indicator Loading Bar of the dialog
    /// </summary>
    [SerializeField]
    [Tooltip("Progress Indicator Loading Bar of the dialog")]
    private ProgressIndicatorLoadingBar progressIndicatorLoadingBar;

    public ProgressIndicatorLoadingBar ProgressIndicatorLoadingBar { get { return progressIndicatorLoadingBar; } set { progressIndicatorLoadingBar = value; } }

    private IProgressIndicator _IProgressIndicatorLoadingBar = null;

    /// <summary>
    /// the cancel button of the dialog
    /// </summary>
    [SerializeField]
    [Tooltip("the cancel button of the dialog")]
    private Interactable cancelMRTKButton;
    #endregion

    private void Awake()
    {
        // Configured in Awake so the dialog starts with its title and error text hidden before any
        // call.
        SetupController();
    }

    #region HelperMethodLogic
    private void SetupController()
    {
        // Missing references are only logged; the next line then throws for a null title.
        if (TitleText == null) Debug.LogError("LoaderDialogController: No TitleText component found");
        TitleText.gameObject.SetActive(false);
        if (DescriptionErrorText == null) Debug.LogError("LoaderDialogController: No DescriptionText component found");
        if (ProgressIndicatorLoadingBar == null) Debug.LogError("LoaderDialogController: No ProgressIndicatorLoadingBar component found");
        else _IProgressIndicatorLoadingBar = ProgressIndicatorLoadingBar;
        ResetView();
    }
    
    /// <summary>
    /// Resets the dialog to 0 normal state
    /// </summary>
    private void ResetView()
    {
        DescriptionErrorText.gameObject.SetActive(false);
    }
    #endregion

    #region API


    /// <summary>
    /// Hides the Dialog View
    /// </summary>
    public void HideDialog()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activates the Dialog View
    /// </summary>
    public void ShowDialog()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the progress indicator and shows the message in the description text.
    /// </summary>
    /// <param name="title">The title of the error.</param>
    /// <param name="message">The error message to show.</param>
    public void PopErrorMessage(string title, string message)
    {
        // The title argument is not shown; only the message is.
        SetProgressIndicatorActive(false);
        DescriptionErrorText.gameObject.SetActive(true);
        DescriptionErrorText.text = message;
    }

    #region SetProgressIndicator
    /// <summary>
    /// Set the progress value message and active state of the progress indicator Loading Bar in the dialog
    /// </summary>
    /// <param name="progress">progress of the value</param>
    /// <param name="message">progress has to report</param>
    /// <param name="isActive">active of the inidactor</param>
    public void SetProgressBarData(float progress, string message, bool isActive)
    {
        // The object is activated before and deactivated after the updates, so the indicator calls
        // run while active.
        if (isActive)
            gameObject.SetActive(isActive);
        SetProgressIndicatorActive(isActive);
        SetProgressValue(progress);
        SetProgressMessage(message);
        if (!isActive)
            gameObject.SetActive(isActive);
    }

    
    /// <summary>
    /// Set the progress value and indication message of the progress indicator Loading Bar in the dialog
    /// </summary>
    /// <param name="progress">progress of the value</param>
    /// <param name="message">progress has to report</param>
    public void SetProgressBarData(float progress, string message)
    {
        // Leaves the open or closed state and the object's active state unchanged.
        SetProgressValue(progress);
        SetProgressMessage(message);
    }
        
    
    /// <summary>
    /// Set the active state of the progress indicator Loading Bar in the dialog
    ///  Reset Both Indicatoe
    /// </summary>
    /// <param name="isActive">active of the inidactor</param>
    public void SetProgressBarData(bool isActive)
    {
        if (isActive)
            gameObject.SetActive(isActive);
        // Showing or hiding always resets the bar to 0 and "Loading...".
        float progress = 0.0f;
        string message = "Loading...";
        SetProgressIndicatorActive(isActive);
        SetProgressValue(progress);
        SetProgressMessage(message);
        if (!isActive)
            gameObject.SetActive(isActive);
    }

    #endregion

    #region MRTK
    /// <summary>
    /// sets the message on the progress indicatr MRTK UI
    /// </summary>
    /// <param name="message">the progress indicator message</param>
    public void SetProgressMessage(string message)
    {
        if (_IProgressIndicatorLoadingBar == null)
        {
            Debug.LogWarning("Progress Indicator has not been launched. Taking no action.");
            return;
        }
        _IProgressIndicatorLoadingBar.Message = message;
    }
    /// <summary>
    /// sets the value on the progress indicator MRTK UI
    /// </summary>
    /// <param name="progress">the progress value</param>
    public void SetProgressValue(float progress)
    {
        if (_IProgressIndicatorLoadingBar == null)
        {
            Debug.LogWarning("Progress Indicator has not been launched. Taking no action.");
            return;
        }
        _IProgressIndicatorLoadingBar.Progress = progress;
    }

    /// <summary>
    /// Sets the active state of the Progress Indicator
    /// </summary>
    /// <param name="isActive">the active state of the indicator</param>
    public void SetProgressIndicatorActive(bool isActive)
    {
        if (_IProgressIndicatorLoadingBar == null)
        {
            Debug.LogWarning("Progress Indicator has not been launched. Taking no action.");
            return;
        }

        // Open and close are started only when not already in that state, to avoid repeat
        // transitions; they are not awaited.
        if (isActive && _IProgressIndicatorLoadingBar.State != ProgressIndicatorState.Open)
        {
            _IProgressIndicatorLoadingBar.OpenAsync();
        }

        else if (!isActive && _IProgressIndicatorLoadingBar.State != ProgressIndicatorState.Closed)
        {
            _IProgressIndicatorLoadingBar.CloseAsync();
        }

        switch (_IProgressIndicatorLoadingBar.State)
        {
            case ProgressIndicatorState.Closed: break;
            case ProgressIndicatorState.Closing: break;
            case ProgressIndicatorState.Open: break;
            case ProgressIndicatorState.Opening: break;
        }
    }
    #endregion
    #endregion
}
