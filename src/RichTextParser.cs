/*
 * Converts HTML-like text into TextMeshPro rich text. UpdateText calls ProcessText. ProcessText
 * stores the input as OriginalText, rewrites font-size spans, strips unknown tags, and walks the
 * list tags found in OriginalText in position order to insert numbers or bullets after each <li>.
 * It then turns color spans into <color> tags through SpanColorReplacer and applies the
 * ReplacedText entries in order. The result goes to OnTextChangedIsEmpty listeners. With
 * CheckOnUpdate set, Update reprocesses whenever TextRef.text differs from OriginalText, and a
 * component with IsStatic set takes over the static Instance each frame.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

#pragma warning disable 1591
[Serializable]
public class ReplacedText
{
    /// <summary>
    /// ProcessText replaces Key with ReKey, as a regular expression when regex is set and as
    /// literal text otherwise; RemoveUnknownTags also keeps Key as a known tag.
    /// </summary>
    public string Key;
    public string ReKey;
    public bool regex;
}

[ExecuteInEditMode]
public class RichTextParser : MonoBehaviour 
{
    public static RichTextParser Instance;
    public bool IsStatic = false;
    public TextMeshProUGUI TextRef;
    [TextArea(0, 10)]
    public string OriginalText = "";
    public UnityEventString OnTextChangedIsEmpty;
    public List<ReplacedText> ReplacedText;
    public bool CheckOnUpdate;
    
    void Start()
    {
        if (!TextRef)
        {
            TextRef = GetComponent<TextMeshProUGUI>();
        }
    }

    void Update()
    {
        if (IsStatic && Instance != this)
        {
            Instance = this;
        }

        if (!TextRef)
        {
            return;
        }

        // OriginalText is set only by ProcessText, so this compares the current text with the last
        // input that was processed.
        if (OriginalText != TextRef.text && CheckOnUpdate)
        {
            UpdateText(TextRef.text);
        }
    }

    /// <summary>
    /// Cuts str to sz characters. If the cut ends inside a tag (a '&lt;' after the last '&gt;' that
    /// the full string closes later), it cuts before that '&lt;'. Example: "ab&lt;b&gt;cd" with sz
    /// 4 gives "ab&lt;b" and then "ab". When sz is 0 or less, or the string is not longer than sz,
    /// it is returned unchanged.
    /// </summary>
    public string trimTextToSize(string str, int sz)
    {
        string txt = str;
        if(sz>0 && str.Length > sz)
        {
            txt = str.Substring(0, sz);
            int lastTagIdx = txt.LastIndexOf("<");
            if(lastTagIdx > txt.LastIndexOf(">") && str.IndexOf(">", lastTagIdx)>lastTagIdx)
            {
                txt = str.Substring(0, lastTagIdx);
            }
        }
        return txt;
    }

    public List<BulletsAndLists> ListAndBullets = new List<BulletsAndLists>();
    public string ProcessText(string t)
    {
        OriginalText = t;
        string newText = OriginalText.FixSizeTags().RemoveUnknownTags(ReplacedText); ;
        ListAndBullets.Clear();
        
        // Tags are found in OriginalText, so their locations serve only to order them; insertion
        // points are searched again in newText, which tag stripping has already changed.
        FindAllOccurrences("<ul>");
        FindAllOccurrences("</ul>");
        FindAllOccurrences("<ol>");
        FindAllOccurrences("</ol>");
        FindAllOccurrences("<li>");
        FindAllOccurrences("</li>");


        // OrderBy is stable, and no two of these tags can start at the same index.
        ListAndBullets = ListAndBullets.OrderBy((lists => lists.Location)).ToList<BulletsAndLists>();

        int olCount = 0;
        // The count of each enclosing list, put back when a nested list closes.
        Stack<int> olCounts = new Stack<int>();
        List<string> Tags = new List<string>();
        // Index in newText just past the last inserted marker, so each search finds the next <li>
        // rather than one that is already numbered.
        int StartSkip = 0;


        foreach(var tag in ListAndBullets)
        {
            switch (tag.Key)
            {
                case "<ul>":
                    // The ordered-list counter resets on any opening list and the outer count is
                    // kept, so the outer numbering resumes when a nested list closes.
                    olCounts.Push(olCount);
                    olCount = 0;
                    Tags.Add("<ul>");
                    break;
                case "</ul>":
                    // A closing tag pops only when it matches the innermost open list; mismatched
                    // closers are ignored.
                    if (Tags.Count > 0 && Tags[Tags.Count - 1] == "<ul>")
                    {
                        Tags.RemoveAt(Tags.Count - 1);
                        olCount = olCounts.Pop();
                    }
                    break;

                case "<ol>":
                    olCounts.Push(olCount);
                    olCount = 0;
                    Tags.Add("<ol>");
                    break;
                case "</ol>":
                    if (Tags.Count > 0 && Tags[Tags.Count - 1] == "<ol>")
                    {
                        Tags.RemoveAt(Tags.Count - 1);
                        olCount = olCounts.Pop();
                    }
                    break;
                case "<li>":
                    // check if any tag is open
                    if (Tags.Count > 0)
                    {
                        if (Tags[Tags.Count - 1] == "<ol>")
                        {
                            olCount++;
                            // Example: in "<ol><li>a</li><li>b</li></ol>" the first <li> is at 4,
                            // so "1. " goes in at 8 and StartSkip becomes 4 + 4 + 1 + 2 = 11,
                            // which passes that <li>.
                            var beforeQuote = newText.IndexOf("<li>", StartSkip);
                            newText = newText.Insert(beforeQuote + 4, olCount.ToString() + ". ");
                            StartSkip = beforeQuote + 4 + olCount.ToString().Length + 2;
                        }
                        else
                        {
                            var beforeQuote = newText.IndexOf("<li>", StartSkip);
                            // The bullet and its space are two characters, which the StartSkip
                            // step accounts for.
                            newText = newText.Insert(beforeQuote + 4, "\u2022 ");
                            StartSkip = beforeQuote + 4 + 2;
                        }
                    }

                    break;

            }

        }


        
        newText = new SpanColorReplacer().Replace(newText);

        // Entries are applied in list order, each one to the result of the one before.
        newText = ReplacedText.Aggregate(newText, (current, r) => 
            r.regex ? Regex.Replace(current, r.Key, r.ReKey) : current.Replace(r.Key, r.ReKey)
        );

        // The list is emptied again so that no tag positions are kept between calls.
        ListAndBullets.Clear();
        return newText;
    }

    /// <summary>
    /// Adds every ordinal occurrence of textTag in OriginalText with its start index. The search
    /// resumes two characters past each match start, and none of these tags can occur again that
    /// close.
    /// </summary>
    private void FindAllOccurrences(string textTag)
    {
        int index = -1;
        while ((index = OriginalText.IndexOf(textTag, index + 1, StringComparison.Ordinal)) != -1)
        {
            ListAndBullets.Add(new BulletsAndLists(textTag, index));
            index++;
        }
    }

    /// <summary>
    /// Scans the characters outside tags. It returns true at the first code unit in the open ranges
    /// 1425–1524 or 64285–64335, and false at the first character strictly between 'a' and 'z' or
    /// between 'A' and 'Z', or when neither is found.
    /// </summary>
    private bool isRTLStart(string str)
    {
        bool isRtl = false;
        bool insideTag = false;
        foreach (char c in str)
        {
            if (c == '<')
            {
                insideTag = true;
            }
            else if (c == '>')
            {
                insideTag = false;
            }

            if (!insideTag)
            {
                if ((c > 1425 && c < 1524) || (c > 64285 && c < 64335))
                {
                    isRtl = true;
                    break;
                }

                if ((c > 'a' && c < 'z') || (c > 'A' && c < 'Z'))
                {
                    break;
                }
            }
        }

        return isRtl;
    }

    public void UpdateText(string t)
    {
        isRTLStart(t);
        string processedText = ProcessText(t);
        // Listeners receive the processed text whether or not it is empty.
        OnTextChangedIsEmpty.Invoke(processedText);
    }

    /// <summary>
    /// Splits the text into span openers, span closers and the text between them. It changes each
    /// color span of one exact form into &lt;color=...&gt; and its matching closer into
    /// &lt;/color&gt;, then joins the pieces back into one string.
    /// </summary>
    class SpanColorReplacer
    {
        private string text;
        private List<SpanInfo> spansInfo = new List<SpanInfo>();

        public string Replace(string text)
        {
            this.text = text;

            spansInfo.Clear();
            AddSpans();
            AddClosers();
            spansInfo = spansInfo.OrderBy(item => item.startIdx).ToList();
            AddWordsBetweenSpans();
            ReplaceColorSpans();
            string fullText = GetFullText();
            Console.WriteLine(fullText == text);
            return fullText;
        }

        private void ReplaceColorSpans()
        {
            foreach (var curr in spansInfo)
            {
                if (!curr.isText && !curr.isClosing)
                {
                    if (curr.ReplaceColor())
                    {
                        var other = FindClosing(curr); 
                        if (other != null)
                        {
                            other.ReplaceColorClose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks forward from the opener, counting +1 for each opener and -1 for each closer, and
        /// returns the first item where the count reaches 0. Example: open, text, open, close,
        /// close gives 1, 1, 2, 1, 0, so the last closer is returned. The result is null if the
        /// count never returns to 0.
        /// </summary>
        private SpanInfo FindClosing(SpanInfo span)
        {
            SpanInfo ret = null;

            var idx = spansInfo.IndexOf(span);
            int count = 0;
            for (var i = idx; i < spansInfo.Count; i++)
            {
                if (!spansInfo[i].isText)
                {
                    count += spansInfo[i].isClosing ? -1 : 1;
                }
                
                if (count == 0)
                {
                    return spansInfo[i];   
                }
            }

            return ret;
        }
        private string GetFullText() 
        {
            string buzz = "";
            foreach (var item in spansInfo)
            {
                buzz += item.str;
            }

            return buzz;
        }
        private void AddSpans()
        {
            foreach (Match match in Regex.Matches(text, "<span[^>]*>", RegexOptions.IgnoreCase))
            {
                spansInfo.Add(new SpanInfo { startIdx = match.Index, str = match.Value, isClosing = false, isText = false });
            }
        }

        private void AddClosers()
        {
            foreach (Match match in Regex.Matches(text, "</span[^>]*>", RegexOptions.IgnoreCase))
            {
                spansInfo.Add(new SpanInfo { startIdx = match.Index, str = match.Value, isClosing = true, isText = false });
            }
        }

        /// <summary>
        /// Requires spansInfo sorted by startIdx. Each gap before a tag becomes a text item, so
        /// joining the items gives back the input when nothing is replaced.
        /// </summary>
        private void AddWordsBetweenSpans()
        {
            int idx = 0;
            List<SpanInfo> allItems = new List<SpanInfo>();
            foreach (var currentItem in spansInfo)
            {
                if (idx < currentItem.startIdx)
                {
                    string w = text.Substring(idx, currentItem.startIdx - idx);
                    allItems.Add(new SpanInfo { startIdx = idx, str = w, isClosing = false, isText = true });
                }
                allItems.Add(currentItem);
                idx = currentItem.EndIdx;
            }

            // The text after the last span, down to its last character.
            if(idx < text.Length)
            {
                string w = text.Substring(idx, text.Length-idx);
                allItems.Add(new SpanInfo { startIdx = idx, str = w, isClosing = false, isText = true });
            }
            spansInfo.Clear();
            foreach(var item in allItems)
            {
                spansInfo.Add(item);
            }
            
        }

        class SpanInfo
        {
            public int startIdx;
            public string str;
            public bool isClosing;
            public bool isText;

            public bool ReplaceColor()
            {
                var color = GetColor();
                if (color != null)
                {
                    str = $"<color={color}>";
                    return true;
                }

                return false;
            }
            public string GetColor()
            {
                string ret = null;
                // The whole tag must read exactly <span style="color: then #, six characters, and
                // ;">. Any other spacing or attribute leaves the span unchanged.
                var m = Regex.Match(str, @"^<span style=""color: (#......);"">$");
                if (m.Success && m.Groups.Count > 1)
                {
                    ret = m.Groups[1].Value;
                }

                return ret;
            }
            /// <summary>
            /// AddWordsBetweenSpans uses this to move past each tag to where the next text begins.
            /// </summary>
            public int EndIdx { get => startIdx + str.Length; }

            public void ReplaceColorClose()
            {
                str = $"</color>";
            }

        }
    }
}
