// Stand-in for Unity's text generation (UnityEngine.TextGenerator, TextGenerationSettings): measures
// a legacy UI text plainly: each character fontSize x 0.5 wide, each line fontSize x lineSpacing
// high, wrapped at the width of the extents.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public Vector2 generationExtents;
    }

    public class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int longest = 0;
            foreach (string line in Plain(str, settings).Split('\n'))
            {
                longest = Mathf.Max(longest, line.Length);
            }
            return longest * settings.fontSize * 0.5f;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float advance = settings.fontSize * 0.5f;
            float width = settings.generationExtents.x;
            int lines = 0;
            foreach (string line in Plain(str, settings).Split('\n'))
            {
                lines += width > 0f && advance > 0f ? Mathf.Max(1, Mathf.CeilToInt(line.Length * advance / width)) : 1;
            }
            return lines * settings.fontSize * settings.lineSpacing;
        }

        private static string Plain(string str, TextGenerationSettings settings)
        {
            str = str ?? string.Empty;
            return settings.richText ? System.Text.RegularExpressions.Regex.Replace(str, "<[/a-zA-Z#][^<>]*>", "") : str;
        }
    }
}
