/*
 * When the submit-survey event fires, this controller appends a "Quality Survey" node to the
 * running session and copies two feedback scores from the answered-questions dictionary. It then
 * sends the session to the server.
 */
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProcedureSurveyController : MonoBehaviour
{
    #region Privates

    [SerializeField] private ScriptableEventListener submitSurveyEvent;

    [SerializeField] private ScriptableVariable<Node> activeProcedureNode;
    [SerializeField] private ScriptableVariable<Dictionary<string, int>> procedureSurveyAnsweredQuestions;
    [SerializeField] private ScriptableVariable<ProcedureSession> activeProcedureSession;

    #endregion

    #region Unity Callbacks

    private void Awake()
    {
        // The handler is attached here and removed in OnDestroy.
        submitSurveyEvent += OnSurveyComplete;
    }

    private void OnDestroy()
    {
        submitSurveyEvent -= OnSurveyComplete;
    }

    #endregion Unity Callbacks

    #region Public

    public void OnSurveyComplete()
    {
        SubmitSurveyNode();
    }

    #endregion Public

    #region Privates

    private void SubmitSurveyNode()
    {
        // The survey node reuses the active procedure node's InputParams; there is no step text.
        Node surveyNode = new Node
        {
            NodeType = 1,
            StepText = "",
            StepHeader = "Quality Survey",
            InputParams = activeProcedureNode.Value.InputParams
        };

        ProcedureSessionRuntimeManager.Instance.AddSessionNode(surveyNode);
        // The first dictionary value becomes the app score and the last becomes the instructions
        // score. With a single answer both get the same value, and an empty dictionary makes First
        // throw.
        activeProcedureSession.Value.AppFeedbackScore = procedureSurveyAnsweredQuestions.Value.Values.First();
        activeProcedureSession.Value.InstructionsFeedbackScore = procedureSurveyAnsweredQuestions.Value.Values.Last();

        // Sending happens last, after the node is added and both scores are set on the session.
        ProcedureSessionRuntimeManager.Instance.SentSessionToServer(activeProcedureSession.Value);
    }

    #endregion Privates
}
