/*
 * A panel that lists every procedure in the application config and filters the list by a search
 * string. PopulateList clears the search and destroys the old rows, then clones ItemPrefab once
 * per procedure. Choosing a row raises the scriptable open-procedure event with that procedure and
 * closes the panel.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Events;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data;
using UnityEngine;
using UnityEngine.UI;
using SELVEVIK.Managers.Panelmanager;

public class ProcedureListPanel : Panel
{
  public List<RuntimeProcedureItem> AllProcedureItems;

  public GameObject ItemPrefab;

  public InputField SearchInputField;

  [SerializeField]
  private ScriptableEventInvoker<Procedure> openProcedureEvent;

  public void OnSearchChanged()
  {
    string s = SearchInputField.text.ToLower();
    // An empty search shows every row.
    if (string.IsNullOrEmpty(s))
    {
      SetItemsActiveState(true);
      return;
    }
    foreach (RuntimeProcedureItem item in AllProcedureItems)
    {
      // Matching is a case-insensitive substring test on name or tags: "pump" matches the name
      // "Pump check" or the tags "hydraulic, pump".
      if (item.ThisProcedure.ProcedureName.ToLower().Contains(s) || item.ThisProcedure.ProcedureTags.ToLower().Contains(s))
      {
        item.gameObject.SetActive(true);
      }
      else
      {
        item.gameObject.SetActive(false);
      }
    }
  }
  public void SetItemsActiveState(bool state)
  {
    foreach (RuntimeProcedureItem item in AllProcedureItems)
    {
      item.gameObject.SetActive(state);
    }
  }
  public void PopulateList()
  {
    Reset();


    for (int x = 0; x < SELVEVIK.Static.ApplicationConfig.ProjectProcedures.Count; x++)
    {
      AllProcedureItems.Add(CreateItem(SELVEVIK.Static.ApplicationConfig.ProjectProcedures[x]));
    }
  }

  public RuntimeProcedureItem CreateItem(Procedure p)
  {
    GameObject g = Instantiate(ItemPrefab);

    // Clones are placed under the prefab's own parent, so the prefab must sit inside the list
    // container. They are activated here, so the prefab itself can stay inactive as a template.
    g.transform.parent = ItemPrefab.transform.parent;
    g.transform.localPosition = Vector3.zero;
    g.transform.localScale = Vector3.one;
    g.SetActive(true);
    RuntimeProcedureItem ri = g.GetComponent<RuntimeProcedureItem>();
    ri.Init(p);
    return ri;

  }

  public void Reset()
  {
    SearchInputField.text = "";
    foreach (RuntimeProcedureItem item in AllProcedureItems)
    {
      // Destroy takes effect at the end of the frame, but the list is cleared at once, so this
      // method never handles a row twice.
      Destroy(item.gameObject);
    }
    AllProcedureItems.Clear();
  }

  public void OnProcedureSelected(RuntimeProcedureItem item)
  {
    openProcedureEvent.Invoke(item.ThisProcedure);
    ClosePanel();
  }
}
