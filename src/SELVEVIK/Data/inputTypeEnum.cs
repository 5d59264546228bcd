namespace SELVEVIK.Data
{
  /// <summary>
  /// Please be aware that this enum is used in the process of saving and loading the procedure.
  /// Adding new values will simply work, while changing the meaning or deleting values will result old procedures to break.
  /// </summary>
  public enum inputTypeEnum
  {
    /// <summary>
    /// Numbering starts at 1, so 0 matches no named input type.
    /// </summary>
    NUMBER = 1, TEXT = 2, IMAGE = 3, BARCODE = 4
  }
}
