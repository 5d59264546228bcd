/*
 * Scriptable event asset type for MeasureSceneObjectData payloads, creatable from the asset menu.
 */
using Frontline.Modules.ImmersiveRoom.SceneObjects;
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/Immersive Room/Event<MeasureSceneObjectData>")]
public class ScriptableMeasureSceneObjectEvent : ScriptableEvent<MeasureSceneObjectData> { }
