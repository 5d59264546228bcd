/*
 * Shows the end-of-procedure summary when isProcedureSummaryVisible becomes true and offers
 * buttons to restart or end. Awake wires the buttons, subscribes to the visibility variable and
 * applies the small-mobile layout, and OnDestroy removes that subscription. Showing the summary
 * closes the media panel, ends the run's time measurement and fills in the duration, the
 * viewed-step count and, optionally, the score. Each button raises its event first and then hides
 * the summary.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;

public class ProcedureSummaryViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private GameObject darkBackgroundHolder;
    [SerializeField] private FrontlineButton restartProcedure;
    [SerializeField] private FrontlineButton endProcedure;

    [SerializeField] private FrontlineText procedureTimeText;
    [SerializeField] private FrontlineText stepsViewedCountText;

    [SerializeField] private GameObject scoreHolder;
    [SerializeField] private FrontlineText scoreText;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<ProcedureRunStatistics> activeProcedureStatistics;
    [SerializeField] private ScriptableVariable<bool> isProcedureMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool> isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<int> activeProcedureScore;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker restartProcedureEvent;

    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;

    private void Awake()
    {
        InitButtons();
        InitEvents();
        ToggleMobileView();
    }

    private void InitEvents()
    {
        isProcedureSummaryVisible.OnValueChanged += TogglePanelVisibility;
    }

    private void OnDestroy()
    {
        isProcedureSummaryVisible.OnValueChanged -= TogglePanelVisibility;
    }

    private void InitButtons()
    {
        restartProcedure.clicked += OnRestartProcedureClicked;
        endProcedure.clicked += OnEndProcedureClicked;
    }

    private void OnRestartProcedureClicked()
    {
        restartProcedureEvent.Invoke();
        // Setting the variable to false runs TogglePanelVisibility, which only hides the holders.
        isProcedureSummaryVisible.Value = false;
    }

    private void OnEndProcedureClicked()
    {
        closeProcedureEvent.Invoke();
        isProcedureSummaryVisible.Value = false;
    }
    
    private void TogglePanelVisibility(bool state)
    {
        contentHolder.SetActive(state);
        darkBackgroundHolder.SetActive(state);

        // Hiding only deactivates the holders; the statistics are not touched.
        if (!state)
        {
            return;
        }

        isProcedureMediaPanelOpen.Value = false;

        // Measurement ends each time the summary is shown, so the duration counts up to that
        // moment.
        activeProcedureStatistics.Value.EndMeasure();
        
        procedureTimeText.SetText(activeProcedureStatistics.Value.GetProcedureDuration());

        stepsViewedCountText.SetText(activeProcedureStatistics.Value.stepsViewed.ToString());
        
        // The holder and the text follow the same flag; a score of 7 shows "Your score is 7".
        scoreHolder.SetActive(ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_ON_END_NODE);
        
        if (ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_ON_END_NODE)
        {
            scoreText.SetText("Your score is " + activeProcedureScore.Value);
        }
    }
    
    private void ToggleMobileView()
    {
        if (ApplicationConfig.IsSmallMobile())
        {
            // On small mobile screens the content fills its rect and loses its rounded corners.
            contentHolder.GetComponent<RectTransform>().ExpandRectTransform(false);
            contentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;
        }
    }
}
