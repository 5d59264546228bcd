using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    /// <summary>
    /// The badge shown while list items are dragged: how many are dragged and the first one's name.
    /// ProjectFileManager fills and shows it on drag and hides it on drop.
    /// </summary>
    public class DragObjectUi : MonoBehaviour
    {
        public Text Counter;
        public Text FileName;
    }
}
