/*
 * Closes ScriptableEvent over a List of InteractableObjectHolder so an event asset carrying such
 * lists can be created from the Create menu.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK;
using System.Collections.Generic;
using UnityEngine;
namespace Frontline.ScriptableData.Events
{
    [CreateAssetMenu(menuName = "Scriptable Events/Event<List<InteractableObjectHolder>>", fileName = "New Scriptable Interactable Objects List Event")]
    public class ScriptableInteractableObjectsListEvent : ScriptableEvent<List<InteractableObjectHolder>> { }
}
