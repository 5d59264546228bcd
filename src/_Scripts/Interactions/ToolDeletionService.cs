/*
 * Abstract ScriptableObject contract for tool deletion: Init takes a predicate over MovedByPivot,
 * DeInit is its counterpart, and DeleteItemFromMediaLibrary acts on an InteractableObject.
 */
using System;
using SELVEVIK.Tools;
using UnityEngine;

namespace _Scripts.Interactions
{
    public abstract class ToolDeletionService : ScriptableObject
    {
        public abstract void Init(Func<MovedByPivot, bool> canDelete);

        public abstract void DeInit();

        public abstract void DeleteItemFromMediaLibrary(InteractableObject tool);
    }
}
