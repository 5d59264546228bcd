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
			// Nothing is written until ActiveProcedure is set.
			if (ProcedureIoSceneM.ActiveProcedure == null)
				return;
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
			// Setting the text can raise OnTextChanged, which writes the field values back,
			// so both values are read before either field is set.
			string procedureName = ProcedureIoSceneM.ActiveProcedure.ProcedureName;
			string procedureTags = ProcedureIoSceneM.ActiveProcedure.ProcedureTags;
			ProcedureName.text = procedureName;
			ProcedureTags.text = procedureTags;
			if(ProcedureIoSceneM.ProcedureNameHeader)
				ProcedureIoSceneM.ProcedureNameHeader.text = ProcedureName.text;
		}
	}
}
