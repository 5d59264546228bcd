/*
 * Names four line entry directions, numbered 0 to 3 starting from Up.
 */
using SELVEVIK.Tools;
using UnityEngine;
namespace SELVEVIK.Tools
{
  public enum LineEntryType
  {
    Up,
    Down,
    Left,
    Right
  }
}
