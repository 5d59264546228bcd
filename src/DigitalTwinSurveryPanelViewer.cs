/*
 * Shows a two-question rating survey over a darkened background while isProcedureSurveyVisible is
 * true. Each question text is both the title of a spawned DigitalTwinSurveyQuestionViewer and the
 * key under which its rating is stored in the shared procedureSurveyAnsweredQuestions dictionary.
 * Submit raises submitSurveyEvent and then hides the panel, while skip only hides it. Showing the
 * panel locks the screen to portrait, and on small mobile screens the panel loses its rounded
 * corners and content-fitted height.
 */
using System.Collections.Generic;
using DG.Tweening;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DigitalTwinSurveryPanelViewer : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private GameObject contentHolder;
    [SerializeField] private GameObject darkenedBackground;
    [SerializeField] private DigitalTwinSurveyQuestionViewer questionPrefab;
    [SerializeField] private Transform questionsParent;
    [SerializeField] private FrontlineButton skipButton;
    [SerializeField] private FrontlineButton submitButton;

    [Header("Scriptable Variables")]
    [SerializeField] private ScriptableVariable<bool> isProcedureSurveyVisible;
    [SerializeField] private ScriptableVariable<bool> isDigitalTwinOpen;
    [SerializeField] private ScriptableVariable<Dictionary<string, int>> procedureSurveyAnsweredQuestions;

    [Header("Scriptable Events")]
    [SerializeField] private ScriptableEventInvoker submitSurveyEvent;
    private List<string> questions;


    private void Awake()
    {
        // Skip hides the panel through the variable without raising the submit event.
        skipButton.clicked += () => isProcedureSurveyVisible.Value = false;
        submitButton.clicked += OnSubmitClicked;

        ScreenSizeManager.Instance.onOrientationChanged += ToggleMobileView;
        isProcedureSurveyVisible.OnValueChanged += TogglePanelVisibility;

        // Starts hidden whatever the variable holds; later changes come through the subscription
        // above.
        TogglePanelVisibility(false);
    }

    private void OnSubmitClicked()
    {
        submitSurveyEvent.Invoke();
        isProcedureSurveyVisible.Value = false;
    }

    private void OnDestroy()
    {
        if (ScreenSizeManager.HasInstance)
        {
            ScreenSizeManager.Instance.onOrientationChanged -= ToggleMobileView;
        }

        isProcedureSurveyVisible.OnValueChanged -= TogglePanelVisibility;
    }

    private void Start()
    {
        InitQuestions();
        ToggleMobileView();
    }

    private void InitQuestions()
    {
        // Replaces the shared dictionary with every question at rating 0, before any spawned
        // viewer reports its first value.
        procedureSurveyAnsweredQuestions.Value = new Dictionary<string, int>
        {
            { "Is the application easy to use?", 0 },
            { "Are the procedure instructions easy to follow?", 0 },
        };

        foreach (var question in procedureSurveyAnsweredQuestions.Value)
        {
            var surveyQuestion = Instantiate(questionPrefab, questionsParent);
            surveyQuestion.SetTitle(question.Key);
            // The slider value is cast to int, dropping any fraction, and written under this
            // question's text.
            surveyQuestion.OnValueChanged += (val) => OnQuestionValueChanged(question.Key, (int)val);
        }
    }

    private void OnQuestionValueChanged(string question, int rating)
    {
        procedureSurveyAnsweredQuestions.Value[question] = rating;
    }

    private void TogglePanelVisibility(bool isVisible)
    {
        darkenedBackground.SetActive(isVisible);
        contentHolder.SetActive(isVisible);

        if (isVisible)
        {
            // Showing always forces portrait. Hiding returns to auto-rotation only while the
            // digital twin is open and otherwise leaves the orientation unchanged.
            Screen.orientation = ScreenOrientation.Portrait;
        }
        else
        {
            if (isDigitalTwinOpen.Value)
            {
                Screen.orientation = ScreenOrientation.AutoRotation;
            }
        }
    }

    private void ToggleMobileView()
    {
        // On small mobile screens the panel stops fitting its height to its content, is passed to
        // Functions.ExpandRectTransform and gets no corner radius; larger screens only get the big
        // radius.
        if (ApplicationConfig.IsSmallMobile())
        {
            if (contentHolder.TryGetComponent(out ContentSizeFitter sizeFitter))
            {
                sizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
            }

            Functions.ExpandRectTransform(contentHolder.GetComponent<RectTransform>(), false);
            contentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.None;

        }
        else
        {
            contentHolder.GetComponent<FrontlineImage>().Radius = UIRadiuses.Type.Big;
        }
    }

}
