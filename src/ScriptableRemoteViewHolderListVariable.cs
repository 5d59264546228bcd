/*
 * Scriptable variable asset holding a list of RemoteViewHolder, created from the Remote Support
 * menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Remote Support/List<Remote View Holder>")]
public class ScriptableRemoteViewHolderListVariable : ScriptableVariable<List<RemoteViewHolder>>
{

}
