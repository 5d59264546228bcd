/*
 * Represents one connection point on a node in the procedure editor and draws the Vectrosity line
 * from it to the point it connects to. Exits start a drag on MouseDown; while IsEditing is set,
 * hovering an entry registers it in the static ActiveNodeEntry, and releasing the mouse connects
 * the exit to that entry if it belongs to another node. Each link is held as a ConnectedTo
 * reference and as an identifier in the node's ConnectionsData, which DrawConnection uses to
 * re-resolve the reference. LateUpdate redraws on movement or UpdateCamView and handles hover
 * colouring and Ctrl plus right-click removal.
 */
using EasyEditor;
using SELVEVIK.NodeTypes;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine.Events;

namespace SELVEVIK.Managers
{
    public class NodeEntryManager : MonoBehaviour
    {
        /// <summary>
        /// Cast to int to index ProcedureIoSceneM.VectorLineEnum, which gives the outward direction
        /// used for the line stub at this point.
        /// </summary>
        public NodeEntryType ThisNodeType;
        /// <summary>
        /// Entries receive connections through hover; exits (false) own the connection and start
        /// drags.
        /// </summary>
        public bool IsEntry;
        public bool IsConnected;
        public string ConnectedToIdentifier;
        /// <summary>
        /// Index into RelatedNode.ThisNodeInfo.ConnectionsData where this point's connection target
        /// is stored.
        /// </summary>
        public int NodeEntryID;
        public NodeUI RelatedNode;
        [Visibility("IsConnected", true)]
        public NodeEntryManager ConnectedTo;
        /// <summary>
        /// Reused control-point buffer; the linear line keeps a reference to this same list.
        /// </summary>
        public List<Vector3> LinePoints;
        private bool IsLineDrawn = false;
        /// <summary>
        /// Together with Connectedpos, the positions at the last draw, compared each LateUpdate so
        /// the line is not redrawn when nothing moved.
        /// </summary>
        private Vector3 ThisPos;
        private Vector3 Connectedpos;
        private Vector3 CamPos;
        private VectorLine ConnectionLine;
        public ProcedureIOSceneManager ProcedureIoSceneM;
        public bool WasInitiated = false;
        int index;
        public UnityEvent OnEntry, OnExit;
        IEnumerator Start()
        {
            ProcedureIoSceneM = ProcedureIOSceneManager.Instance;
            // LateUpdate does nothing until this wait ends. After it, a point with IsConnected set
            // but no ConnectedTo is reset to unconnected, and DrawConnection then no longer
            // resolves it, so references have to be set within this window.
            yield return new WaitForSeconds(0.05f);
            WasInitiated = true;
        }

        private void LateUpdate()
        {
            if (!WasInitiated)
            {
                return;
            }
            if (IsConnected && ConnectedTo)
            {
                // Redraws only when either end moved since the last draw or the scene manager
                // raised UpdateCamView; both draw methods refresh ThisPos and Connectedpos.
                if (ThisPos != transform.position
                    || Connectedpos != ConnectedTo.transform.position
                    || ProcedureIOSceneManager.UpdateCamView
                    )
                {
                    ThisPos = transform.position;
                    Connectedpos = ConnectedTo.transform.position;
                    if (ProcedureIoSceneM.LineDisplayType == LineDisplayMode.Linear)
                    {
                        DrawLineLinear();
                    }
                    else
                    {
                        DrawLineSpline();
                    }
                }
                if (ConnectionLine != null)
                {
                    // Hover test against the drawn line with a tolerance of 2; index receives the
                    // hit segment.
                    if (ConnectionLine.Selected(Input.mousePosition, 2, out index))
                    {
                        // Holding Left Ctrl over the line marks it red, and releasing the right
                        // mouse button in that state removes the connection; without Ctrl a
                        // hovered line is green.
                        if (Input.GetKey(KeyCode.LeftControl))
                        {
                            ConnectionLine.SetColor(Color.red);
                            if (Input.GetMouseButtonUp(1))
                            {
                                RemoveConnection();
                            }
                        }
                        else
                        {
                            ConnectionLine.SetColor(Color.green);
                        }
                    }
                    else
                    {
                        // When the line is not hovered, its default or base colour is restored
                        // every frame.
                        SetConnectionLineColor();
                    }
                }
            }
            else
            {
                // Covers both the unconnected case and a connection whose ConnectedTo was lost:
                // the state is cleared and any drawn line is destroyed.
                IsConnected = false;
                if (ConnectedTo)
                {
                    ConnectedTo = null;
                }
                if (ConnectionLine != null)
                {
                    VectorLine.Destroy(ref ConnectionLine);
                }
            }
        }

