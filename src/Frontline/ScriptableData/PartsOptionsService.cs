/*
 * Abstract asset service that reads PartOptionData by part GUID and stores PartOptionData back.
 */
using SELVEVIK.Data;
using UnityEngine;

namespace Frontline.ScriptableData
{
    public abstract class PartsOptionsService : ScriptableObject
    {
        public abstract PartOptionData GetPartOptionData(string partGuid);
        public abstract void SetPartOptionData(PartOptionData partOptionData);
    }
}
