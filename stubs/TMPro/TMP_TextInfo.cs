// Stand-in for TextMesh Pro (TMPro): what a text's layout holds (characters, lines, links), filled
// by TMP_Text from a plain layout of its parsed text.
using UnityEngine;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int characterCount;
        public int lineCount;
        public int linkCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    /// <summary>One parsed character: its place in the source text and its box in the text's local space.</summary>
    public struct TMP_CharacterInfo
    {
        public char character;
        public int index;
        public int lineNumber;
        public Vector3 bottomLeft;
        public Vector3 topRight;
    }

    /// <summary>One laid-out line: its first and last (inclusive) parsed characters.</summary>
    public struct TMP_LineInfo
    {
        public int characterCount;
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float width;
    }

    /// <summary>A &lt;link="id"&gt;text&lt;/link&gt; of the text; the character indexes are of the parsed text.</summary>
    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        internal string linkId;

        public string GetLinkID()
        {
            return linkId ?? string.Empty;
        }
    }
}
