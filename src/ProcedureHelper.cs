using System;
using System.Collections;
using  Frontline.Data;
using  UnityEngine;
using Newtonsoft.Json;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK.Static;

using  MaterialUI;
using Microsoft.MixedReality.Toolkit.Input;
using TMPro;
using UnityEngine.Events;

using  UnityEngine.SceneManagement;
using  UnityEngine.UI;
using Object = System.Object;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ProcedureHelper : SingletonMonoBehavior<ProcedureHelper>, IApplicationExistenceLifeCycle, ISingletonLifeCycle
{
    private int NumberOfTries;
    private bool RequiresModelReload;

    [SerializeField] private ScriptableVariable<bool> isSaveProcedureLocallyEnabled;
    [SerializeField] private ScriptableEventInvoker closeProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;

    protected override void OnAwake()
    {
    }

    public void GetAndOpenProcedureByIdAndDomain(string procedureId, string domain, string server = null)
    {
        Debug.Log("start of getting procedure with id: " + procedureId + ".  domain: " + domain);

        UserNetworkManager.GetProcedureById(procedureId, domain).Then(response =>
        {
            Debug.Log($"Got procedure resp {response}");
            if (response != null)
            {
                NewProcedureHeandler(response);
                return;
            }

            Debug.LogError("Response null");
            ToastManager.Show("Please check internet connection", 3f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16, null);
        }).Fail(() =>
        {
            Debug.LogError("Failed to get procedure by id");
            ToastManager.Show("You do not have permission to view this procedure", 3f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16, null);
        });

        Debug.Log("end of getting procedure with id: " + procedureId + ".  domain: " + domain);
    }

    private void NewProcedureHeandler(Procedure procedure)
    {
        if (CheckIfHaveActiveProcedure())
        {
            OpenReplaceProcedureDialog(procedure);
            return;
        }

        SceneUIManager.GetController<KnowledgeBaseController>().NavigateToItemAndOpenIt(procedure.ProjectRef, procedure.ProcedureIdentifier);
    }

    private void OpenReplaceProcedureDialog(Procedure procedure)
    {
        PopupDialogManager.Show("Run new item?", "Continue", (confirmed, input) =>
        {
            Debug.Log("user choose to replace procedure");
            OpenProcedureUsingProjectNetworkManagerAndProcedureRuntimeManager(procedure);
        }, "Cancel", cancelled =>
        {
            Debug.Log("user choose to not replace procedure");
        }, "", "Continuing will close the current item you are viewing", false, false, true);
    }

    private void OpenProcedureUsingProjectNetworkManagerAndProcedureRuntimeManager(Procedure procedure)
    {
        if (CheckIfHaveActiveProcedure())
        {
            LoadProcedureAndClosePrev(procedure, true);
            return;
        }

        LoadProcedure(procedure);
    }

    public static bool CheckIfHaveActiveProcedure()
    {
        return ApplicationConfig.ActiveProcedure != null;
    }

    public static bool CheckIsTheActiveProcedure(Procedure procedure)
    {
        return ApplicationConfig.ActiveProcedure != null && ApplicationConfig.ActiveProcedure.id == procedure.id;
    }

    public static void SetApplicationConfigData(Procedure procedure)
    {
        SELVEVIK.Static.ApplicationConfig.RuntimeProjectRef = procedure.ProjectRef;
        SELVEVIK.Static.ApplicationConfig.LoadedProcedure = procedure;
        SELVEVIK.Static.ApplicationConfig.SetAutoProcedure(procedure, true);

        ProjectNetworkManager.GetProject(procedure.ProjectRef).Then(projRes =>
        {
            Debug.Log($"Got procedure and project, loading | {projRes}");
            ApplicationConfig.ActiveProject = projRes;
        }).Fail(error =>
        {
            Debug.LogError("Failed to get project by id");
            ToastManager.Show("Failed to get project by id", 3f, SELVEVIK.Static.ApplicationConfig.ToastBcgColor, SELVEVIK.Static.ApplicationConfig.ToastTextColor, 16, null);
        });
    }

    public void LoadProcedure(Procedure procedure)
    {
        SetApplicationConfigData(procedure);
        openProcedureEvent.Invoke(procedure);
    }

    public void LoadProcedureAndClosePrev(Procedure procedure, bool saveLocal = true)
    {
        closeProcedureEvent.Invoke();
        bool previousSaveLocal = isSaveProcedureLocallyEnabled.Value;
        isSaveProcedureLocallyEnabled.Value = saveLocal;
        LoadProcedure(procedure);
        isSaveProcedureLocallyEnabled.Value = previousSaveLocal;
    }

    private void SetActiveProcedure(string activeProcedureId, string domain, int modeIndex, string parentProcedureId)
    {
        StartCoroutine(SetActiveProcedureIe(activeProcedureId, domain, modeIndex, parentProcedureId));
    }

    private IEnumerator SetActiveProcedureIe(string activeProcedureId, string domain, int modeIndex, string parentProcedureId)
    {
        if (domain.Length > 0)
        {
            char lastChar = domain[domain.Length - 1];
            if (lastChar == '/' || lastChar == '\\')
            {
                domain = domain.Remove(domain.Length - 1);
            }
        }

        yield return new WaitForSeconds(2f);

        if (activeProcedureId != "")
        {
            UserNetworkManager.GetConnectedProcedureById(activeProcedureId, parentProcedureId, domain).Then(response =>
            {
                if (response == null)
                {
                    return;
                }

                SELVEVIK.Static.ApplicationConfig.SetNewProcedureMode(modeIndex);
                SELVEVIK.Static.ApplicationConfig.SetAutoProcedure(JsonConvert.DeserializeObject<Procedure>(JsonConvert.SerializeObject(response)), true);

                if (!RequiresModelReload)
                {
                    openProcedureEvent.Invoke(activeProcedure.Value);
                }
            }).Fail(error =>
            {
                NumberOfTries++;
                if (NumberOfTries < 5)
                {
                    StartCoroutine(SetActiveProcedureIe(activeProcedureId, domain, modeIndex, parentProcedureId));
                }
            });
        }
    }

    private void viewProcedure(string procedureId, string domain, string server, Action callback = null)
    {
        SetAutoDomainAndServer(domain, server);
    }

    private static void SetAutoDomainAndServer(string domain, string server)
    {
        if (LoginManager.Instance)
        {
            LoginManager.Instance.autoDomain = domain;
            LoginManager loginManager = LoginManager.Instance;
            Option<DomainChooser.EndPointData> endPoint = DomainChooser.GetServerEndPointFromName(server);
            loginManager.autoServer = endPoint.Reduce(() => null);
        }
    }

    private void SetActiveDomainToGuest(string domain)
    {
        ApplicationConfig.ActiveDomain = domain;
        SELVEVIK.Static.ApplicationConfig.RuntimeWorkspace = new Workspace(domain);
    }
}
