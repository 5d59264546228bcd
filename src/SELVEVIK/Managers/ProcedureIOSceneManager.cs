/*
 * Runs the procedure editor canvas. It spawns node objects from prefabs under a grid and tracks
 * them in AllSceneNodes and in the current selection. It picks which side panel to show from that
 * selection. Loading a Procedure resets the editor, creates one prefab instance per stored node by
 * its NodeType, then draws every connection. Saving copies each node's data back into
 * ActiveProcedure before sending it through NetworkManager. Start publishes the instance in the
 * static Instance field, and RedoUndoManager's IsRedoUndo flag decides whether a reset clears
 * history and whether a load records a history point.
 */
using System.Collections.Generic;
using SELVEVIK.Data;
using SELVEVIK.NetworkManager;
using SELVEVIK.NodeTypes;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Managers.Panels;
using SELVEVIK.Static;
using SELVEVIK.Lists;
using SELVEVIK.Tools;
using Newtonsoft.Json;
using System.Linq;
using System;
using Vectrosity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using MaterialUI;

namespace SELVEVIK.Managers
{
    using Procedure = SELVEVIK.Data.Procedure;

    public class ProcedureIOSceneManager : MonoBehaviour
    {
        /// <summary>
        /// Parent transform for every node instance created by LoadProcedure, AddNewStartNode and
        /// AddNewNode.
        /// </summary>
        public RectTransform CanvesGrid;
        public MainProcedureSidePanel MainProcedureSidePanel;

        public bool CanEdit = true;
        public bool IsEditing = false;
        public Camera CanvesCamera;

        public List<NodeUI> SelectedNodes = new List<NodeUI>();

        /// <summary>
        /// Indexed by a stored node's NodeType when loading, so every NodeType value must be a
        /// valid index here. Entry 0 is the prefab used for the start node.
        /// </summary>
        public NodeUI[] NodePrefabs;

        public static ProcedureIOSceneManager Instance;
        /// <summary>
        /// Indexed by a NodeEntryType cast to int in AutoArrangeNode, so it needs an entry for each
        /// entry type used by connections.
        /// </summary>
        public Vector3[] VectorLineEnum;

        public float AutoArrangeUnitDistance = 5f;
        public float AutoArrangenextStepDistance = 5f;
        public float AutoArrangeLeftRightSeconderymulti = 5f;

        public int VectorLineSegments = 50;


        /// <summary>
        /// Every node object on the canvas. SaveProcedure and GetCurrentProcedureState rebuild the
        /// procedure's node list from it in this order.
        /// </summary>
        public List<NodeUI> AllSceneNodes = new List<NodeUI>();
        public LineDisplayMode LineDisplayType;

        public float LineWidth = 4f;
        public float _LineVectorDistance;

        public float LineVectorDistance
        {
            get
            {
                return _LineVectorDistance;
            }
            set
            {
                _LineVectorDistance = value;
            }
        }


        /// <summary>
        /// Destroys the matching node object, drops it from AllSceneNodes and falls back to the
        /// main side panel. It does not touch SelectedNodes, so callers clear that themselves, as
        /// the delete dialog does.
        /// </summary>
        public void RemoveNode(NodeUI NodeToRemove)
        {
            for (int i = 0; i < AllSceneNodes.Count; i++)
            {
                if (AllSceneNodes[i] == NodeToRemove)
                {
                    Destroy(NodeToRemove.gameObject);
                    AllSceneNodes.RemoveAt(i);
                    ShowMainPanel();
                }
            }
        }

        public void AddNode(NodeUI NodeToRemove)
        {
            AllSceneNodes.Add(NodeToRemove);
        }

        /// <summary>
        /// Destroys every node object and empties the list. Other state such as SelectedNodes and
        /// ActiveNode is left as it is.
        /// </summary>
        private void ClearAllNodes()
        {
            foreach (NodeUI item in AllSceneNodes)
            {
                Destroy(item.gameObject);
            }

            AllSceneNodes.Clear();
        }

        /// <summary>
        /// Adds a node to the selection at most once. It does not refresh the side panel;
        /// SetActiveNode does that afterwards.
        /// </summary>
        public void OnNodeSelect(NodeUI node)
        {
            if (!SelectedNodes.Contains(node))
            {
                SelectedNodes.Add(node);
            }
        }

        /// <summary>
        /// Removes the first matching entry and then re-picks the side panel from the new selection
        /// count.
        /// </summary>
        public void OnNodeDeSelect(NodeUI node)
        {
            for (int i = 0; i < SelectedNodes.Count; i++)
            {
                if (SelectedNodes[i] == node)
                {
                    SelectedNodes.RemoveAt(i);
                    break;
                }
            }
            UpdateSidePanel("3");
        }

