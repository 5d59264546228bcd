/*
 * Asset type for a scriptable event that carries ThreeDMediaData, created from the asset menu.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    [CreateAssetMenu(menuName = "Scriptable Events/Immersive Room/Event<ThreeDMediaData>")]
    public class ScriptableThreeDMediaDataEvent : ScriptableEvent<ThreeDMediaData> { }
}
