/*
 * Builds and filters a list of procedure rows. PopulateList first calls Reset, which clears the
 * search box and destroys the old rows, then clones ItemPrefab once for each project procedure and
 * keeps every row in AllProcedureItems. OnSearchChanged shows only the rows whose name or tags
 * contain the search text, ignoring case.
 */
using System.Collections.Generic;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.RuntimeManagment.Lists
{
    public class ProcedureListPanel : Panel
    {
        public List<RuntimeProcedureItem> AllProcedureItems;
        public GameObject ItemPrefab;
        public InputField SearchInputField;

        public void OnSearchChanged()
        {
            // Lowercasing both sides makes the match case-insensitive: the filter "pump" matches a
            // procedure named "Main PUMP" or one tagged "pump,valve".
            var filter = SearchInputField.text.ToLower();

            // Empty text shows every row.
            if (string.IsNullOrEmpty(filter))
            {
                SetItemsActiveState(true);
            }
            else
            {
                foreach (var item in AllProcedureItems)
                {
                    if (item.ThisProcedure.ProcedureName.ToLower().Contains(filter) ||
                        item.ThisProcedure.ProcedureTags.ToLower().Contains(filter))
                    {
                        item.gameObject.SetActive(true);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }
        
        public void SetItemsActiveState(bool state)
        {
            foreach (var item in AllProcedureItems)
            {
                item.gameObject.SetActive(state);
            }
        }

        public void PopulateList()
        {
            Reset();

            for (var i = 0; i < ApplicationConfig.ProjectProcedures.Count; i++)
            {
                AllProcedureItems.Add(CreateItem(ApplicationConfig.ProjectProcedures[i]));
            }
        }
        public RuntimeProcedureItem CreateItem(SELVEVIK.Data.Procedure p)
        {
            var item = Instantiate(ItemPrefab);
            // Clones sit beside the prefab under its parent, and the prefab itself never enters
            // the list, so Reset leaves it in place.
            item.transform.parent = ItemPrefab.transform.parent;
            // Setting parent keeps the world transform, so local position and scale are reset
            // afterwards to lay the row out under its new parent.
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.SetActive(true);
            RuntimeProcedureItem sectionItemUI = item.GetComponent<RuntimeProcedureItem>();
            sectionItemUI.Init(p);
            return sectionItemUI;
        }

        public void Reset()
        {
            SearchInputField.text = "";
            foreach (var item in AllProcedureItems)
            {
                // Destroys every row recorded in the list before the list is emptied, so
                // PopulateList starts from no rows.
                Destroy(item.gameObject);
            }

            AllProcedureItems.Clear();
        }
    }
}