        public void DeselectAllNodes()
        {
            // Walks backwards because OnNodeDeSelect removes the entry at the current index. Going
            // forwards would skip the element that shifts into the removed slot.
            for (int i = SelectedNodes.Count - 1; i >= 0; i--)
            {
                NodeUI node = SelectedNodes[i];
                OnNodeDeSelect(node);
                node.OnDeselect();
            }
            ActiveNode = null;
            UpdateSidePanel("4");
        }

        /// <summary>
        /// Makes one node the sole selection. The whole selection is cleared first, the node is
        /// told it is selected, and it is added to SelectedNodes. Passing null leaves nothing
        /// selected and shows the main panel.
        /// </summary>
        public void SetActiveNode(NodeUI newNode)
        {

            DeselectAllNodes();

            if (newNode)
            {
                if (newNode != ActiveNode && ActiveNode)
                {
                    ActiveNode.OnDeselect();
                }

                ActiveNode = newNode;
                ActiveNode.OnSelcted();

                OnNodeSelect(newNode);
            }
            else if (ActiveNode)
            {
                ActiveNode.OnDeselect();
                ActiveNode = null;
            }
            UpdateSidePanel("1");

        }

        /// <summary>
        /// Zero or several selected nodes show the main panel. Exactly one shows the panel whose
        /// index the node names in ReleventSidePanelID. The caller string is only written to the
        /// log.
        /// </summary>
        public void UpdateSidePanel(string caller)
        {
            if (SelectedNodes.Count > 1)
            {
                ShowMainPanel();
            }
            else if (SelectedNodes.Count == 1)
            {
                Debug.Log(caller);
                Debug.Log("Show Update");
                ShowPanel(SelectedNodes[0].ReleventSidePanelID, SelectedNodes[0].gameObject);
            }
            else
            {
                ShowMainPanel();
            }

        }

        public SidePanelBase[] SidePanels;
        public Panel[] AllAppPanels;

        /// <summary>
        /// Index into SidePanels of the panel shown last. It starts at 0, the main panel.
        /// </summary>
        private int ActivePanel;
        public Procedure ActiveProcedure;
        public UnityEngine.UI.Text ProcedureNameHeader;
        /// <summary>
        /// Static, so the selected node is shared across the scene and read by
        /// UpdateNodeConnectionsData.
        /// </summary>
        public static NodeUI ActiveNode;

       private void Start()
        {
            // Other components reach this editor through Instance, so it is set before Reset
            // builds the first procedure.
            Instance = this;
            // Turns the configured folder name into a path under StreamingAssets, and the library
            // folder sits inside it. Start runs once per component, so the prefix is applied once.
            ProceduresFolder = Application.streamingAssetsPath + "//" + ProceduresFolder;
            LibraryFolder = ProceduresFolder + "//" + "Library";
            ApplicationConfig.Reset();
            Reset(true);
        }

        public static bool UpdateCamView = false;
        public static NodeEntryManager ActiveNodeExit;
        public static NodeEntryManager ActiveNodeEntry;

        private void Update()
        {
            // Delete only acts when something is selected and no delete confirmation is already
            // open.
            if(SelectedNodes.Count > 0 && !IsDeleteDialogOn)
            {
                if (Input.GetKeyUp(KeyCode.Delete) )
                {
                   // If UI focus is on an object without a NodeUI, the key press belongs to that
                   // object and nodes stay untouched.
                   if(EventSystem.current.currentSelectedGameObject && !EventSystem.current.currentSelectedGameObject.GetComponent<NodeUI>())
                    {
                        return;
                    }

                    // Set before the dialog opens so that later frames do not open a second
                    // dialog. Both the YES and NO callbacks clear it again.
                    IsDeleteDialogOn = true;
                    DialogManager.ShowAlert("Are you sure you wish to delete these nodes?",
                        () =>
                        {
                            foreach (NodeUI item in SelectedNodes)
                            {
                                RemoveNode(item);
                            }

                            SelectedNodes.Clear();
                            IsDeleteDialogOn= false;

                            if(RedoUndoManager.Instance)
                            {
                                RedoUndoManager.Instance.AddHistoryPoint("Node Deleted");
                            }


                        },
                        "YES", "Delete Conformation", MaterialIconHelper.GetRandomIcon(), () => { IsDeleteDialogOn = false; }, "NO");
                }
            }
        }

