/*
 * Closes ScriptableVariable over NotificationData, making it a concrete type Unity can create as
 * an asset.
 */
using Frontline.ScriptableData.Variables;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptable Data/Scriptable Variable<NotificationData>")]
public class PushNotificationDataVariable : ScriptableVariable<NotificationData>
{

}
