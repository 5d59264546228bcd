// Stand-in for the Unity engine (UnityEngine.EventSystems.PointerInputModule): the pointer ids the
// mouse buttons raise their events under (a touch's id is its finger id, 0 and up). No module
// reads input here: the tests raise the pointer events.
namespace UnityEngine.EventSystems
{
    public abstract class PointerInputModule : UIBehaviour
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
    }
}
