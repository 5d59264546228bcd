/*
 * Shows the end-of-procedure summary whenever isProcedureSummaryVisible becomes true. Showing it
 * closes the media panel, ends the run statistics measurement and fills in the duration, the
 * viewed step count and, if the active mod allows, the score. Restart raises restartProcedureEvent
 * and hides the panel. End raises closeProcedureEvent, hides the panel and navigates back in
 * either the internal or the digital twin page group.
 */
using Frontline.PagesSystem;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Utils;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Static;
using TMPro;
using UnityEngine;

/// <summary>
///     Node viewer shown at the end of the procedure.
///     Shows information about the procedure like time, score and allows the user to restart the procedure.
/// </summary>
public class XRProcedureSummaryViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject                         contentHolder;
    [SerializeField] private FrontlineButton                    restartProcedure;  
    [SerializeField] private FrontlineButton                    endProcedure; 
    [SerializeField] private FrontlineText                      procedureTimeText;
    [SerializeField] private FrontlineText                      stepsViewedCountText;
    [SerializeField] private GameObject                         scoreHolder;
    [SerializeField] private FrontlineText                      scoreText;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<ProcedureRunStatistics>     activeProcedureStatistics;
    [SerializeField] private ScriptableVariable<bool>                       isProcedureMediaPanelOpen;
    [SerializeField] private ScriptableVariable<bool>                       isProcedureSummaryVisible;
    [SerializeField] private ScriptableVariable<int>                        activeProcedureScore;
    
    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker                         closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker                         restartProcedureEvent;

    [SerializeField] private ScriptableVariable<bool>           isDigitalTwinOpen;
    
    private void Awake()
    {
        InitButtons();
        InitEvents();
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
        // Resets the flag the panel listens to, after the restart event has been raised.
        isProcedureSummaryVisible.Value = false;
    }

    private void OnEndProcedureClicked()
    {
        closeProcedureEvent.Invoke();
        isProcedureSummaryVisible.Value = false;
        
        // The digital twin flag is read after closeProcedureEvent is raised. Outside the digital
        // twin two internal pages are popped; inside it, one digital twin page is popped.
        if (!isDigitalTwinOpen.Value)
        {
            PagesService.GoBack(PageGroup.Internal);
            PagesService.GoBack(PageGroup.Internal);
        }
        else
        {
            PagesService.GoBack(PageGroup.DigitalTwin);
        }
    }

    private void TogglePanelVisibility(bool state)
    {
        contentHolder.SetActive(state);

        // Hiding stops here, so statistics are touched only when the panel is shown.
        if (!state) return;

        isProcedureMediaPanelOpen.Value = false;
        
        // Called on every show, before the duration is read.
        activeProcedureStatistics.Value.EndMeasure();
        procedureTimeText.SetText(activeProcedureStatistics.Value.GetProcedureDuration());
        stepsViewedCountText.SetText(activeProcedureStatistics.Value.stepsViewed.ToString());
        // One feature flag controls both the score holder and whether the score text is refreshed.
        scoreHolder.SetActive(ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_ON_END_NODE);
        
        if (ProcedureModsManager.ActiveMod.Features.SHOW_SCORE_ON_END_NODE)
            scoreText.SetText(activeProcedureScore.Value.ToString());
    }
}
