// Stand-in for Battlehub's Runtime Editor (SELVEVIK_Battlehub.RTHandles): the transform handles'
// events and undo records the project listens to and replays, and the scene component that deselects.
// No handle is drawn or dragged here, so nothing raises them. Not the real library.
using System;
using System.Collections.Generic;
using SELVEVIK_Battlehub.RTCommon;
using UnityEngine;
using UnityEngine.Events;

namespace SELVEVIK_Battlehub.RTHandles
{
    public class BaseHandle : MonoBehaviour
    {
        /// <summary>A transform's state before or after a handle moved it.</summary>
        public class TransformState
        {
            public Transform target;
            public Transform parent;
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;
            public int siblingIndex;
        }

        /// <summary>What a handle move changed, with how to redo and undo it.</summary>
        public class UndoRedoData
        {
            public Action onRedo;
            public Action onUndo;
            public List<TransformState> previousTransforms;
            public List<TransformState> currentTransforms;
        }

        /// <summary>Raised with the undo record of each finished handle move.</summary>
        public static event Action<UndoRedoData> OnStateChanged;

        public UnityEvent ActualBeginDrag = new UnityEvent();

        public BaseHandleUnityEvent Drop = new BaseHandleUnityEvent();
    }

    [Serializable]
    public class BaseHandleUnityEvent : UnityEvent<BaseHandle>
    {
    }

    public class PositionHandle : BaseHandle
    {
    }

    public class RotationHandle : BaseHandle
    {
    }

    /// <summary>The scene component of the runtime editor.</summary>
    public class RuntimeSceneComponent : MonoBehaviour
    {
        /// <summary>Clears the selection.</summary>
        public void DeSelect() => RTEBase.Select(null);
    }
}
