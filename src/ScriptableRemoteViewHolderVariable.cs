/*
 * Scriptable variable asset holding one RemoteViewHolder, created from the Remote Support menu.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Remote Support/Remote View Holder")]
public class ScriptableRemoteViewHolderVariable : ScriptableVariable<RemoteViewHolder>
{

}
