/*
 * Shows a procedure's end summary, filled by SetFromData, and shows or hides it through its
 * CanvasGroup and Panel; the start-over button invokes restartProcedureEvent.
 */
using Frontline.ScriptableData.Events;
using TMPro;
using UnityEngine;
using SELVEVIK.Managers.Panelmanager;

public class EndNodePnl : MonoBehaviour
{
    public TextMeshProUGUI durationTxt;
    public TextMeshProUGUI stepsTxt;
    public TextMeshProUGUI mediaTxt;
    [SerializeField] private FrontlineButton startOverButton;
    [SerializeField] private ScriptableEventInvoker restartProcedureEvent;
    private CanvasGroup canvas;
    private Panel panel;

    private void Awake() {
        Init();
    }

    private void Init() {
        TryGetComponent(out canvas);
        TryGetComponent(out panel);
        // Removing before adding keeps a single subscription when Init runs again from openPanel.
        startOverButton.clicked-=onStartOverClick;
        startOverButton.clicked+=onStartOverClick;
    }

    
    public void openPanel(bool state)
    {
        // Covers calls made while panel is still unset, such as before Awake.
        if(panel ==null){
            Init();
        }
        canvas.alpha = state? 1:0;
        canvas.interactable = state;
        canvas.blocksRaycasts = state;
        startOverButton.enabled = state;
        if (state)
        {
            panel.OpenPanel();
        }
        else
        {
            panel.ClosePanel();
        }
    }

    public void SetFromData(ProcedureRunStatistics stats)
    {
        durationTxt.text = stats.GetProcedureDuration();
        stepsTxt.text = stats.stepsViewed.ToString();
        mediaTxt.text = stats.mediaAdded.ToString();
    }

    public void onStartOverClick()
    {
        // Disabled so repeated clicks cannot restart twice; openPanel(true) enables it again.
        startOverButton.enabled = false;
        restartProcedureEvent.Invoke();
    }
}
