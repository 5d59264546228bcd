// Stand-in for the Unity engine's 3D text component (UnityEngine.TextMesh): it holds its text and
// settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }
}
