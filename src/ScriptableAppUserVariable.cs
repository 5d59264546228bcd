using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using UnityEngine;

/// <summary>
/// Scriptable asset holding one AppUser (the "Active User Variable" the permissions and the
/// settings read), created from the asset menu.
/// </summary>
[CreateAssetMenu(menuName = "Scriptable Data/General/AppUser Variable")]
public class ScriptableAppUserVariable : ScriptableVariable<AppUser>
{

}
