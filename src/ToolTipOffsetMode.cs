/// <summary>
/// Chooses automatic or manual tooltip offset, with Auto as the zero value.
/// </summary>
[System.Serializable]
public enum ToolTipOffsetMode
{
    Auto,
    Manual,
}
