/*
 * A list row tied to one Procedure: Init shows its name and its tags prefixed with "Tags:", and
 * OnSelect raises OnSelectFn.
 */
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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
