/*
 * Post-processes the text of a TMP_Text on the same object. When the text changes, it strips
 * tag-like markup and newlines and cuts the text to a character budget, or keeps the text as it is
 * when IsNeedHtmlSymbols is set. Start records the initial text. LateUpdate compares that record
 * with the live text each frame and writes the processed result back, so the next frame sees them
 * equal and does no further work until the text changes again.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class HtmlTextFilter : MonoBehaviour
{
    //Attach this to all TMP text objects as a component
    public TMP_Text MyText;
    [FormerlySerializedAs("HaveMyText")]
    public bool IsHaveText;
    public string MyLastText;
    public bool IsNeedHtmlSymbols;
    public bool IsHaveLineAndCharsRules;
    public bool IsTextUptade;
    public int MaxCharactersPerLine;
    public int MaxLine;
    public bool IsTestDebugHTML;
    public bool IsTestDebugLineSetting;

    void Start()
    {
        //Get the text if the compoments has a text property
        if (TryGetComponent<TMP_Text>(out MyText))
        {
            IsHaveText = true;
            MyLastText = MyText.text;
            ApplyLineAndCharsSettings();
        }
        else
        {
            IsHaveText = false;
        }
    }

    //Late update method to wait until text is completetly updated
    private void LateUpdate()
    {
        if (CheckIfNewText())
        {
           
            //Handle HTML symbols
            if (!IsNeedHtmlSymbols)
                ApplyHtmlFilter();
            else
                MyLastText = MyText.text;
            //Handle amount of chars and lines settings
            if (!IsHaveLineAndCharsRules)
                ApplyLineAndCharsSettings();
            ApplyNewText();
        }
    }

    private void ApplyLineAndCharsSettings()
    {
        // The extra 3 leaves room for the "..." that truncation appends. Example: 20 characters
        // per line and 2 lines allow 43 visible characters on 2 lines.
        MyText.maxVisibleCharacters = MaxCharactersPerLine * MaxLine + 3;
        MyText.maxVisibleLines = MaxLine;
    }

    private void ApplyHtmlFilter()
    {
        MyLastText = FilterHtmlFromText(MyText.text);
        MyLastText = ApplyLineAndCharsFilter(MyLastText, MaxCharactersPerLine);
    }

    private void ApplyNewText()
    {
        MyText.text = MyLastText;
    }

    private bool CheckIfNewText()
    {
        if (!IsHaveText)
            return false;

        if (MyLastText != MyText.text)
            return true;
        else
            return false;
    }
 
    [ContextMenu("Filter HTML")]
    public string FilterHtmlFromText(string inputString)
    {

        // Removes everything from a "<" followed by a letter or "/" up to the nearest ">", and
        // then every newline. Example: "<b>Hi</b>\nthere" becomes "Hithere", while "a < b" is
        // kept.
        return Regex.Replace(Regex.Replace(inputString, "<[a-zA-Z/].*?>", string.Empty), @"\n", string.Empty);
    }

    public string ApplyLineAndCharsFilter(string inputString, int numOfChars)
    {
        string myCutedString = inputString;
        int needToCut = Mathf.Min(myCutedString.Length, numOfChars * MaxLine);          
        // Only text longer than numOfChars * MaxLine is cut, to exactly that length plus "...".
        // Example: 50 characters with 20 per line and 2 lines give the first 40 characters plus
        // "...".
        if (myCutedString.Length > numOfChars * MaxLine)
        {
            myCutedString = myCutedString.Substring(0, needToCut) + "...";
            return myCutedString;
        }
        return myCutedString;
    }
}
