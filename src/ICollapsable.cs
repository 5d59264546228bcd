/// <summary>
/// Declares collapse state, indentation settings and an identifier for a collapsible item.
/// </summary>
public interface ICollapsable
{
  bool CanCollapsed { get; set; }
  bool IsCollapsed { get; set; }
  int Indent { get; set; }
  bool UseIndentation { get; set; }
  string Identifier { get; set; }
}
