/*
 * Names two kinds of node attachment, with Media as the zero value.
 */
using SELVEVIK;
using SELVEVIK.Data;
using SELVEVIK.Managers;
using SELVEVIK.RuntimeManagment;
using UnityEngine;
namespace SELVEVIK.NodeTypes
{
  public enum NodeAttachmentType
  {
    Media,
    Action
  }
}
