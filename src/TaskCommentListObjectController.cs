/*
 * Shows one task comment: author avatar and name, body, relative date and at most one image. A
 * comment with OfflineData shows its local image bytes at once. Otherwise the first attachment id
 * is fetched from the server, and the spinner hides when the fetch completes.
 */
using SELVEVIK.Data;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TaskCommentListObjectController : MonoBehaviour
{
    public TextMeshProUGUI Initials;
    public Image Avatar;
    public TextMeshProUGUI CommentBody;
    public TextMeshProUGUI UserName;
    public TextMeshProUGUI Date;
    public GameObject ImageContainer;
    public Image Image;
    public GameObject Spinner;
    public TaskComment Comment;
    private string id = "";

    public void Clear()
    {
        Avatar.sprite = null;
    }
    
    public void SetData(TaskComment c)
    {
        Comment = c;

        Functions.SetAvatar(Comment.CreatedBy, Avatar, Initials);
        CommentBody.text = Comment.Body;
        Date.text = Functions.GetDaysAgo(Comment.CreatedIn);
        UserName.text = Comment.CreatedBy.GetFullName();

        // Offline bytes belong to comments saved locally and not yet uploaded, so no server
        // request is made.
        if (Comment.OfflineData != null)
        {
            //show offline data
            ImageContainer.SetActive(true);
            Image.sprite = c.OfflineData.ToSprite();
            Spinner.SetActive(false);
        }
        else
        {
            GetImage();
        }
    }

    void GetImage()
    {
        // Hidden by default, so a comment with no attachments shows no image area.
        ImageContainer.SetActive(false);
        id = "";
        if (Comment.Attachments != null && Comment.Attachments.Count > 0)
        {
            //get the first image          
            id = Comment.Attachments[0];
            // The requested id is captured so that a late response is ignored if SetData has since
            // moved this row to a comment with a different first attachment.
            var requested = id;
            ImageContainer.SetActive(true);
            TasksNetworkManager.GetImageFromServer(Comment.Attachments[0], Image, (sprite) =>
            {
                if (Comment.Attachments != null && Comment.Attachments.Count > 0 && Comment.Attachments[0] == requested)
                {
                    Image.sprite = sprite;
                }
                // The spinner is hidden even when the response is ignored.
                Spinner.SetActive(false);
            });
        }
    }
}
