using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Managers.Panels{
	public class MainProcedureSidePanel : SidePanelBase {
		public InputField ProcedureName;
		public InputField ProcedureTags;
		public bool Istroubleshooting;
		public ProcedureIOSceneManager ProcedureIoSceneM;
		// Use this for initialization
		void Start () {
			
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		public void OnTextChanged()
		{
			// ActiveProcedure must be set before the input fields raise this event.
			ProcedureIoSceneM.ActiveProcedure.ProcedureName = ProcedureName.text;
			ProcedureIoSceneM.ActiveProcedure.ProcedureTags = ProcedureTags.text;
			if(ProcedureIoSceneM.ProcedureNameHeader)
				ProcedureIoSceneM.ProcedureNameHeader.text = ProcedureName.text;
		}

		public void Reset () {
			// This sets the field's text, which can raise the change event and write the default
			// name into the procedure.
			ProcedureName.text = "New Procedure";
			if(ProcedureIoSceneM.ProcedureNameHeader)
				ProcedureIoSceneM.ProcedureNameHeader.text = ProcedureName.text;
			if (ProcedureIoSceneM.ActiveProcedure != null){
				ProcedureIoSceneM.ActiveProcedure.ProcedureTags = "";
			}
		}

		public void UpdateDetails()
		{
			// Setting the text can raise OnTextChanged, which writes the same values straight
			// back.
			ProcedureName.text = ProcedureIoSceneM.ActiveProcedure.ProcedureName;
			ProcedureTags.text = ProcedureIoSceneM.ActiveProcedure.ProcedureTags;
			if(ProcedureIoSceneM.ProcedureNameHeader)
				ProcedureIoSceneM.ProcedureNameHeader.text = ProcedureName.text;
		}
	}
}
