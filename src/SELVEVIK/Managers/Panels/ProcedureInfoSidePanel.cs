/*
 * Shows and edits the description of ProcedureIOSceneManager.Instance.ActiveProcedure, which must
 * be set before either path runs. Show refreshes the input and raises OnUpdated before opening the
 * panel. OnTextChanged writes the text back and adds an undo point only when a RedoUndoManager
 * instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.NodeTypes;
using SELVEVIK.Lists;
using TMPro;
using UnityEngine.Events;

namespace SELVEVIK.Managers.Panels {
	public class ProcedureInfoSidePanel : SidePanelBase {

		public InputField ProcedureDescriptionInput;

		public StepNode PrStepNode;

		public UnityEvent OnUpdated;

		private void Start()
        {
			
		}

		public override void Show (GameObject releventStepNode)
		{

			UpdateInfo();

			base.Show(releventStepNode);
		}

		private void UpdateDescription()
		{
			ProcedureDescriptionInput.text = ProcedureIOSceneManager.Instance.ActiveProcedure.ProcedureDescription;
		}

		public void UpdateInfo()
		{
			UpdateDescription();

			OnUpdated.Invoke();
		}

		public void OnTextChanged()
		{
			ProcedureIOSceneManager.Instance.ActiveProcedure.ProcedureDescription = ProcedureDescriptionInput.text;

			if(RedoUndoManager.Instance)
				RedoUndoManager.Instance.AddHistoryPoint("Description Text Changed" );
		}
	}
}
