/*
 * Writes a chat message into three text fields, prefixing the sender with "From: " and the time
 * with "At ".
 */
using TMPro;
using UnityEngine;

public class ChatMessageUI : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI title;
    [SerializeField] TextMeshProUGUI content;
    [SerializeField] TextMeshProUGUI date;

    public void SetFrom(string name) => title.text = $"From: {name}";
    public void SetContent(string message) => content.text = message;
    public void SetDate(string time) => date.text = $"At {time}";
}
