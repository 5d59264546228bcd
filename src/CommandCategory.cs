/// <summary>
/// Sorts commands into six categories, with None as the default zero value.
/// </summary>
public enum CommandCategory
{
  None,
  General,
  KnowledgeBase,
  DigitalTwin,
  Procedures,
  RemoteSupport,
}
