/*
 * Declares a service that opens a given procedure item.
 */
using SELVEVIK.Data;

public interface IItemOpeningService
{
  void OpenItem(Procedure item);
}
