/*
 * Records a transform edit from the runtime handles as an undoable command and converts its data
 * to and from a serializable form. RecordTransformStateDataFrame and RecordTransformsData mirror
 * BaseHandle.TransformState and BaseHandle.UndoRedoData, replacing Transform references with
 * GameobjectGUID strings and Quaternions with Euler angles. RecordTransformsCommand holds the live
 * UndoRedoData: Do applies currentTransforms and Undo applies previousTransforms, each then
 * running the handle's callback and raising an event for each affected ObjectsController. The
 * IsPartsMoved flag is captured at construction so Undo can put it back.
 */
using System;
using SELVEVIK.Managers;
using SELVEVIK.Tools;
using System.Collections.Generic;
using System.Linq;
using SELVEVIK.FunctionalPatterns;
using SELVEVIK_Battlehub.RTHandles;
using SELVEVIK.VirtualRooms;
using UnityEngine;

namespace SELVEVIK.RuntimeManagment.Managers
{
    /// <summary>
    /// Serializable copy of one transform state; objects are referenced by GameobjectGUID and
    /// vectors by SerializedVector3.
    /// </summary>
    public class RecordTransformStateDataFrame
    {
        public string target;
        public SerializedVector3 position;
        public SerializedVector3 rotation;
        public SerializedVector3 scale;
        public string parent;
        /// <summary>
        /// -1 is the value left when no sibling index is copied in.
        /// </summary>
        public int siblingIndex = -1;

        /// <summary>
        /// Both target and parent must carry an InteractableObject, since their GUIDs come from its
        /// ObjectData.
        /// </summary>
        public static RecordTransformStateDataFrame Copy(BaseHandle.TransformState data)
        {
            return new RecordTransformStateDataFrame
            {
                target = data.target.GetComponent<InteractableObject>().ObjectData.GameobjectGUID,
                parent = data.parent.GetComponent<InteractableObject>().ObjectData.GameobjectGUID,
                position = new SerializedVector3(data.position),
                rotation = new SerializedVector3(data.rotation.eulerAngles),
                scale = new SerializedVector3(data.scale),
                siblingIndex = data.siblingIndex
            };
        }

        /// <summary>
        /// Resolves target and parent by GUID through VirtualRoomManager.IdToObjectHolder, so both
        /// ids must resolve to existing objects when this runs.
        /// </summary>
        public static BaseHandle.TransformState Copy(RecordTransformStateDataFrame df)
        {
            return new BaseHandle.TransformState
            {
                target = VirtualRoomManager.IdToObjectHolder(df.target).GameObjectRef.transform,
                parent = VirtualRoomManager.IdToObjectHolder(df.parent).GameObjectRef.transform,
                position = df.position.getVector(),
                rotation = Quaternion.Euler(df.rotation.getVector()),
                scale = df.scale.getVector(),
                siblingIndex = df.siblingIndex,
            };
        }
    }
    public class RecordTransformsData
    {
        /// <summary>
        /// The callbacks are kept in memory only; data read back from JSON has no callbacks, and
        /// the ?.Invoke calls in the command then skip them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Action onRedo;
        [Newtonsoft.Json.JsonIgnore]
        public Action onUndo;
        public List<RecordTransformStateDataFrame> previousTransforms;
        public List<RecordTransformStateDataFrame> currentTransforms;
        public bool isPartsMoved;
        /// <summary>
        /// Each list is converted element by element in order, so frames keep their positions in
        /// previousTransforms and currentTransforms.
        /// </summary>
        public static RecordTransformsData Copy(SELVEVIK_Battlehub.RTHandles.BaseHandle.UndoRedoData data)
        {
            return new RecordTransformsData
            {
                onRedo = data.onRedo,
                onUndo = data.onUndo,
                previousTransforms = data.previousTransforms.Select(RecordTransformStateDataFrame.Copy).ToList(),
                currentTransforms = data.currentTransforms.Select(RecordTransformStateDataFrame.Copy).ToList()
            };
        }
        public static SELVEVIK_Battlehub.RTHandles.BaseHandle.UndoRedoData Copy(RecordTransformsData data)
        {
            return new SELVEVIK_Battlehub.RTHandles.BaseHandle.UndoRedoData
            {
                onRedo = data.onRedo,
                onUndo = data.onUndo,
                previousTransforms = data.previousTransforms.Select(RecordTransformStateDataFrame.Copy).ToList(),
                currentTransforms = data.currentTransforms.Select(RecordTransformStateDataFrame.Copy).ToList()
            };
        }
    }
    public class RecordTransformsCommand : URBaseCommand
    {
        private RecordTransformsData data;
        private BaseHandle.UndoRedoData URdata;
        private bool isPartsMoved;
        /// <summary>
        /// Assigned only inside the callback passed to Do below; if that never runs, the field
        /// stays null and the ?.Invoke in InvokeRecordTransformUndoRedo skips the event.
        /// </summary>
        private Frontline.ScriptableData.Events.ScriptableEventInvoker<GameObject> recordTransformUndoRedoEvent;
        
        public RecordTransformsCommand(BaseHandle.UndoRedoData data)
        {
            this.URdata = data;
            // Snapshot of the moved flag before this edit; Undo writes it back, while Do always
            // sets it to true.
            isPartsMoved = SceneRefs.instance.IsPartsMoved.Value;
            Frontline.ScriptableData.GlobalScriptableData.GetScriptableEventInvoker<GameObject>("Record Transform Undo Redo Event").Do(invoker => this.recordTransformUndoRedoEvent = invoker);
        }

        public override void Do()
        {
            SceneRefs.instance.IsPartsMoved.Value = true;
            // Transforms are applied before the callback and the events, so listeners see the
            // final placement.
            SetTransforms(URdata.currentTransforms);
            URdata.onRedo?.Invoke();
            URdata.currentTransforms.ForEach(InvokeRecordTransformUndoRedo);
        }

        public override void Undo()
        {
            SceneRefs.instance.IsPartsMoved.Value = isPartsMoved;
            SetTransforms(URdata.previousTransforms);
            URdata.onUndo?.Invoke();
            // Only Undo refreshes the gizmo tool selection, after the undo callback has run.
            ShowInPartsListManager.instance.UpdateGizmosToolsSelection();
            URdata.previousTransforms.ForEach(InvokeRecordTransformUndoRedo);
        }

        private void InvokeRecordTransformUndoRedo(BaseHandle.TransformState targetTransform)
        {
            // Only targets with an ObjectsController that controls at least one object raise the
            // event, and only its first controlled object is passed.
            if (!targetTransform.target.TryGetComponent(out ObjectsController controller)
                || controller.controlledObjects.Count() <= 0)
                return;
            
            recordTransformUndoRedoEvent?.Invoke(controller.controlledObjects.First());
        }

        private void SetTransforms(List<BaseHandle.TransformState> list)
        {
            foreach (var targetTransform in list)
            {
                var target = targetTransform.target;
                var parent = targetTransform.parent;
                // Entries whose target no longer exists are skipped.
                if (target == null) continue;
                
                // Reparenting and sibling order come first so the local position, rotation and
                // scale below are taken relative to the new parent; the world pose kept by the
                // parent assignment is then overwritten.
                target.transform.parent = parent.transform;
                target.transform.SetSiblingIndex(targetTransform.siblingIndex); 
                target.transform.localPosition = targetTransform.position;
                target.transform.localRotation = targetTransform.rotation;
                target.transform.localScale = targetTransform.scale;
            }
        }
    }
}
