/*
 * Scriptable asset with three fire-and-forget requests for call notifications: a missed call, a
 * call to a user and a call to a device. Each one forwards to NotificationsNetworkManager and only
 * logs the outcome, so callers get no result or error back.
 */
using UnityEngine;
using SELVEVIK.Static;

[CreateAssetMenuAttribute(fileName = "CallNotificationService", menuName = "Scriptable Services/Call Notification Service")]
public class CallNotificationService : ScriptableObject
{
    /// <summary>
    /// isDeviceCall is passed through unchanged, and the address is not checked here.
    /// </summary>
    public void SendMissedCallNotification(string address, bool isDeviceCall)
    {
        NotificationsNetworkManager.SendMissedCallNotification(address, isDeviceCall)
            .Then(res =>
            {
                Debug.Log("Missed call notification sent");
            })
            .Fail(res =>
            {
                Debug.Log("Missed call notification failed");
                Debug.Log(res);
            });
    }

    public void SendUserCallNotification(string userId)
    {
        // Logs the server endpoint before sending; it is the only request here that does so.
        Debug.Log("Notification Sent " + ApplicationConfig.ServerEndPoint);
        NotificationsNetworkManager.SendUserCallNotification(userId)
            .Then(res =>
            {
                Debug.Log(res);
            })
            .Fail(res =>
            {
                Debug.Log("Call user notification failed");
                Debug.Log(res);
            });
    }

    public void SendDeviceCallNotification(string deviceNumber)
    {
        NotificationsNetworkManager.SendDeviceCallNotification(deviceNumber)
            .Then(res =>
            {
                Debug.Log("Call device notification sent");
                Debug.Log(res);
            })
            .Fail(res =>
            {
                Debug.Log("Call device notification failed");
                Debug.Log(res);
            });
    }
}
