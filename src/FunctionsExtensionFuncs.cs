using System;
using SELVEVIK.Tools;
using UnityEngine;

/// <summary>
/// The helpers of SELVEVIK.Tools.Functions that callers use as extension methods on the value
/// they work on.
/// </summary>
public static class FunctionsExtensionFuncs
{
    /// <summary>
    /// Stretches the rect over its whole parent, as Functions.ExpandRectTransform.
    /// </summary>
    public static void ExpandRectTransform(this RectTransform rectTransform, bool ignoreLayout = true) => Functions.ExpandRectTransform(rectTransform, ignoreLayout);

    /// <summary>
    /// Loads the image at the url into a sprite, as Functions.LoadImageFromUrl.
    /// </summary>
    public static void LoadImageFromUrl(this string url, Action<(Sprite sprite, string path)> onLoaded, Action onFail = null, int resolution = 2048, bool isCached = false) => Functions.LoadImageFromUrl(url, onLoaded, onFail, resolution, isCached);

    /// <summary>
    /// False for an empty icon url or "default", as Functions.IsValidIconUrl.
    /// </summary>
    public static bool IsValidIconUrl(this string url) => Functions.IsValidIconUrl(url);

    /// <summary>
    /// A sprite of the encoded image, as Functions.ToSprite.
    /// </summary>
    public static Sprite ToSprite(this byte[] bytes, int maxsize = 2048) => Functions.ToSprite(bytes, maxsize);

    /// <summary>
    /// A sprite of the whole texture, as Functions.ToSprite.
    /// </summary>
    public static Sprite ToSprite(this Texture2D texture, int maxsize = 2048) => Functions.ToSprite(texture, maxsize);

    /// <summary>
    /// The colour of an HTML colour string, as Functions.GetColor.
    /// </summary>
    public static Color GetColor(this string htmlColor) => Functions.GetColor(htmlColor);

    /// <summary>
    /// The time of day as a message shows it: hours and minutes, "14:05".
    /// </summary>
    public static string GetTimeOfDay(this DateTime date) => date.ToString("HH:mm");

    /// <summary>
    /// Points the materials under the object at the application's shaders, as
    /// Functions.CheckForShaderChanges.
    /// </summary>
    public static void CheckForShaderChanges(this GameObject gameObject) => Functions.CheckForShaderChanges(gameObject);

    /// <summary>
    /// The text with its #TOD mark spoken as the part of the day, as Functions.ParseText.
    /// </summary>
    public static string ParseText(this string text) => Functions.ParseText(text);

    /// <summary>
    /// The text without its HTML tags, as Functions.ParseHtmlText.
    /// </summary>
    public static string ParseHtmlText(this string text) => Functions.ParseHtmlText(text);

    /// <summary>
    /// The name with the characters a file name may not hold replaced, as
    /// Functions.MakeValidFileName.
    /// </summary>
    public static string ReplaceIlegalCharacters(this string name) => Functions.MakeValidFileName(name);

    /// <summary>
    /// The form names are searched in: lower case, so a search ignores case. A query is put in
    /// the same form before it is matched.
    /// </summary>
    public static string GetSearchString(this string text) => (text ?? string.Empty).ToLowerInvariant();

    /// <summary>
    /// The text without its HTML tags, as Functions.ParseHtmlText.
    /// </summary>
    public static string StripHtml(this string text) => Functions.ParseHtmlText(text);

    /// <summary>
    /// True when the file of that id is already cached, as Functions.IsFileExsitsLocal.
    /// </summary>
    public static bool DoesFileExistLocal(this string fileId) => Functions.IsFileExsitsLocal(fileId);

    /// <summary>
    /// The sum of the text's character codes: the same text always gives the same number.
    /// </summary>
    public static int GetStringSum(this string text)
    {
        int sum = 0;
        foreach (char c in text)
        {
            sum += c;
        }
        return sum;
    }

    /// <summary>
    /// The number the text holds, as Convert.ToInt32.
    /// </summary>
    public static int ToInt32(this string text) => Convert.ToInt32(text);
}
