/*
 * Menu bar badge that follows the notifications manager's unread count event and shows the count
 * while it is above zero.
 */
using TMPro;
using UnityEngine;

public class NotificationsButton : MonoBehaviour
{
    [SerializeField] private GameObject NotificationsIconIndicator;
    [SerializeField] private TextMeshProUGUI NotificationsIconNewNotificationsText;
    
    
    void Start()
    {
        // Subscribes only if the shared reference holder exists at Start; otherwise the badge
        // never updates.
        if (RefsHolder.instance)
        {
            RefsHolder.instance.notificationsManager.onNotificationsUnreadCountChange.AddListener(updateNotificationIcon);
        }
    }
    
    private void updateNotificationIcon(int newMessages)
    {
        if (newMessages > 0) 
        {
            NotificationsIconIndicator.SetActive(true);
            // Text is written only for positive counts; at zero only the indicator is hidden.
            NotificationsIconNewNotificationsText.text = newMessages.ToString();
        } 
        else 
        {
            NotificationsIconIndicator.SetActive(false);
        }
    }
}
