/*
 * Event asset that passes a Dictionary from Material to Texture2D; every handler receives the same
 * dictionary reference.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Frontline.ScriptableData.Events
{
	[CreateAssetMenu(menuName = "Scriptable Events/Event<Dictionary.../Event<Dictionary<Material,Texture2D>>")]
	public class ScriptableMaterialTexture2DDictionaryEvent : ScriptableEvent<Dictionary<Material, Texture2D>> { }
}
