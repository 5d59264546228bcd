/*
 * Comment box that swaps the microphone button for a send button while focused; Send raises OnSend
 * with the text and then clears it.
 */
using TMPro;
using UnityEngine;

public class CommentConroller : MonoBehaviour
{
  public GameObject MicrophoneButton;
  public GameObject SendButton;



  



  public TMP_InputField Comment;

  public UnityEventText OnSend;
    
  
  public  void Select()
  {
    MicrophoneButton.SetActive(false);
    SendButton.SetActive(true);
  }


  public void OnDeselect()
  {
    // The send button stays after focus is lost while unsent text remains.
    if (Comment.text=="")
    {
      MicrophoneButton.SetActive(true);
      SendButton.SetActive(false);
    }
  } 

  public void Send()
  {
    if (Comment.text=="")
    {
        OnDeselect();
      return;
    }   
    
    OnSend?.Invoke(Comment.text); 
      
    Comment.text = "";
    OnDeselect();
    
  }
    
}
