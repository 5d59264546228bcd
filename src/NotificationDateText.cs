/*
 * Date header for the notification list that shows Today, Yesterday or a day-first date. It hides
 * itself when none of its linked notification items are active.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class NotificationDateText : MonoBehaviour
{
    public TextMeshProUGUI text;
    public DateTime date;
    public List<NotificationMessage> notifications;
    //set active if any of the notifications is active
    public void updateState()
    {
        // Null or destroyed entries fail Unity's bool check and are skipped; an empty list hides
        // the header.
        bool state = false;
        foreach(NotificationMessage n in notifications)
        {
            if(n && n.gameObject.activeSelf)
            {
                state = true;
                break;
            }
        }
        gameObject.SetActive(state);
    }
    public void SetDate(DateTime date)
    {
        // Only the calendar date is stored and the time of day is dropped.
        this.date = date.Date;
        DateTime today = DateTime.Now.Date;
        DateTime yesterday = today.AddDays(-1);
        if (date == today)
        {
            text.text = "Today";
        }
        else if (date == yesterday)
        {
            text.text = "Yesterday";
        }
        else
        {
            // Day first, then month, each with two digits, then a four-digit year.
            text.text = date.ToString("dd/MM/yyyy");
                
        }
    }
}
