/*
 * Names three user permission levels, numbered 0 to 2 in declared order.
 */
namespace SELVEVIK.Data
{
  public enum UserPermission
  {
    Admin,
    Editor,
    ReadOnly
  }
}
