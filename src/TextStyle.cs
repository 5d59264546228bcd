/*
 * Font size, bold flag and all-caps flag for one text style.
 */
using System;

[Serializable]
public class TextStyle {
    public int FontSize;
    public bool Bold;
    public bool AllCapitals;
}
