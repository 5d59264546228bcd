/*
 * Lays out one chat bubble from a ChatMessageSchema. Messages from the signed-in user are aligned
 * upper-left with MyColor backgrounds and the left time offset. Other senders' messages are
 * aligned upper-right, use OthersColor and have their backgrounds mirrored 180 degrees around Y.
 * Set always calls ResetMessage first, so no state carries over from an earlier message on the
 * same object. Only messages without media get their text and time shown; media messages keep the
 * text parts hidden as the reset left them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageData : MonoBehaviour
{
    public TextMeshProUGUI Text;
    public TextMeshProUGUI Time;
    public List<Image> Backgrounds;
    public Image Attachment;
    public GameObject AttachmentContainer;
    public GameObject TextBackground;
    public RectTransform Root;

    public VerticalLayoutGroup VerticalLayoutGroup;
    public VerticalLayoutGroup BGTVerticalLayoutGroup;

    public ChatMessageSchema Message;
    
    public float timeOffsetRight = -50f;
    public float timeOffsetLeft = -122f;
    
    public void Set(ChatMessageSchema message)
    {
       
        Message = message;
        
        ResetMessage();
        var alignment = message.Sender.IsActiveUser() ? TextAnchor.UpperLeft :  TextAnchor.UpperRight;
        VerticalLayoutGroup.childAlignment = alignment;
        BGTVerticalLayoutGroup.childAlignment = alignment;
        RectTransform timeRect = Time.GetComponent<RectTransform>();
        // Own messages use timeOffsetLeft (-122 by default) and others use timeOffsetRight (-50),
        // keeping the current y.
        timeRect.anchoredPosition = new Vector3(message.Sender.IsActiveUser() ? timeOffsetLeft : timeOffsetRight, timeRect.anchoredPosition.y, 0);
        Backgrounds.ForEach(background =>
        {
            background.color = message.Sender.IsActiveUser()
                ? ChatManager.Instance.MessagesManager.MyColor
                : ChatManager.Instance.MessagesManager.OthersColor;
            background.gameObject.transform.eulerAngles = new Vector3(0, message.Sender.IsActiveUser() ? 0 : 180, 0);
        });
        
        if (message.MessageMedia.IsNullOrEmpty())
        {
            TextBackground.SetActive(true);
            Text.gameObject.SetActive(true);
            Time.gameObject.SetActive(true);
            Text.text = message.MessageText;
            Time.text = message.MessageSentTime.GetTimeOfDay();
        }
    }
    
    public void ResetMessage()
    {
        AttachmentContainer.SetActive(false);
        Text.text = "";
        Time.text = "";
        TextBackground.SetActive(false);
        Text.gameObject.SetActive(false);
        Time.gameObject.SetActive(false);
        Backgrounds.ForEach(background =>
        {
            background.color = Color.grey;
            background.gameObject.transform.eulerAngles = Vector3.zero;
        });
        Attachment.enabled = false;
    }
}