        private void RemoveConnection()
        {
            IsConnected = false;
            ConnectedTo = null;
            ConnectedToIdentifier = "";
            // The stored target in the node data is cleared as well, so the node info no longer
            // records the link.
            RelatedNode.ThisNodeInfo.ConnectionsData[NodeEntryID].ConnectedTo = "";
            if (RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Connection Removed");
            }
        }

        /// <summary>
        /// Builds four control points: this point, a stub LineVectorDistance out along its type's
        /// direction, the matching stub from the connected point, and the connected point.
        /// Vectrosity then fits a spline through them with VectorLineSegments segments, which is
        /// why the line is created with room for segments + 1 points. The line is created once and
        /// reused on later redraws.
        /// </summary>
        public void DrawLineSpline()
        {
            LinePoints.Clear();
            LinePoints.Add(transform.position);
            LinePoints.Add(transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType] * ProcedureIoSceneM.LineVectorDistance);
            LinePoints.Add(ConnectedTo.transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance);
            LinePoints.Add(ConnectedTo.transform.position);
            if (ConnectionLine == null)
            {
                ConnectionLine = new VectorLine("Spline", new List<Vector3>(ProcedureIoSceneM.VectorLineSegments + 1), null, 2f, LineType.Continuous);
            }
            ConnectionLine.MakeSpline(LinePoints.ToArray(), ProcedureIoSceneM.VectorLineSegments, false);
            ConnectionLine.Draw();
            ThisPos = transform.position;
            Connectedpos = ConnectedTo.transform.position;
            CamPos = ProcedureIoSceneM.CanvesCamera.transform.position;
        }

