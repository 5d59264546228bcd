using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Static;
using UnityEngine;

public partial class ProcedureFlowController
{
    /// <summary>
    /// Used when the project's procedures are not loaded: fetches each prerequisite procedure from
    /// the server and adds those that arrive to procedures. One that fails to load is left out.
    /// </summary>
    private IEnumerator LoadPreRequired(List<string> preReqProcedures, List<Procedure> procedures)
    {
        int pending = preReqProcedures.Count;
        foreach (string procedureIdentifier in preReqProcedures)
        {
            UserNetworkManager.GetProcedureById(procedureIdentifier, ApplicationConfig.ActiveDomain)
                .Then(procedure =>
                {
                    procedures.Add(procedure);
                    pending--;
                })
                .Fail(error =>
                {
                    Debug.LogWarning($"Failed to load the pre-required procedure {procedureIdentifier}: {error}");
                    pending--;
                });
        }

        yield return new WaitUntil(() => pending == 0);
    }
}
