/*
 * Drags procedure node UI objects with the mouse on the plane at their starting z. A press on one
 * node starts a drag coroutine for that node and for every selected node, and each keeps its
 * offset from the cursor; movement begins only after the cursor moves more than five pixels. On
 * release, the node that got the press records one undo history point if it actually moved.
 */
using System.Collections;
using SELVEVIK.Managers;
using SELVEVIK.NodeTypes;
using UnityEngine;

namespace SELVEVIK.Tools
{
    public class Mover : MonoBehaviour
    {
        public ProcedureIOSceneManager ProcedureIoSceneM;

        public bool IsMouseDown;

        private float minMouseDistance = 5f;
        public bool crossThreshold;
        // Use this for initialization
        void Start()
        {
            if (!ProcedureIoSceneM)
            {
                ProcedureIoSceneM = FindObjectOfType<ProcedureIOSceneManager>();
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void OnMouseDown()
        {
            MouseDown(true);
        }

        public void MouseDown(bool isMain = false)
        {
            // This flag stops a second drag on the same node and ends the ActivateDrag recursion:
            // each selected node calls ActivateDrag again, and nodes already dragging return here.
            if (IsMouseDown)
            {
                return;
            }

            IsMouseDown = true;
            crossThreshold = false;
            StartCoroutine(OnMouseDownIE(isMain));
        }

        public void ActivateDrag()
        {
            foreach (NodeUI ui in ProcedureIoSceneM.SelectedNodes)
            {
                // Every selected node must carry a Mover; secondary drags pass isMain false, so
                // they add no history point.
                ui.GetComponent<Mover>().MouseDown();
            }
        }

        IEnumerator OnMouseDownIE(bool isMain = false)
        {
            float StartZ = this.transform.position.z;
            Vector3 mousePos =
                Input.mousePosition;
            mousePos.z = StartZ;
            ActivateDrag();
            // Offset from the node to the cursor's hit point at the node's z, kept so the node
            // does not jump to the cursor.
            Vector3 diff =
                (ProcedureIoSceneM.CanvesCamera.ScreenPointToRay(Input.mousePosition).GetPoint(StartZ) -
                 transform.position);
            while (IsMouseDown && Input.GetMouseButton(0))
            {
                if (crossThreshold)
                {
                    this.transform.position =
                        ProcedureIoSceneM.CanvesCamera.ScreenPointToRay(Input.mousePosition).GetPoint(StartZ);
                    // Only the x and y of the offset are applied, so z stays at StartZ.
                    diff.z =0;
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, StartZ) - diff;
                }
                else
                {
                    // Vector2.Distance ignores the z stored in mousePos, so this compares screen
                    // pixels only.
                    if (Vector2.Distance(mousePos, Input.mousePosition) > minMouseDistance)
                    {
                        crossThreshold = true;
                    }
                }
                yield return new WaitForEndOfFrame();
            }

            IsMouseDown = false;
            // Only the node that got the press adds a history point, and only when the drag
            // crossed the threshold.
            if (crossThreshold & isMain && RedoUndoManager.Instance)
            {
                RedoUndoManager.Instance.AddHistoryPoint("Node Moved");
            }

        }

        public void OnMouseUp()
        {
            IsMouseDown = false;
        }
    }
}
