/*
 * Abstract asset service that records ObjectTargetItem entries, reverts the most recent one, and
 * can be reset.
 */
using SELVEVIK.Data.ObjectTarget;
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class ObjectTargetHistoryService : ScriptableObject
    {
        public abstract void RecordObjectTargetItem(ObjectTargetItem objectTargetItem);

        public abstract void RevertLastObjectTarget();


        public abstract void ResetService();

    }
}
