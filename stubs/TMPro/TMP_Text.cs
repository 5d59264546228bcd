// Stand-in for TextMesh Pro (TMPro.TMP_Text, TextMeshProUGUI, TextMeshPro): holds its text and
// settings; nothing is drawn. Its layout is plain: rich-text tags are stripped (a <br> breaks the
// line), each character is fontSize x 0.5 wide and each line fontSize high, set from the top left of
// the rectangle and wrapped at spaces to its width. textInfo, the preferred and rendered sizes and
// TMP_TextUtilities answer from that layout.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableWordWrapping = true;

        [NonSerialized] private TMP_TextInfo m_textInfo;
        [NonSerialized] private string m_layoutKey;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value)
                {
                    return;
                }
                m_text = value ?? string.Empty;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public float fontSizeMin { get; set; } = 18f;

        public float fontSizeMax { get; set; } = 72f;

        public bool enableAutoSizing { get; set; }

        public FontStyles fontStyle
        {
            get { return m_fontStyle; }
            set { m_fontStyle = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }

        public float characterSpacing { get; set; }

        public int maxVisibleCharacters { get; set; } = 99999;

        public int maxVisibleLines { get; set; } = 99999;

        /// <summary>The layout of the current text, worked out again when the text, size or rectangle changed.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                Rect area = LayoutArea;
                string key = string.Join("|", m_text, m_fontSize, area.xMin, area.yMax, area.width, m_isRichText, m_enableWordWrapping);
                if (m_textInfo == null || key != m_layoutKey)
                {
                    m_textInfo = BuildTextInfo(m_text, area, m_enableWordWrapping ? area.width : 0f);
                    m_layoutKey = key;
                }
                return m_textInfo;
            }
        }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            m_textInfo = null;
        }

        public virtual float preferredWidth => Measure(m_text, 0f).x;

        public virtual float preferredHeight => Measure(m_text, LayoutArea.width).y;

        public virtual float minWidth => 0f;

        public virtual float minHeight => 0f;

        public virtual float flexibleWidth => -1f;

        public virtual float flexibleHeight => -1f;

        public virtual int layoutPriority => 0;

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        /// <summary>The size of the text wrapped at the given width.</summary>
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            return Measure(text, width);
        }

        /// <summary>The size of the box around the visible characters.</summary>
        public Vector2 GetRenderedValues()
        {
            TMP_TextInfo info = textInfo;
            bool any = false;
            float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
            for (int i = 0; i < info.characterCount; i++)
            {
                TMP_CharacterInfo c = info.characterInfo[i];
                if (char.IsWhiteSpace(c.character))
                {
                    continue;
                }
                xMin = any ? Mathf.Min(xMin, c.bottomLeft.x) : c.bottomLeft.x;
                yMin = any ? Mathf.Min(yMin, c.bottomLeft.y) : c.bottomLeft.y;
                xMax = any ? Mathf.Max(xMax, c.topRight.x) : c.topRight.x;
                yMax = any ? Mathf.Max(yMax, c.topRight.y) : c.topRight.y;
                any = true;
            }
            return new Vector2(xMax - xMin, yMax - yMin);
        }

        /// <summary>Widest line (characters x fontSize x 0.5) and lines x fontSize, wrapped at wrapWidth (0: no wrap).</summary>
        private Vector2 Measure(string text, float wrapWidth)
        {
            TMP_TextInfo info = BuildTextInfo(text ?? string.Empty, new Rect(0f, 0f, wrapWidth, 0f), m_enableWordWrapping ? wrapWidth : 0f);
            float widest = 0f;
            for (int i = 0; i < info.lineCount; i++)
            {
                widest = Mathf.Max(widest, info.lineInfo[i].width);
            }
            return new Vector2(widest, info.lineCount * m_fontSize);
        }

        /// <summary>The text's rectangle (empty without a RectTransform).</summary>
        private Rect LayoutArea
        {
            get
            {
                RectTransform rt = rectTransform;
                return rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        private TMP_TextInfo BuildTextInfo(string source, Rect area, float wrapWidth)
        {
            var chars = new List<TMP_CharacterInfo>();
            var links = new List<TMP_LinkInfo>();
            Parse(source, chars, links);

            // Lines: [first, last] parsed characters; a line break ends its line, a full line breaks
            // after its last space (or before the character that does not fit).
            float advance = m_fontSize * 0.5f;
            int maxColumns = wrapWidth > 0f && advance > 0f ? Math.Max(1, (int)(wrapWidth / advance)) : int.MaxValue;
            var lines = new List<int[]>();
            int start = 0;
            int lastSpace = -1;
            int column = 0;
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i].character;
                if (c == '\n')
                {
                    lines.Add(new[] { start, i });
                    start = i + 1;
                    column = 0;
                    lastSpace = -1;
                    continue;
                }
                if (column >= maxColumns && c != ' ')
                {
                    if (lastSpace >= start)
                    {
                        lines.Add(new[] { start, lastSpace });
                        start = lastSpace + 1;
                    }
                    else
                    {
                        lines.Add(new[] { start, i - 1 });
                        start = i;
                    }
                    column = i - start;
                    lastSpace = -1;
                }
                if (c == ' ')
                {
                    lastSpace = i;
                }
                column++;
            }
            if (start < chars.Count)
            {
                lines.Add(new[] { start, chars.Count - 1 });
            }

            var info = new TMP_TextInfo { lineInfo = new TMP_LineInfo[lines.Count] };
            for (int l = 0; l < lines.Count; l++)
            {
                int first = lines[l][0];
                int last = lines[l][1];
                float top = area.yMax - l * m_fontSize;
                for (int i = first; i <= last; i++)
                {
                    TMP_CharacterInfo c = chars[i];
                    float x = area.xMin + (i - first) * advance;
                    c.lineNumber = l;
                    c.bottomLeft = new Vector3(x, top - m_fontSize, 0f);
                    c.topRight = new Vector3(x + advance, top, 0f);
                    chars[i] = c;
                }
                int shown = last - first + 1;
                while (shown > 0 && char.IsWhiteSpace(chars[first + shown - 1].character))
                {
                    shown--;
                }
                info.lineInfo[l] = new TMP_LineInfo
                {
                    firstCharacterIndex = first,
                    lastCharacterIndex = last,
                    characterCount = last - first + 1,
                    width = shown * advance
                };
            }

            info.characterInfo = chars.ToArray();
            info.characterCount = chars.Count;
            info.lineCount = lines.Count;
            info.linkInfo = links.ToArray();
            info.linkCount = links.Count;
            return info;
        }

        /// <summary>Strips the rich-text tags (a &lt;br&gt; becomes a line break) and collects the links.</summary>
        private void Parse(string source, List<TMP_CharacterInfo> chars, List<TMP_LinkInfo> links)
        {
            int linkStart = -1;
            string linkId = null;
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                if (m_isRichText && c == '<')
                {
                    int close = source.IndexOf('>', i + 1);
                    int nextOpen = source.IndexOf('<', i + 1);
                    if (close > i + 1 && (nextOpen == -1 || nextOpen > close))
                    {
                        string tag = source.Substring(i + 1, close - i - 1);
                        if (char.IsLetter(tag[0]) || tag[0] == '/' || tag[0] == '#')
                        {
                            string name = tag.ToLowerInvariant();
                            if (name == "br")
                            {
                                chars.Add(new TMP_CharacterInfo { character = '\n', index = i });
                            }
                            else if (name.StartsWith("link="))
                            {
                                linkId = tag.Substring(5).Trim('"', '\'');
                                linkStart = chars.Count;
                            }
                            else if (name == "/link" && linkId != null)
                            {
                                links.Add(new TMP_LinkInfo { linkId = linkId, linkTextfirstCharacterIndex = linkStart, linkTextLength = chars.Count - linkStart });
                                linkId = null;
                            }
                            i = close;
                            continue;
                        }
                    }
                }
                chars.Add(new TMP_CharacterInfo { character = c, index = i });
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class TextMeshPro : TMP_Text
    {
    }

    /// <summary>The caret graphic of an input field.</summary>
    public class TMP_SelectionCaret : MaskableGraphic
    {
    }
}
