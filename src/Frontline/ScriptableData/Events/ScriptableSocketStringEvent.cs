/*
 * Closes the two-argument ScriptableEvent over a BestHTTP Socket and a string, so the pair can
 * exist as an asset.
 */
using BestHTTP.SocketIO;
using UnityEngine;
using Frontline.ScriptableData.Events;

namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<Socket, string>")]
    public class ScriptableSocketStringEvent : ScriptableEvent<Socket,string>
    {

    }
}
