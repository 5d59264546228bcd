/*
 * Abstract asset service whose one operation, LocateSelection, implementations define.
 */
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class SelectionIntegrationService : ScriptableObject
    {
        public abstract void LocateSelection();
    }
}
