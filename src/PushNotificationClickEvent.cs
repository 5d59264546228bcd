/*
 * Closes ScriptableEvent over NotificationData so Unity can create it as an asset.
 */
using Frontline.ScriptableData.Events;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/Event<NotificationData>")]
public class PushNotificationClickEvent : ScriptableEvent<NotificationData>
{

}
