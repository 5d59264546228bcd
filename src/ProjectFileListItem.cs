using UnityEngine;
using UnityEngine.UI;

public class ProjectFileListItem : MonoBehaviour
{

    public SELVEVIK.Data.Procedure ProcedureRef;
    public Text StepNameText;
    public ProjectFileSelectManager ManagerRef;

    // Start is called before the first frame update
    void Start()
    {
        // ProcedureRef must be assigned before the first frame.
        StepNameText.text = ProcedureRef.ProcedureName;
    }

    public void OnSelected()
    {
        ManagerRef.OnItemSelected(ProcedureRef);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