        /// <summary>
        /// Hides whichever panel ActivePanel records. A negative ActivePanel skips the hide.
        /// </summary>
        public void HidePanel(int PanelID = 0)
        {
            if(ActivePanel >= 0)
            {
                SidePanels[ActivePanel].Hide();
            }

        }

        public void ShowPanel(int PanelID, GameObject Node)
        {
            HidePanel(PanelID);
            SidePanels[PanelID].Show(Node);
            ActivePanel = PanelID;
        }

        /// <summary>
        /// The main panel is switched on by activating its object directly, not through Show, and
        /// becomes the recorded active panel.
        /// </summary>
        public void ShowMainPanel()
        {
            HidePanel(0);

            SidePanels[0].gameObject.SetActive(true);
            ActivePanel = 0;
        }

        public void SaveProcedure()
        {
            // Rebuilds ActiveProcedure from the canvas so the request carries the current nodes.
            PopulateProcedureData();

            // The upload completes later. The toast and the refresh of every ProjectFileManager
            // run in the callback, and the refresh is skipped while previewing.
            NetworkManager.NetworkManager.UpdateProcedure(ActiveProcedure, null).Then((updatedprocedure) =>
            {
                Debug.Log(updatedprocedure.ProcedureName + "Has been Saved");
                ToastManager.Show("Procedure Saved", null);

                if (!ApplicationConfig.IsPreviewingProcedure)
                {
                    foreach (ProjectFileManager item in FindObjectsOfType<ProjectFileManager>().ToList())
                    {
                        item.RefreshData();
                    }
                }

            });

        }

        /// <summary>
        /// Replaces the procedure's node list with each canvas node's data in AllSceneNodes order
        /// and stamps the active project's identifier.
        /// </summary>
        private void PopulateProcedureData()
        {
            ActiveProcedure.NestedNodes.Clear();
            foreach (NodeUI item in AllSceneNodes)
            {
                ActiveProcedure.NestedNodes.Add(item.ThisNodeInfo);
            }
            ActiveProcedure.ProjectRef = ApplicationConfig.ActiveProject.ProjectIdentifier;
        }

        public Procedure GetCurrentProcedureState()
        {
            // A JSON round trip gives a separate Procedure object, so clearing its node list below
            // leaves ActiveProcedure's list intact.
            Procedure CurrentProcedure = JsonConvert.DeserializeObject<Procedure>(JsonConvert.SerializeObject(ActiveProcedure));
            CurrentProcedure.NestedNodes.Clear();
            Debug.Log(AllSceneNodes.Count);

            foreach (NodeUI item in AllSceneNodes)
            {
                CurrentProcedure.NestedNodes.Add(item.ThisNodeInfo);
            }

            return CurrentProcedure;
        }

        public void LoadActiveProcedure()
        {
            Procedure file = ApplicationConfig.ActiveProcedure;

            LoadProcedure(file);
        }

        /// <summary>
        /// Replaces the canvas with the given procedure. Reset(false) clears the nodes and panels
        /// without adding a start node, and it sets the header to the default name.
        /// </summary>
        public void LoadProcedure(Procedure ProcedureName)
        {
            Reset(false);
            ActiveProcedure = ProcedureName;

            for (int i = 0; i < ActiveProcedure.NestedNodes.Count; i++)
            {
                Data.Node activeNode = ActiveProcedure.NestedNodes[i];
                int nodeType = activeNode.NodeType;

                // The stored NodeType picks the prefab. For example, a node with NodeType 2 is
                // created from NodePrefabs[2].
                NodeUI node = Instantiate(NodePrefabs[nodeType]);
                node.transform.parent = CanvesGrid;
                node.transform.localScale = Vector3.one;

                node.ThisNodeInfo = activeNode;
                node.gameObject.SetActive(true);

                node.ProcedureIoSceneM = this;
                AddNode(node);
                if (node.CreateNodeConnectionOnStart)
                {
                    node.UpdateConnectionsNodes();
                }

                StartCoroutine(node.UpdateConnectionsData());
            }

            // Runs after the loop so every node of the procedure exists in AllSceneNodes before
            // any connection is drawn.
            CreateConnections();
            MainProcedureSidePanel.UpdateDetails();
            // A load starts with nothing selected. LoadState restores its saved selection after
            // this returns.
            SelectedNodes.Clear();

            // Loads driven by undo or redo do not add a history point, so stepping through history
            // does not rewrite it.
            if(RedoUndoManager.Instance && !RedoUndoManager.Instance.IsRedoUndo)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Loaded");
            }
        }

