/*
 * Names three procedure kinds, numbered 0 to 2 in declared order.
 */
namespace SELVEVIK.Procedure
{
  public enum ProcedureType
  {
    PD,
    Animation,
    Animator
  }
}
