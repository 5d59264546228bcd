/*
 * Declares a command factory whose CreateCommand builds a command from an untyped data object.
 */
namespace SELVEVIK.RuntimeManagment.Managers
{
  public interface IVirtualRoomSocketCommand
  {
    IVirtualRoomSocketCommand CreateCommand(object data);
  }
}
