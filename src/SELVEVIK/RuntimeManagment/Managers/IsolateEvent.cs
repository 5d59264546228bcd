/*
 * A serializable Unity event whose listeners receive an ExtractTool and a bool.
 */
using UnityEngine.Events;

namespace SELVEVIK.RuntimeManagment.Managers
{
    [System.Serializable]
    public class IsolateEvent : UnityEvent<ExtractTool, bool>{
        
    }
}
