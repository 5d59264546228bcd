/*
 * Closes ScriptableEvent over OneSignal's NotificationWillDisplayEventArgs, giving Unity a
 * concrete type it can create as an asset.
 */
using Frontline.ScriptableData.Events;
using OneSignalSDK.Notifications;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Events/ForegroundNotificationEvent", fileName = "Foreground Notification Event")]
public class ForegroundNotificationEvent : ScriptableEvent<NotificationWillDisplayEventArgs>
{

}
