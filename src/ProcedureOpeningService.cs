/*
 * Opens procedures in two ways. OpenItem makes a procedure active and raises the open event.
 * OpenProcedureLobby presets the connected digital twin, then raises the lobby event with what the
 * lobby needs: which run modes are allowed, the connected twins, the languages, the default
 * language, whether WebGL files exist and the step count.
 */
using SELVEVIK.Data;
using UnityEngine;
using Frontline.ScriptableData;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;

[CreateAssetMenu(menuName = "Scriptable Services/Procedure Opening Service")]
public class ProcedureOpeningService : ScriptableObject, IItemOpeningService
{
    [SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;
    [SerializeField] private ScriptableEventInvoker<OpenProcedureLobbyData> openProcedureLobbyEvent;
    [SerializeField] private ScriptableVariable<Procedure> activeProcedure;
    [SerializeField] private ScriptableVariable<Procedure> activeDigitalTwin;
    [SerializeField] private ScriptableVariable<string> connectedDigitalTwin;

    public void OpenItem(Procedure procedure)
    {
        activeProcedure.Value = procedure;
        openProcedureEvent.Invoke(procedure);
    }
    public void OpenProcedureLobby(Procedure procedure)
    {
        // The first connected model becomes the default twin, or an empty string when there are
        // none.
        connectedDigitalTwin.Value = procedure.ThreeDModelsConnected.Count > 0 ? procedure.ThreeDModelsConnected[0] : string.Empty;
        openProcedureLobbyEvent.Invoke(new OpenProcedureLobbyData()
        {
            Procedure = procedure,
            CanOpenIn2D = CanOpenIn2D(procedure),
            CanOpenIn3D = CanOpenIn3D(procedure),
            ConnectedDigitalTwins = GetProcedureConnectedDigitalTwins(procedure),
            AvailableLanguages = procedure.GetPossibleLanguages(),
            DefaultLanguage = procedure.DefaultLanguage,
            IsRunInWeb = procedure.ThreeDFilesWebgl != null,
            NumberOfSteps = procedure.NestedNodes.Count
        });
    }

    /// <summary>
    /// Digital twins never open in 2D. For others AllowRun must be both or two_d; for example,
    /// AllowRun three_d on a non-twin gives 2D false and 3D true.
    /// </summary>
    private bool CanOpenIn2D(Procedure procedure) => 
        !procedure.IsDigitalTwin && (procedure.AllowRun == Procedure.RunProcedureInEnum.both || procedure.AllowRun == Procedure.RunProcedureInEnum.two_d);

    /// <summary>
    /// A digital twin can always open in 3D, whatever its AllowRun value.
    /// </summary>
    private bool CanOpenIn3D(Procedure procedure) =>
        procedure.IsDigitalTwin || procedure.AllowRun == Procedure.RunProcedureInEnum.both || procedure.AllowRun == Procedure.RunProcedureInEnum.three_d;

    private System.Collections.Generic.List<string> GetProcedureConnectedDigitalTwins(Procedure procedure)
    {
        // Returns the procedure's own list when 3D is possible. Otherwise it returns a new empty
        // list, so the lobby gets no twins to pick from.
        if (CanOpenIn3D(procedure))
            return procedure.ThreeDModelsConnected;

        return new System.Collections.Generic.List<string>();
    }
}
