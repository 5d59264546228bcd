/*
 * Builds a searchable, folder-grouped list of project procedures from ApplicationConfig and passes
 * the one the user picks to a caller's callback. CreateList rebuilds everything, making the folder
 * headers first because each procedure row finds its parent header by name. Update polls the
 * search field and reruns OnSearch whenever its text changes, showing or hiding rows.
 * OpenPanelForSelect stores the callback; a row click reaches OnItemSelected through the row's
 * ManagerRef, and cancelling passes null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Data;
using SELVEVIK.Tools;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Static;
using Vector3 = UnityEngine.Vector3;


namespace SELVEVIK.Lists.Project_Files
{
    using Procedure = SELVEVIK.Data.Procedure;
    /// <summary>
    /// CreateNewItem assigns ProcedureRef right after instantiation, so it is already set when
    /// Start runs later.
    /// </summary>
    public class ProjectFileListItem : MonoBehaviour
    {
        public Procedure ProcedureRef;
        
        public Text StepNameText;
        
        public ProjectFileSelectManager ManagerRef;

        private void Start()
        {
            StepNameText.text = ProcedureRef.ProcedureName;
        }

        /// <summary>
        /// Hands this row's procedure to the manager, which invokes the stored callback and closes
        /// the panel.
        /// </summary>
        public void OnSelected()
        {
            ManagerRef.OnItemSelected(ProcedureRef);
        }

        // Update is called once per frame
        void Update()
        {
		
        }
    }
    
    
    public class ProjectFileSelectManager : Panel
    {
        public ProjectFileListItem ListItemPrefab;
        
        public GameObject GroupHeaderItemPrefab;

        /// <summary>
        /// Tracks every created row so searches can toggle them and ClearAllInteractiveIoListItems
        /// can destroy them.
        /// </summary>
        [SerializeField] public List<ProjectFileListItem> AllProcedures;
        
        [SerializeField] public List<ListItemHeader> AllFolders;
        
        public Transform ListContentBase;
        
        public InputField SearchInput;

        /// <summary>
        /// The search text as of the last filter; Update compares it each frame, so typing filters
        /// once per change without an explicit event.
        /// </summary>
        public String LastSearchInput;
        
        public UnityEvent OnTextUpdate;
        
        /// <summary>
        /// Invoked through DynamicInvoke, so the stored delegate must take exactly one Procedure
        /// argument.
        /// </summary>
        public Delegate CurrentAction;

        public override void Start()
        {
            base.Start();
        }

        public void Update()
        {
            if ( LastSearchInput != SearchInput.text)
            {
                LastSearchInput = SearchInput.text;
                OnSearch();
            }
        }

        public void OnReset()
        {
            if( SearchInput)
            {
                SearchInput.text = "";
                OnSearch();
            }
        }

        public void OnSearch()
        {
            
            if(!SearchInput)
            {
                return;
            }
            
            // An empty search restores the folder view, where a row is visible only at root or
            // under an open header.
            if (SearchInput.text == "")
            {
                foreach (var header in AllFolders)
                {
                    header.SetSearchState(false);
                }

                foreach (var io in AllProcedures)
                {
                    ListItemHeader header = io.transform.parent.GetComponent<ListItemHeader>();
                    io.gameObject.SetActive(header ? header.IsOpen : true);
                }
            }
            else
            {
                foreach (var header in AllFolders)
                {
                    header.SetSearchState(true);
                }
                
                foreach (var io in AllProcedures)
                {
                    // Matching ignores case and looks for a substring, so "PUMP" matches "Main
                    // pump check".
                    if (io.ProcedureRef.ProcedureName.ToLower().Contains(SearchInput.text.ToLower()))
                    {
                        io.gameObject.SetActive(true);
                    }
                    else
                    {
                        io.gameObject.SetActive(false);
                    }
                }
            }

            OnTextUpdate.Invoke();
            
            // Forces an immediate canvas update so the layout reflects the rows just shown or
            // hidden.
            Canvas.ForceUpdateCanvases();
        }
        
        public void ClearAllInteractiveIoHeaders()
        {
            foreach(ListItemHeader header in AllFolders)
            {
                Destroy(header.gameObject);
            }
            
            AllFolders.Clear();
        }
        
        public void ClearAllInteractiveIoListItems()
        {
            
            foreach(ProjectFileListItem item in AllProcedures)
            {
                Destroy(item.gameObject);
            }
            
            AllProcedures.Clear();
        }

        public void CreateList()
        {
            // Clearing first stops repeated CreateList calls from stacking duplicate rows and
            // headers.
            ClearAllInteractiveIoHeaders();
            ClearAllInteractiveIoListItems();
            
            // Folders must exist before procedures, because GetItemParent looks headers up in
            // AllFolders.
            CreateAllFolders();
            CreateAllProcedures();
        }
        private void CreateAllProcedures()
        {
            for (int i = 0; i < ApplicationConfig.ProjectProcedures.Count; i++)
            {
                CreateNewItem(ApplicationConfig.ProjectProcedures[i]);
            }
        }





        public void CreateNewItem(Procedure item)
        {
            // "root" places the row directly under ListContentBase; an unknown folder id returns
            // null, and that procedure gets no row.
            Transform itemParent = GetItemParent(item.ParentFolder);
	        if(!itemParent)
	        {
		        return;
	        }
	        GameObject button = Instantiate(ListItemPrefab.gameObject);
	        button.name = item.ProcedureName;

	        ProjectFileListItem probRef = button.GetComponent<ProjectFileListItem>();
	        probRef.ProcedureRef = item;
	        
	        // Assigning parent keeps the world transform, so localScale is reset to one
	        // afterwards.
	        button.transform.parent = itemParent;
	        button.transform.localScale = Vector3.one;
	        AllProcedures.Add(probRef);
            
	        ListItemHeader parentHeader = button.transform.parent.GetComponent<ListItemHeader>();
	        // A row under a closed header starts hidden.
	        bool isOpen = !parentHeader || parentHeader.IsOpen;
	        button.SetActive(isOpen);

	        if (!parentHeader)
	        {
		        return;
	        }

	        button.transform.parent.GetComponent<ListItemHeader>().PreSearchState = false;

	        // A FullPath with at most one '/', such as "Folder/Proc" (two parts), marks the parent
	        // header as root; "A/B/Proc" has three parts and does not.
	        if (item.FullPath.Split('/').Length <= 2)
	        {
		        button.transform.parent.GetComponent<ListItemHeader>().IsRoot = true;
	        }
        }
        
        public Transform GetItemParent(string folderId)
        {
	        if (folderId == "root")
	        {
		        return ListContentBase;
	        }
	        Debug.Log(folderId);

	        // Header GameObjects are named after their FolderIdentifier by CreateNewHeader, so
	        // this compares ids; the first match wins.
	        var result = AllFolders.Find(header => header.name == folderId);
	        
	        if(result)
	        {
		        return result.transform;
	        }
	        
	        return null;
        }
        
	    public void CreateAllFolders()
        {
            
            foreach (Folder Folder in ApplicationConfig.ProjectFolders)
            {
                // Every folder header is parented to ListContentBase, so headers are not nested
                // inside each other.
                GameObject newHeader = CreateNewHeader(Folder.FolderIdentifier, Folder.FolderName, ListContentBase);
                AllFolders.Add(newHeader.GetComponent<ListItemHeader>());
            }
        }
        
        public GameObject CreateNewHeader(string name, string textHeader, Transform parent)
	    {
		    GameObject newGroupHeader = Instantiate(GroupHeaderItemPrefab);
		    newGroupHeader.name = name;
		    newGroupHeader.transform.parent =  parent;
		    newGroupHeader.transform.localScale = Vector3.one;

		    ListItemHeader groupHeaderScript = newGroupHeader.GetComponent<ListItemHeader>();

		    groupHeaderScript.SetHeaderText(textHeader);

		    AllFolders.Add(groupHeaderScript);
		    
		    // A header under a closed header starts hidden; under ListContentBase it is shown.
		    bool isOpen = true;
		    if (parent.GetComponent<ListItemHeader>())
		    {
			    isOpen = parent.GetComponent<ListItemHeader>().IsOpen;
		    }

		    newGroupHeader.SetActive(isOpen);
		    return newGroupHeader;
	    }

        public void OpenPanelForSelect(Action<Procedure> selectedInteractiveIo)
        {
            // The callback stays stored after the panel closes and is replaced on the next call.
            CurrentAction = selectedInteractiveIo;
            OpenPanel();
        }

        public void OnItemSelected(Procedure selectedItem)
        {
            CurrentAction.DynamicInvoke(selectedItem);
            ClosePanel();
        }

        public void OnSelectCanceled()
        {
            // Wrapping null in an array passes one null argument; DynamicInvoke(null) would pass
            // no arguments at all.
            CurrentAction.DynamicInvoke(new object[]{null});
            ClosePanel();
        }
    }
}
