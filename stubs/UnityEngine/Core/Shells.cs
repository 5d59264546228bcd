// Stand-in for the Unity engine (UnityEngine): the core object types. Each class is partial: its
// members stand in the files beside this one, one file per subject.
namespace UnityEngine
{
    public partial class Object { }
    public partial class GameObject : Object { }
    public partial class Component : Object { }
    public partial class Transform : Component { }
    public partial class RectTransform : Transform { }
    public partial class Behaviour : Component { }
    public partial class MonoBehaviour : Behaviour { }
    public partial class ScriptableObject : Object { }
}
