/*
 * Records the previous and current Page of a page switch.
 */
using System;

namespace SELVEVIK.Data
{
    [Serializable]
    public class SwitchPageData
    {
        public Page PreviousPage;
        public Page CurrentPage;
    }
}
