/*
 * Names three system modes, with Present as the zero and default value.
 */
namespace SELVEVIK.Static
{
  public enum SystemMode
  {
    Present,
    Interact,
    Test
  }
}
