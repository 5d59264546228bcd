/*
 * Replaces "<link>" placeholders in a string, in order, with entries from a list of LinkData. Each
 * LinkData can be built implicitly from a tuple of id and text, optionally with a theme color or a
 * raw color tag. A global boolean setting, looked up and then cached, decides whether a
 * placeholder becomes a colored rich-text link or just the link text.
 */
using System.Collections.Generic;
using UnityEngine;
using Frontline.ScriptableData.Variables;
using Frontline.ScriptableData;
using System;

public static class UIStringUtils
{
    public struct LinkData
    {
        public string LinkId;
        public string LinkText;
        public string LinkColor;

        /// <summary>
        /// The two-element form takes the theme's link color.
        /// </summary>
        public static implicit operator LinkData((string linkId, string linkText) tuple)
        {
            return new LinkData()
            {
                LinkId = tuple.linkId,
                LinkText = tuple.linkText,
                LinkColor = UIThemeManager.GetContentHtmlColor(ContentColor.Link)
            };
        }

        public static implicit operator LinkData((string linkId, string linkText, ContentColor linkTextColor) tuple)
        {
            return new LinkData()
            {
                LinkId = tuple.linkId,
                LinkText = tuple.linkText,
                LinkColor = UIThemeManager.GetContentHtmlColor(tuple.linkTextColor)
            };
        }

        /// <summary>
        /// The color is written between angle brackets and closed by &lt;/color&gt;, so it must be
        /// the inside of an opening color tag.
        /// </summary>
        public static implicit operator LinkData((string linkId, string linkText, string linkColor) tuple)
        {
            return new LinkData()
            {
                LinkId = tuple.linkId,
                LinkText = tuple.linkText,
                LinkColor = tuple.linkColor
            };
        }
    }

    private const string linkTag = "<link>";
    /// <summary>
    /// Must equal the length of linkTag, since Remove uses it to cut out the placeholder.
    /// </summary>
    private const int linkTagLength = 6;
    private static ScriptableVariable<bool> supportExternalLinks;

    private static bool SupportExternalLinks => ValidateSupportExternalLinks() && supportExternalLinks.Value;

    public static string AddLinks(this string text, params LinkData[] links)
    {
        // Each link takes the first remaining placeholder, so links match placeholders by
        // position; surplus links log an error and stop the loop, while surplus placeholders stay
        // in the text.
        foreach (LinkData item in links)
        {
            if (!GetLinkTagIndex(text, out int index))
            {
                break;
            }

            text = AddLinkToTextAtIndex(text, index, item);
        }

        return text;
    }

    private static string AddLinkToTextAtIndex(string text, int index, LinkData data)
    {
        if (SupportExternalLinks)
        {
            return text
            .Remove(index, linkTagLength)
            .Insert(index, $"<link={data.LinkId}><{data.LinkColor}>{data.LinkText}</color></link>");
        }

        return text
            .Remove(index, linkTagLength)
            .Insert(index, $"{data.LinkText}");
    }

    private static bool GetLinkTagIndex(string text, out int index)
    {
        index = text.IndexOf(linkTag, StringComparison.Ordinal);

        if (index == -1)
        {
            Debug.LogError($"No <link> tag found in the text. That means the number of links is not equal to the number of <link> tags.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The lookup writes straight into the static field, so once that field is non-null, later
    /// checks skip the lookup.
    /// </summary>
    private static bool ValidateSupportExternalLinks()
    {
        if (supportExternalLinks != null)
        {
            return true;
        }

        return GlobalScriptableData.TryToGetScriptableVariable<bool>("Support External Links", out supportExternalLinks);
    }
}
