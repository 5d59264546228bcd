/*
 * Single recyclable list cell that shows either a notification row or a date header, depending on
 * whether the model carries notification data. The other child is hidden.
 */
using UnityEngine;

public class NotificationOSAItem: MonoBehaviour
{
    [SerializeField] NotificationMessage notificationMessage = default;
    [SerializeField] NotificationDateText notificationTitle = default;
    public void Set(NotificationsListItemModel data)
    {
        if(!(data.data is null))
        {
            notificationMessage.gameObject.SetActive(true);
            notificationTitle.gameObject.SetActive(false);
            // The model's manager is passed through so the row can report read and delete changes.
            notificationMessage.Set(data.data, data.manager);
        }
        else
        {
            notificationMessage.gameObject.SetActive(false);
            notificationTitle.gameObject.SetActive(true);
            notificationTitle.SetDate(data.titleDate);
        }
    }
}
