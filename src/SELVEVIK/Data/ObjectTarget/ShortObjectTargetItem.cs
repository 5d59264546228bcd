using System;

namespace SELVEVIK.Data.ObjectTarget
{
    /// <summary>
    /// Lightweight id and name pair for listings; unlike ObjectTargetItem no id is generated here.
    /// </summary>
    [Serializable]
    public class ShortObjectTargetItem
    {
        public string ObjectTargetItemId;
        /// <summary>
        /// Title name of the object target suitable for publication
        /// </summary>
        public string ObjectTargetName;
    }
}
