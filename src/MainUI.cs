/*
 * Opens the procedure selector titled "Knowledge Base" and forwards the procedure the user picks
 * to openProcedureEvent, whose listeners do the opening.
 */
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using SELVEVIK.Tools;
using Frontline.ScriptableData.Events;

public class MainUI : MonoBehaviour
{
	[SerializeField] private SelectProcedurePrefab selectProcedurePrefab;
	[SerializeField] private ScriptableEventInvoker<Procedure> openProcedureEvent;

	public void OpenKnowledgeBase()
	{
		selectProcedurePrefab.Open(OnProcedureSelected, null, "Knowledge Base");
	}


	private void OnProcedureSelected(Procedure procedure)
	{

		openProcedureEvent.Invoke(procedure);
	}
}
