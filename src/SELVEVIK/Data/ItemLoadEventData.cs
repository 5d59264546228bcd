/*
 * Reports an item's load status text, progress value and name.
 */
namespace SELVEVIK.Data
{
    public class ItemLoadEventData
    {
        public string Status;
        public float Progress;
        public string ItemName;
    }
}
