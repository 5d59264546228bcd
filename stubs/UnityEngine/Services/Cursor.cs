// Stand-in for the Unity engine (UnityEngine.Cursor, GUIUtility.systemCopyBuffer): the mouse cursor's
// state and the clipboard, kept in memory; nothing is shown.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public partial class GUIUtility
    {
        private static string copyBuffer = "";

        /// <summary>The clipboard, this program's own.</summary>
        public static string systemCopyBuffer
        {
            get => copyBuffer;
            set => copyBuffer = value ?? "";
        }
    }
}
