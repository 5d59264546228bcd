using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static SELVEVIK.FunctionalPatterns.CollectionsOperations;
using static SELVEVIK.FunctionalPatterns.Option;
using TMPro;

public class FrontlineText : TextMeshProUGUI, IUIPrefab
{
    public ContentColor FontColor;
    public TextStyles.Type Style;
    public bool forceSize = false;
    public bool forceColor = false;
    public bool IgnoreTheme = false;
    /// <summary>
    /// The prev fields record what was last applied; they are written here but not read in this
    /// file.
    /// </summary>
    private ContentColor? prevColor = null;
    private TextStyles.Type? prevStyle = null;
    private bool? prevForceColor = null;

    // Link support
    [SerializeField] private bool ignoreCharacterSpacing;
    private Coroutine linkCheckCoroutine = null;
    private Action<(string name, string url)> onLinkClicked = null;
    private Dictionary<string, string> links = null;

    protected override void Start()
    {
        UIThemeManager.AddThemeableItem(this);

        // Errors are logged rather than thrown, so one bad style does not abort Start for the rest
        // of the object.
        try
        {
            base.Start();
            ApplyStyle();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    protected override void OnDestroy()
    {
        UIThemeManager.RemoveThemeableItem(this);
        base.OnDestroy();
    }

    public void ApplyStyle()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        font = UIThemeManager.GetAppFont(Style);
        // Styling according to guidelines
        prevColor = FontColor;
        prevStyle = Style;
        prevForceColor = forceColor;

        if (!ignoreCharacterSpacing)
        {
            characterSpacing = (float)UIThemeManager.GetCharacterSpacing();
        }

        if (!forceColor)
        {
            color = UIThemeManager.GetContentColor(FontColor);

        }

        TextStyle textStyle = UIThemeManager.GetTextStyle(Style);
        // When it's null, it means that the FontStyle is not in the theme
        // When it's true, it means that needed to ignore the theme to get the text styles
        if (textStyle == null || IgnoreTheme)
        {
            return;
        }

        if (!textStyle.AllCapitals && !textStyle.Bold)
        {
            fontStyle = FontStyles.Normal;
        }
        else
        {
            if (textStyle.Bold)
            {
                fontStyle = FontStyles.Bold;
            }
            if (textStyle.AllCapitals)
            {
                // Uppercase is OR-ed in after Bold; with AllCapitals alone the current fontStyle
                // is kept and gains UpperCase.
                fontStyle |= FontStyles.UpperCase;
            }
        }

        fontSize = (float)textStyle.FontSize;

        // Forcing size, to enable smaller textboxes on prefabs without resizing them
        if (forceSize)
        {
            // forceSize turns auto sizing off but still sets the theme font size.
            enableAutoSizing = false;
        }
        else if (enableAutoSizing)
        {
            fontSizeMax = (float)textStyle.FontSize;
            // Auto sizing may shrink text from the theme size down to 3.
            fontSizeMin = 3;
        }
    }

    private IEnumerator LinkCheckLoop()
    {
        // Skip first frame to avoid constant calls
        yield return null;

        // This coroutine is used for one reason only,
        // To check if the user hovering on a links in
        // order to change to a special cursor.
        // This is more performant than doing this check
        // each frame on the update loop.
        while (true)
        {
            var index = TMP_TextUtilities.FindIntersectingLink(this, Input.mousePosition, null);
            // The index is checked against linkInfo because FindIntersectingLink returns -1 when
            // nothing is hit.
            if (index >= 0 && index < textInfo.linkInfo.Length)
            {
                // Only update if we are hovering over a link
                CursorUtils.SetCursorToSelection();
                // Fires on release over the link; link IDs that are not registered are ignored.
                if (Input.GetMouseButtonUp(0))
                {
                    string id = this.textInfo.linkInfo[index].GetLinkID();
                    links
                    .LookUp(id)
                    .Do(url => onLinkClicked?.Invoke((id, url)));
                }
            }
            else
            {
                CursorUtils.SetCursorToNormal();
            }
            yield return null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Coroutines die on disable, so link checking restarts here if links were added.
        if (links?.Count > 0)
        {
            if (linkCheckCoroutine != null)
            {
                StopCoroutine(linkCheckCoroutine);
            }

            linkCheckCoroutine = StartCoroutine(LinkCheckLoop());
        }
    }

    /// <summary>
    /// Call this to add links to the text element.
    /// These links can be used for different behaviors on the game.
    /// For this to work, the links would need to be formated like this:
    /// "This is a <link=LinkID>[Link text]</link> example to the link element."
    /// </summary>
    /// <param name="onLinkClicked">What to do when clicking on any of the registered links</param>
    /// <param name="links">Kay value pairs of the message link (key) and link url (value)</param> 
    public void AddLinks(Action<(string name, string url)> onLinkClicked, params (string, string)[] links)
    {
        // ToDictionary throws on duplicate link IDs.
        this.links = links
        .ToDictionary(
            data => data.Item1,
            data => data.Item2);

        // Saving so we can restore when reactivating the game object
        this.onLinkClicked = onLinkClicked;

        if (!gameObject.activeInHierarchy)
        {
            // If we are not active inn hierarchy, coroutines are stopped to this will activate when active again
            return;
        }

        // We only want one coroutine
        if (linkCheckCoroutine != null)
        {
            StopCoroutine(linkCheckCoroutine);
        }

        linkCheckCoroutine = StartCoroutine(LinkCheckLoop());
    }

    /// <summary>
    /// Each link value is opened as a URL in the system browser.
    /// </summary>
    public void AddUrlLinks(params (string, string)[] links)
    {
        AddLinks(
            onLinkClicked: (data) => Application.OpenURL(data.url),
            links: links);
    }

    /// <summary>
    /// Disables link check
    /// </summary>
    public void RemoveLinks()
    {
        links = null;
        onLinkClicked = null;
        if (linkCheckCoroutine == null)
        {
            return;
        }

        StopCoroutine(linkCheckCoroutine);
        linkCheckCoroutine = null;
    }

}
