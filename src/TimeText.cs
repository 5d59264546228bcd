/*
 * Writes the current local time, formatted with TimeStr, into the text element at once and then
 * every second.
 */
using TMPro;
using UnityEngine;

public class TimeText : MonoBehaviour
{
    public string TimeStr = "dd/MM HH:mm";
    public TextMeshProUGUI TimeTextHolder;
    void Start()
    {
        InvokeRepeating(nameof(UpdateTime), 0, 1);
    }
    void UpdateTime()
    {
        TimeTextHolder.text = System.DateTime.Now.ToString(TimeStr);
    }
}
