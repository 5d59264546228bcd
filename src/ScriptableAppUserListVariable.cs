/*
 * Scriptable variable asset holding a List of AppUser, created from the "Scriptable Data/General"
 * menu.
 */
using System.Collections.Generic;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/General/List<AppUser> Variable")]
public class ScriptableAppUserListVariable : ScriptableVariable<List<AppUser>>
{

}
