/*
 * Drives one node object in the procedure editor UI. Each frame it mirrors the node's step header
 * into a label, and mouse presses select or deselect it through the scene manager, with Control
 * used for multi-select. Selection state recolours the node's image and text. Connection entries
 * are rebuilt from ThisNodeInfo.ConnectionsData by cloning PrefabItem, one per data item in the
 * same order, and a coroutine then marks and draws the connected ones; because it indexes
 * ConnectionsNode by data position, entries must come from UpdateConnectionsNodes first.
 */
using System.Collections;
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SELVEVIK.NodeTypes
{
    public class NodeUI : MonoBehaviour
    {
        [HideInInspector]
        public ProcedureIOSceneManager ProcedureIoSceneM;
        /// <summary>
        /// Source data for the label text and for the connection entries built below.
        /// </summary>
        public Node ThisNodeInfo = new Node();
         public SELVEVIK.Tools.Mover NodeMover;
        public NodeType ThisNodeType;
        public bool IsSelected;
        public UnityEvent OnSelectedFN;
        public UnityEvent OnDeselectFN;
        public int ReleventSidePanelID;
        public bool HasSidePanel = true;
        public SELVEVIK.Managers.NodeEntryManager EntryNode;
        public Text StepInfo;
        public NodeEntryManager PrefabItem;
        public List<NodeEntryManager> ConnectionsNode;
        public bool CreateNodeConnectionOnStart;
        public bool WasAutoArranged;
        
        private int clickcount;
        /// <summary>
        /// Start new node  GameObject  Call All Connections Node Method
        /// </summary>
        private void Start()
        {
            // Inspector references take priority; the Mover and scene manager are looked up only
            // when left unassigned.
            if (!NodeMover)
            {
                NodeMover = transform.GetComponent<SELVEVIK.Tools.Mover>();
            }
            if (!ProcedureIoSceneM)
            {
                ProcedureIoSceneM = SELVEVIK.Managers.ProcedureIOSceneManager.Instance;
            }
            if (CreateNodeConnectionOnStart)
            {
                // The rebuild runs 0.1 seconds after Start instead of inside it.
                Invoke(nameof(UpdateConnectionsNodes),0.1f);
            }
        }

      
        public void Update()
        {
           // Assigns only when the text differs from StepHeader, so an unchanged header causes no
           // text change each frame.
           if(StepInfo&&StepInfo.text!=ThisNodeInfo.StepHeader)
            {
                StepInfo.text = ThisNodeInfo.StepHeader;
            }
        }
        public void OnSelcted()
        {
            // State is set before the event fires, so listeners see IsSelected already updated.
            SetSelectState(true);
            OnSelectedFN.Invoke();
        }
        public void OnDeselect()
        {
            SetSelectState(false);
            OnDeselectFN.Invoke();
        }

         ///====================================== Mouse Events =====================
        bool isControlPressed;
        Vector3 StartPos;
        /// <summary>
        /// Four cases: Control on an unselected node adds it to the multi-selection without making
        /// it active; a plain press on an unselected node makes it the active node; Control on a
        /// selected node deselects it; a plain press on a selected node changes nothing.
        /// </summary>
        public void OnMopuseD()
        {
            StartPos = transform.position;
                // Stored in a field so the Control state at press time stays available to
                // OnMouseUp.
                isControlPressed = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

            if (!IsSelected)
            {
                if (isControlPressed)
                {
                    SetMultiSelect();
                    return;
                }
                ProcedureIoSceneM.SetActiveNode(this);
                SetSelectState(true);
            }
            else
            {
                if (isControlPressed)
                {
                    ProcedureIoSceneM.OnNodeDeSelect(this);
                    SetSelectState(false);
                }
            }
        }

        public void SetMultiSelect()
        {
            SetSelectState(true);
            ProcedureIoSceneM.OnNodeSelect(this);
        }

        public void OnMouseUp()
        {
            if (!GetComponent<SELVEVIK.Tools.Mover>().crossThreshold)
            {
                if (isControlPressed)
                {
                }
            }
        }

        public void ShowReleventPanel()
        {
            Debug.Log("Show Relevent");
            ProcedureIoSceneM.ShowPanel(ReleventSidePanelID, gameObject);
        }
        //=================================== End Mouse Events ==========================
        public void SetSelectState(bool State)
        {
            IsSelected = State;
            if (IsSelected)
            {
                // Needs an Image on this object; the colours come from the shared Defines.Self
                // settings.
                transform.GetComponent<Image>().color = SELVEVIK.Managers.Defines.Self.NodeHighlightColor;
                if (StepInfo)
                {
                    StepInfo.color= SELVEVIK.Managers.Defines.Self.NodeTextHighlightColor;
                }
            }
            else
            {
                transform.GetComponent<Image>().color = SELVEVIK.Managers.Defines.Self.NodeNormalColor;
                if (StepInfo)
                {
                    StepInfo.color = SELVEVIK.Managers.Defines.Self.NodeTextNormalColor;
                }
            }
        }

        public void OnDoubleClick()
        {
            Debug.Log("Double");
        }
       
#region NODE CONNECTIONS 
        /// <summary>
        /// to update all connection nodes, remove all existing nodes, create new ones based on this node info
        /// </summary>
        public void UpdateConnectionsNodes()
        {
            foreach (NodeEntryManager itemObj  in this.ConnectionsNode)
            {
                // Old entries are destroyed before the list is cleared, so no stale objects remain
                // alongside the rebuilt ones.
                Destroy(itemObj.gameObject);
            }
            ConnectionsNode.Clear();
            for (int dataId = 0; dataId < ThisNodeInfo.ConnectionsData.Count; dataId++)
            {
                // The loop index becomes the entry's NodeEntryID, keeping entry i paired with
                // ConnectionsData[i].
                CreateConnectionItem(ThisNodeInfo.ConnectionsData[dataId], dataId);
            }
            StartCoroutine(UpdateConnectionsData());
        }

        /// <summary>
        /// create new node connection entry
        /// </summary>
        /// <param name="conData">data</param>
        public void CreateConnectionItem(ConnectionData conData, int id)
        {
            // Clones the template next to it under the same parent, then resets local position,
            // rotation and scale.
            GameObject connection = Instantiate(PrefabItem.gameObject, PrefabItem.transform.parent);
            connection.SetActive(true);
            connection.transform.localPosition = Vector3.zero;
            connection.transform.localEulerAngles = Vector3.zero;
            connection.transform.localScale = Vector3.one;
            NodeEntryManager nodeEntry = connection.GetComponent<NodeEntryManager>();
            nodeEntry.NodeEntryID = id;
            ConnectionsNode.Add(nodeEntry);
        }

        /// <summary>
        /// here we update connection between nodes after a frame
        /// </summary>
        /// <returns></returns>
        public IEnumerator UpdateConnectionsData()
        {
            // Waits for the end of the frame, so the freshly created entries have gone through a
            // frame before connections are drawn.
            yield return new WaitForEndOfFrame();
            for (int i = 0; i < ThisNodeInfo.ConnectionsData.Count; i++)
            {
                // Null or empty targets leave the entry unconnected; with targets "A", "", "B",
                // only entries 0 and 2 are marked and drawn.
                if (!string.IsNullOrEmpty(ThisNodeInfo.ConnectionsData[i].ConnectedTo))
                {
                    ConnectionsNode[i].IsConnected = true;
                    ConnectionsNode[i].ConnectedToIdentifier = ThisNodeInfo.ConnectionsData[i].ConnectedTo;
                    ConnectionsNode[i].DrawConnection();
                }
            }
        }
       
#endregion
    }
}