        /// <summary>
        /// Draws lines for every NodeEntryManager in the scene, not only for those of one node.
        /// </summary>
        public void CreateConnections()
        {
            foreach (NodeEntryManager item in FindObjectsOfType<NodeEntryManager>())
            {

                item.DrawConnection();
            }
        }


        /// <summary>
        /// Linear search that returns the first node with that identifier, or null when none
        /// matches.
        /// </summary>
        public NodeUI FindNodeByIdentifier(string Identifier)
        {
            for (int i = 0; i < AllSceneNodes.Count; i++)
            {
                if (AllSceneNodes[i].ThisNodeInfo.Identifier == Identifier)
                {
                    return AllSceneNodes[i];
                }
            }

            return null;
        }

        public void CreateNewProcedure(string newName = "New Procedure")
        {
            Debug.Log("Createing New procedure With Name " + newName);

            ResetEditor(true, newName);
        }

        public string ProceduresFolder;
        public string LibraryFolder;
        public Sprite[] AttachmentTypeTextures;

        public void Reset(bool isNew)
        {
            ResetEditor(isNew);
        }

        public List<Procedure> AllProcedures;

         /// <summary>
         /// Shared by new-procedure and load paths. History is cleared and enabled only when this
         /// is not an undo or redo load, so stepping back keeps the stack.
         /// </summary>
         private void ResetEditor(bool isNew, string newName = "New Procedure")
        {
            if (RedoUndoManager.Instance && !RedoUndoManager.Instance.IsRedoUndo)
            {
                RedoUndoManager.Instance.OnReset();
                RedoUndoManager.Instance.IsHistoryEnabled = true;
            }

            ClearAllNodes();

            if (ProcedureNameHeader)
            {
                ProcedureNameHeader.text = newName;
            }
            HidePanel(0);
            MainProcedureSidePanel.Reset();
            // A new procedure gets a start node and a fresh Procedure in the active folder. On a
            // load, ActiveProcedure is set by the caller afterwards.
            if (isNew)
            {
                AddNewStartNode();

                ActiveProcedure = new Procedure();
                ActiveProcedure.ProcedureName = newName;
                ActiveProcedure.ParentFolder = ApplicationConfig.ActiveFolder;
                ActiveProcedure.Init();
            }

            ShowMainPanel();

            // Listeners run after the main panel is shown and before app panels are closed.
            OnReset.Invoke();

            CloseAllSidePanels();

            MainProcedureSidePanel.UpdateDetails();

        }

        public void CloseAllSidePanels()
        {
            foreach (var item in AllAppPanels)
            {
                item.ClosePanel();
            }
        }

        public Texture2D LineTexture;
        public LineType LineType;
        public Color BaseLineColor;
        public Color DefaultLineColor;
        public bool DrawDefaultLines;

        /// <summary>
        /// Requires a node to be active; ActiveNode is static and is null after a deselect.
        /// </summary>
        public void UpdateNodeConnectionsData()
        {
            ActiveNode.UpdateConnectionsNodes();
        }

        /// <summary>
        /// Places the start prefab at the prefab's own position, gives it a fresh identifier and
        /// calls MouseDown(false) on its Mover. No history point is recorded here.
        /// </summary>
        public void AddNewStartNode()
        {
            NodeUI node = Instantiate(NodePrefabs[0]);
            node.transform.parent = CanvesGrid;
            node.transform.position = NodePrefabs[0].transform.position;

            node.transform.localScale = Vector3.one;

            node.gameObject.SetActive(true);

            node.ProcedureIoSceneM = this;
            // The identifier comes from the current Unix time, stepped forward while another
            // node already uses that value.
            node.ThisNodeInfo.Identifier = NewNodeIdentifier();
            

            AddNode(node);

            node.GetComponent<Mover>().MouseDown(false);
        }
        
        public void AddNewNode(int NodeID)
        {
            Vector3 spawnPosition;

            // The spawn point lies on the camera ray through the mouse, at a distance along that
            // ray equal to the prefab's z value.
            Vector3 mpos = Input.mousePosition;
            mpos.z = NodePrefabs[NodeID].transform.position.z;
            spawnPosition = Instance.CanvesCamera.ScreenPointToRay(Input.mousePosition).GetPoint(mpos.z);

            NodeUI node = Instantiate(NodePrefabs[NodeID]);
            node.transform.parent = CanvesGrid;
            node.transform.position = spawnPosition;
            node.transform.localScale = Vector3.one;

            node.gameObject.SetActive(true);

            node.ProcedureIoSceneM = this;
            node.ThisNodeInfo.Identifier = NewNodeIdentifier();

            AddNode(node);

            // After the node is registered, it is treated as pressed so it becomes the active
            // node, and only then is the history snapshot taken, which then includes it.
            node.OnMopuseD();
            node.GetComponent<Mover>().MouseDown(false);

            if (RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Node Added");
            }
        }

