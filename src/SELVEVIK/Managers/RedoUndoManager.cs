/*
 * Keeps an undo/redo list of procedure snapshots for the editor. AddHistoryPoint serialises the
 * current canvas state and the selected node identifiers into a ProcedureState. LoadState
 * deserialises one entry and hands it to ProcedureIOSceneManager.LoadProcedure, setting IsRedoUndo
 * around the load so the editor neither records nor clears history meanwhile. CurrentActiveState
 * is the index of the shown entry. Ctrl+Z and Ctrl+Y move it by one, and the button groups are
 * enabled from its position.
 */
using Newtonsoft.Json;
using SELVEVIK.Data;
using SELVEVIK.NodeTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.Managers
{
    using Procedure = SELVEVIK.Data.Procedure;

    /// <summary>
    /// One history entry: the whole procedure as JSON, plus the identifiers of the nodes selected
    /// when it was taken.
    /// </summary>
    [Serializable]
    public class ProcedureState
    {
        public DateTime ChangedTime;

        public string ActionName;

        [TextArea(3, 20)]
        public string ProcedureJson = "";
        public List<string> SelectedNodes = new List<string>();

    }

    public class RedoUndoManager : MonoBehaviour
    {
        public static RedoUndoManager Instance;
        public ProcedureIOSceneManager ProcedureIOSceneManager;
        public List<ProcedureState> ProcedureStateHistory;
        /// <summary>
        /// Index of the entry currently shown. After AddHistoryPoint it is always the last index.
        /// </summary>
        public int CurrentActiveState = 0;
        public Button[] UndoBtns;
        public Button[] RedoBtns;
        public int MaxHistoryCount = 20;
        public bool IsHistoryEnabled = false;
        public UnityEvent OnRedoUndoEvent;

        /// <summary>
        /// True only while LoadState runs. ProcedureIOSceneManager checks it to skip adding a
        /// history point and clearing history during the load.
        /// </summary>
        public bool IsRedoUndo = false;
        public void SetHistoryEnabledState(bool state)
        {
            IsHistoryEnabled = state;
        }

        void Start()
        {
            Instance = this;
            if (!ProcedureIOSceneManager)
            {
                ProcedureIOSceneManager = ProcedureIOSceneManager.Instance;
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Shortcuts are ignored until ResetEditor or SetHistoryEnabledState turns history on.
            if (!IsHistoryEnabled)
                return;

            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                && Input.GetKeyUp(KeyCode.Z)  && CurrentActiveState > 0
                && ProcedureStateHistory.Count > 0)
            {
                LoadState(CurrentActiveState - 1);
            }

            if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                && Input.GetKeyUp(KeyCode.Y) && CurrentActiveState < ProcedureStateHistory.Count - 1
                && ProcedureStateHistory.Count > 0)
            {
                LoadState(CurrentActiveState + 1);
            }
        }

        /// <summary>
        /// Undo is enabled once there is an earlier entry, and redo while entries exist after the
        /// current one.
        /// </summary>
        public void UpdateRedoUndoButtonState()
        {

            if (CurrentActiveState == 0)
            {
                SetButtonGroupState(UndoBtns, false);
            }
            else if (CurrentActiveState > 0)
            {
                SetButtonGroupState(UndoBtns, true);
            }

            if (CurrentActiveState < ProcedureStateHistory.Count - 1)
            {
                SetButtonGroupState(RedoBtns, true);
            }
            else
            {
                SetButtonGroupState(RedoBtns, false);
            }
        }

        public void SetButtonGroupState(Button[] group, bool state)
        {
            foreach (var item in group)
            {
                item.interactable = state;
            }
        }

        public void OnReset()
        {
            ProcedureStateHistory.Clear();
            CurrentActiveState = 0;
        }

        public void AddHistoryPoint(string actionDescription)
        {
            ProcedureState procedureState = new ProcedureState();
            procedureState.ChangedTime = DateTime.Now;
            procedureState.ProcedureJson = JsonConvert.SerializeObject(ProcedureIOSceneManager.GetCurrentProcedureState());
            procedureState.SelectedNodes.Clear();
            procedureState.ActionName = actionDescription;

            foreach (var item in ProcedureIOSceneManager.SelectedNodes)
            {
                procedureState.SelectedNodes.Add(item.ThisNodeInfo.Identifier);
            }

            // When the current entry is not the last, the later entries are dropped before the new
            // one is added. Example: 5 entries with current 2 leaves 3, then the new one makes 4
            // with current 3. Otherwise, a full list loses its oldest entry: 20 entries with a
            // maximum of 20 drop to 19 before the add.
            if (ProcedureStateHistory.Count -1 > CurrentActiveState)
            {
                if(ProcedureStateHistory.Count > 1)
                {
                    ProcedureStateHistory.RemoveRange(CurrentActiveState + 1 , ProcedureStateHistory.Count - (CurrentActiveState + 1));
                }
            }
            else 
            {
                if (ProcedureStateHistory.Count >= MaxHistoryCount)
                {
                    ProcedureStateHistory.RemoveAt(0);
                }

            }

            ProcedureStateHistory.Add(procedureState);

            CurrentActiveState = ProcedureStateHistory.Count - 1;

            UpdateRedoUndoButtonState();
        }

        /// <summary>
        /// The caller supplies a valid index. Selection is restored after the load because
        /// LoadProcedure clears it; several ids use SetMultiSelect and a single id goes through the
        /// node's press handler. Each saved id must match a node in the loaded procedure.
        /// </summary>
        public void LoadState(int state)
        {
            IsRedoUndo = true;
            Debug.Log("Load State" + state);
            CurrentActiveState = state;
            var currentState = ProcedureStateHistory[state];
            Procedure procedure = JsonConvert.DeserializeObject<Procedure>(currentState.ProcedureJson);

            ProcedureIOSceneManager.LoadProcedure(procedure);

            if (currentState.SelectedNodes.Count > 1)
            {
                foreach (var item in currentState.SelectedNodes)
                {
                    NodeUI sel = ProcedureIOSceneManager.FindNodeByIdentifier(item);
                    sel.SetMultiSelect();
                }
            }
            else if (currentState.SelectedNodes.Count == 1)
            {
                NodeUI sel = ProcedureIOSceneManager.FindNodeByIdentifier(currentState.SelectedNodes[0]);
                sel.OnMopuseD();
            }

            OnRedoUndoEvent.Invoke();

            IsRedoUndo = false;
        }
    }
}
