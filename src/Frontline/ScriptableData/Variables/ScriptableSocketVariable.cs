/*
 * Closes ScriptableVariable over a BestHTTP Socket; the attribute is written fully qualified
 * because UnityEngine is not imported here.
 */
using Frontline.ScriptableData.Variables;
using BestHTTP.SocketIO;

namespace Frontline.ScriptableData.Variables
{
    [UnityEngine.CreateAssetMenu(menuName = "Scriptable Data/Variables/Socket")]
    public class ScriptableSocketVariable : ScriptableVariable<Socket>
    {

    }
}