        /// <summary>
        /// Example: if the time value is 100 and nodes 100 and 101 exist, 102 is returned.
        /// </summary>
        private string NewNodeIdentifier()
        {
            var stamp = Functions.DatetimetoUnix(DateTime.Now);
            while (FindNodeByIdentifier(stamp.ToString()) != null)
            {
                stamp++;
            }
            return stamp.ToString();
        }

        /// <summary>
        /// Only a left-button release on the canvas clears the active node and returns to the main
        /// panel.
        /// </summary>
        public void OnCanvasPress()
        {
            if (UnityEngine.Input.GetMouseButtonUp(0))
            {


                ShowMainPanel();
                if (ActiveNode)
                {
                    SetActiveNode(null);
                }
            }
        }

        public bool IsPointerOverCanvas;

        public void SetIsPointerOverCanvas(bool state)
        {
            IsPointerOverCanvas = state;
        }

        public void LoadMainScene()
        {
            SceneManager.LoadScene(ApplicationConfig.MainMenuSceneName);
        }

        public bool IsDeleteDialogOn = false;
        public UnityEvent OnReset;

        public void OnLinkingNode(bool state)
        {
        }
        
        /// <summary>
        /// Clears every node's arranged flag, then lays out the graph starting from the first node
        /// in AllSceneNodes, so at least one node must exist.
        /// </summary>
        public void AutoArrange()
        {
            foreach (NodeUI item in AllSceneNodes)
            {
                item.WasAutoArranged = false;
            }

            NodeUI CuurentOrigionNode = AllSceneNodes[0];

            AutoArrangeNode(CuurentOrigionNode);
        }

        /// <summary>
        /// Places each connected child below this node and recurses into it. ConnectionsData and
        /// ConnectionsNode are read with the same index i, so they must line up.
        /// </summary>
        public void AutoArrangeNode(NodeUI node, NodeEntryManager entryType = null)
        {
            for (int i = 0; i < node.ThisNodeInfo.ConnectionsData.Count; i++)
            {

                if (!string.IsNullOrEmpty(node.ThisNodeInfo.ConnectionsData[i].ConnectedTo))
                {
                    NodeUI FoundNode = FindNodeByIdentifier(node.ThisNodeInfo.ConnectionsData[i].ConnectedTo);

                    // A connection whose target is not found ends the scan of this node's
                    // remaining connections.
                    if (FoundNode == null)
                    {
                        break;
                    }

                    if (!FoundNode.WasAutoArranged)
                    {
                        FoundNode.WasAutoArranged = true;

                        Vector3 targetPosition = node.transform.position;
                        if (node.ConnectionsNode[i].ThisNodeType == NodeEntryType.Left || node.ConnectionsNode[i].ThisNodeType == NodeEntryType.Right)
                        {
                            // Left and right entries push the child sideways against their
                            // direction vector. For example, with a vector of (1,0,0) and a unit
                            // distance of 5, a node at (0,0) puts its child at x = -5; the step
                            // below then makes y = -5 when the step distance is 5.
                            targetPosition = node.transform.position - (VectorLineEnum[((int)node.ConnectionsNode[i].ThisNodeType)] * AutoArrangeUnitDistance);
                        }

                        targetPosition.y -= AutoArrangenextStepDistance;
                        FoundNode.transform.position = targetPosition;

                        // Recursion runs only for a child arranged just now, so a cycle in the
                        // connections ends.
                        AutoArrangeNode(FoundNode);
                    }
                }
            }
        }

        public void PreviewProcedure()
        {
            // After confirmation, the procedure is saved and repopulated, marked as the one being
            // previewed in ApplicationConfig, and scene build index 2 is loaded. The Return option
            // only closes the dialog.
            DialogManager.ShowAlert("You are about to leave the editor, Unsaved data will be lost",

                 () => {
                     SaveProcedure();

                     PopulateProcedureData();

                     ApplicationConfig.IsPreviewingProcedure = true;
                     ApplicationConfig.ActiveProcedure = ActiveProcedure;
                     SceneManager.LoadScene(2);

                 }, "Proceed", "Previewing Procedure",MaterialIconHelper.GetIcon(MaterialIconEnum.Map),
                 () => { return; }
                 , "Return");
        }
    }
}