        public void DrawLineLinear()
        {
            LinePoints.Clear();
            // Distance points from the connected point to this one; the stub sizes below scale the
            // type direction by it.
            Vector3 Distance = transform.position - ConnectedTo.transform.position;
            LinePoints.Add(transform.position);
            if (ThisNodeType == NodeEntryType.Bottom || ThisNodeType == NodeEntryType.Top)
            {
                // Vector3.Min works per component. For example, with a direction of (0,-1,0),
                // LineVectorDistance 1 and this point 4 above the target (Distance.y 4),
                // Min((0,-1,0),(0,-2,0)) gives (0,-2,0), so the stub reaches halfway down. If the
                // target were 4 above instead, Scale gives (0,2,0) and the stub stays at (0,-1,0).
                Vector3 NodeEntryTo = (transform.position + Vector3.Min(ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType] * ProcedureIoSceneM.LineVectorDistance, Vector3.Scale(ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType], Distance / 2)));
                // The connected stub uses Max instead, so per component it takes the larger of the
                // fixed offset and the scaled half distance.
                Vector3 ConnNodeEntryFrom = ConnectedTo.transform.position + Vector3.Max(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance, Vector3.Scale(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType], Distance / 2));
                LinePoints.Add(NodeEntryTo);
                Vector3 Diff = NodeEntryTo - ConnNodeEntryFrom;
                // The two middle points step across at the x halfway between the stubs: with stub
                // x values 0 and 10, Diff.x is -10 and both points sit at x 5, first at this
                // stub's height, then at the other's.
                LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, NodeEntryTo.y, NodeEntryTo.z));
                LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, ConnNodeEntryFrom.y, ConnNodeEntryFrom.z));
                LinePoints.Add(ConnNodeEntryFrom);
            }
            else if (ThisNodeType == NodeEntryType.Left)
            {
                Vector3 NodeEntryTo = transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType] * ProcedureIoSceneM.LineVectorDistance;
                LinePoints.Add(NodeEntryTo);
                // Here the scaled term uses the whole Distance rather than half of it.
                Vector3 ConnNodeEntryFrom = ConnectedTo.transform.position + Vector3.Max(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance, Vector3.Scale(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType], Distance));
                Vector3 Diff = NodeEntryTo - ConnNodeEntryFrom;
                // The test reduces to Diff.x < 0, meaning the target stub lies to the right of
                // this stub. The line then runs vertically to the target stub's height, on to the
                // y of the target's fixed-offset stub, and across to the target's x, without
                // adding ConnNodeEntryFrom.
                if (NodeEntryTo.x - Diff.x / 2 > NodeEntryTo.x)
                {
                    LinePoints.Add(new Vector3(NodeEntryTo.x, NodeEntryTo.y - Diff.y, NodeEntryTo.z));
                    float NodeYToUp = (ConnectedTo.transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance).y;
                    LinePoints.Add(new Vector3(NodeEntryTo.x, NodeYToUp, ConnNodeEntryFrom.z));
                    LinePoints.Add(new Vector3(ConnectedTo.transform.position.x, NodeYToUp, ConnNodeEntryFrom.z));
                }
                else
                {
                    // Otherwise the same halfway step as in the top and bottom case is used.
                    LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, NodeEntryTo.y, NodeEntryTo.z));
                    LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, ConnNodeEntryFrom.y, ConnNodeEntryFrom.z));
                    LinePoints.Add(ConnNodeEntryFrom);
                }
            }
            else
            {
                Vector3 NodeEntryTo = transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType] * ProcedureIoSceneM.LineVectorDistance;
                LinePoints.Add(NodeEntryTo);
                Vector3 ConnNodeEntryFrom = ConnectedTo.transform.position + Vector3.Max(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance, Vector3.Scale(ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType], Distance));
                Vector3 Diff = NodeEntryTo - ConnNodeEntryFrom;
                // Mirror of the left case: the test reduces to Diff.x > 0, meaning the target stub
                // lies to the left of this stub, which takes the detour route.
                if (NodeEntryTo.x - Diff.x / 2 < NodeEntryTo.x)
                {
                    LinePoints.Add(new Vector3(NodeEntryTo.x, NodeEntryTo.y - Diff.y, NodeEntryTo.z));
                    float NodeYToUp = (ConnectedTo.transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ConnectedTo.ThisNodeType] * ProcedureIoSceneM.LineVectorDistance).y;
                    LinePoints.Add(new Vector3(NodeEntryTo.x, NodeYToUp, ConnNodeEntryFrom.z));
                    LinePoints.Add(new Vector3(ConnectedTo.transform.position.x, NodeYToUp, ConnNodeEntryFrom.z));
                }
                else
                {
                    LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, NodeEntryTo.y, NodeEntryTo.z));
                    LinePoints.Add(new Vector3(NodeEntryTo.x - Diff.x / 2, ConnNodeEntryFrom.y, ConnNodeEntryFrom.z));
                    LinePoints.Add(ConnNodeEntryFrom);
                }
            }
            // Every route ends at the connected point itself.
            LinePoints.Add(ConnectedTo.transform.position);
            if (ConnectionLine == null)
            {
                // Created once from LinePoints; later calls reassign points3 to the same refilled
                // list before drawing.
                ConnectionLine = new VectorLine("Linear", LinePoints, ProcedureIoSceneM.LineTexture, ProcedureIoSceneM.LineWidth, ProcedureIoSceneM.LineType, Joins.None);
            }
            ConnectionLine.points3 = LinePoints;
            ConnectionLine.Draw();
            SetConnectionLineColor();
            ThisPos = transform.position;
            Connectedpos = ConnectedTo.transform.position;
            CamPos = ProcedureIoSceneM.CanvesCamera.transform.position;
        }

        private void SetConnectionLineColor()
        {
            // Connections flagged IsDefault in the node data get DefaultLineColor only while
            // DrawDefaultLines is on; all others use BaseLineColor.
            if (RelatedNode.ThisNodeInfo.ConnectionsData[NodeEntryID].IsDefault && ProcedureIoSceneM.DrawDefaultLines)
            {
                ConnectionLine.SetColor(ProcedureIoSceneM.DefaultLineColor);
            }
            else
            {
                ConnectionLine.SetColor(ProcedureIoSceneM.BaseLineColor);
            }
        }

        public void MouseEnter()
        {

            // Only an entry, while a drag is in progress and editing is allowed, registers itself
            // as the drop target and raises OnEntry.
            if (ProcedureIoSceneM.CanEdit)
            {
                if (IsEntry)
                {
                    if (ProcedureIoSceneM.IsEditing)
                    {
                        ProcedureIOSceneManager.ActiveNodeEntry = this;
                        OnEntry.Invoke();
                    }
                }
            }
        }
        public void MouseExit()
        {

            if (ProcedureIoSceneM.CanEdit)
            {
                if (IsEntry)
                {
                    if (ProcedureIoSceneM.IsEditing)
                    {
                        // ActiveNodeEntry is cleared on leaving unless this object is the exit
                        // being dragged; OnExit below is raised whatever these checks decide.
                        if (ProcedureIOSceneManager.ActiveNodeExit != this)
                        {
                            ProcedureIOSceneManager.ActiveNodeEntry = null;
                        }
                    }
                }
            }
            OnExit.Invoke();
        }

        public void MouseDown()
        {
            if (ProcedureIoSceneM.CanEdit)
            {
                // Only exits start drags; the static ActiveNodeExit records which one.
                if (!IsEntry)
                {
                    ProcedureIOSceneManager.ActiveNodeExit = this;
                    StartCoroutine(EditConnection());
                }
            }
        }
        public IEnumerator EditConnection()
        {
            // IsEditing is what lets MouseEnter on entries register a target during the drag.
            ProcedureIoSceneM.IsEditing = true;
            while (Input.GetMouseButton(0))
            {
                // Each frame while the left button is held, a throwaway three-point preview runs
                // from this point through its stub to the cursor, placed at z 1; it is drawn for
                // one frame and destroyed before the next one is built.
                List<Vector3> EditLinePoints = new List<Vector3> {
                transform.position,
                    transform.position + ProcedureIoSceneM.VectorLineEnum[(int)ThisNodeType] * ProcedureIoSceneM.LineVectorDistance};

                Vector3 endPoint = ProcedureIoSceneM.CanvesCamera.ScreenPointToRay(Input.mousePosition).GetPoint(0);
                endPoint.z = 1;
                EditLinePoints.Add(endPoint);
                VectorLine EditLine = new VectorLine("Linear", EditLinePoints, ProcedureIoSceneM.LineTexture, ProcedureIoSceneM.LineWidth, LineType.Continuous);
                EditLine.Draw();
                EditLine.SetColor(ProcedureIoSceneM.BaseLineColor);
                yield return new WaitForEndOfFrame();
                VectorLine.Destroy(ref EditLine);
                EditLinePoints.Clear();
            }
            ProcedureIoSceneM.IsEditing = false;
            // Connects only when an entry was hovered at release and it belongs to a different
            // node, so an exit cannot link to its own node; ActiveNodeEntry is then cleared
            // whether or not a link was made.
            if (ProcedureIOSceneManager.ActiveNodeEntry && ProcedureIOSceneManager.ActiveNodeEntry.RelatedNode != RelatedNode)
            {
                ActivateConnection();
            }
            ProcedureIOSceneManager.ActiveNodeEntry = null;
            if (RedoUndoManager.Instance)
            {
                // A history point is added on every release, including when nothing was connected.
                RedoUndoManager.Instance.AddHistoryPoint("Connection Changed");
            }
        }

        private void ActivateConnection()
        {
            // Replaces any existing connection from this exit, writing the target node's
            // Identifier both locally and into ConnectionsData.
            IsConnected = true;
            ConnectedTo = ProcedureIOSceneManager.ActiveNodeEntry;
            ConnectedToIdentifier = ProcedureIOSceneManager.ActiveNodeEntry.RelatedNode.ThisNodeInfo.Identifier;
            RelatedNode.ThisNodeInfo.ConnectionsData[NodeEntryID].ConnectedTo = ProcedureIOSceneManager.ActiveNodeEntry.RelatedNode.ThisNodeInfo.Identifier;
        }

        public void DrawConnection()
        {
            // Re-resolves ConnectedTo from the stored identifier through the scene manager, using
            // the found node's EntryNode; if no node matches, ConnectedTo is left as it was.
            if (IsConnected)
            {
                var NodeEntry = ProcedureIOSceneManager.Instance.FindNodeByIdentifier(ConnectedToIdentifier);
                if (NodeEntry != null)
                {
                    ConnectedTo = NodeEntry.EntryNode;
                }
            }
        }

        private void OnDestroy()
        {
            // Releases the Vectrosity line along with this component.
            if (ConnectionLine != null)
            {
                VectorLine.Destroy(ref ConnectionLine);
            }
        }
    }
}
