// Stand-in for the Unity engine (UnityEngine.TextEditor): the IMGUI text editor's text and selection,
// which the project uses only as a way to the clipboard (GUIUtility.systemCopyBuffer).
namespace UnityEngine
{
    public class TextEditor
    {
        public string text = "";

        private int selectStart;
        private int selectEnd;

        public string SelectedText
        {
            get
            {
                int start = Mathf.Clamp(Mathf.Min(selectStart, selectEnd), 0, text.Length);
                int end = Mathf.Clamp(Mathf.Max(selectStart, selectEnd), 0, text.Length);
                return text.Substring(start, end - start);
            }
        }

        public void SelectAll()
        {
            selectStart = 0;
            selectEnd = text.Length;
        }

        /// <summary>Copies the selection to the clipboard; nothing selected copies nothing.</summary>
        public void Copy()
        {
            if (selectStart != selectEnd)
            {
                GUIUtility.systemCopyBuffer = SelectedText;
            }
        }
    }
}
