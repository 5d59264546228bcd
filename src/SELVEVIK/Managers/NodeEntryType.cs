/*
 * Names four sides of a node, with Top as the zero value.
 */
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Managers
{
  [System.Serializable]
  public enum NodeEntryType
  {
    Top,
    Left,
    Right,
    Bottom
  }
}
