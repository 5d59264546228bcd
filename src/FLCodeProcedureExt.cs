/*
 * Exposes this component to scripts as the global ProcedureManager, so they can step forward, step
 * back or jump to a node of the active procedure through scriptable events.
 */
using Frontline.ScriptableData;
using Frontline.ScriptableData.Variables;
using Jint.Native;
using SELVEVIK.Data;
using UnityEngine;

public class FLCodeProcedureExt : FLCodeExtension
{
	[SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker requestNextProcedureNodeEvent;

	[SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker requestPreviousProcedureNodeEvent;

	[SerializeField] private Frontline.ScriptableData.Events.ScriptableEventInvoker<Node> activateProcedureStepEvent;

	[SerializeField] private ScriptableVariable<Procedure> activeProcedure;

	public override void Register()
	{
		if(WasRegistered)
			return;
		
		base.Register();
		// SetValue on the shared engine replaces any earlier global under this name.
		FLCodeEngineManager.JintEngine.SetValue("ProcedureManager",
			JsValue.FromObject(FLCodeEngineManager.JintEngine, this));
	}

	public void SelectNodeOption(int id)
	{
		
	}

	public void NextStep()
	{
		requestNextProcedureNodeEvent.Invoke();
	}

	public void StepBack()
	{
		requestPreviousProcedureNodeEvent.Invoke();
	}

	public void GoToNode(string id)
	{
		// Find compares Identifier exactly; with no match it returns null, and that null is still
		// passed to the event.
		activateProcedureStepEvent.Invoke(activeProcedure.Value.NestedNodes.Find(node => node.Identifier == id));
	}
}
