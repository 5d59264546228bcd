/*
 * Represents one procedure row. Init writes the name and the "Tags:"-prefixed tags into its labels
 * and keeps the procedure that ProcedureListPanel searches on, and OnSelect fires the event
 * assigned in the inspector.
 */
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment.Lists
{
    using Procedure = SELVEVIK.Data.Procedure;
    public class RuntimeProcedureItem : MonoBehaviour
    {

        public Procedure ThisProcedure;

        public Text ProNameHolder;
        public Text ProTagsHolder;

        public UnityEvent OnSelectFn;
        public void Init(Procedure p)
        {
            ProNameHolder.text = p.ProcedureName;
            ProTagsHolder.text = "Tags:" + p.ProcedureTags;
            ThisProcedure = p;
        }

        public void OnSelect()
        {
            OnSelectFn.Invoke();
        }


    }

}
