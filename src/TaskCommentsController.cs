/*
 * Renders a task's comments as a pooled list of row objects. SetComments hides every pooled row,
 * then reuses or creates one row per visible comment, so rows survive reloads instead of being
 * destroyed. Deleted user comments are skipped, and system messages appear only while
 * ViewSystemMessages is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskCommentsController : MonoBehaviour
{
    public Transform CommentListContent;
    public GameObject CommentListObjectPrefab;
    public RectTransform CommentContainer;
	public RectTransform ScrollViewContent;
    public bool ViewSystemMessages;
    /// <summary>
    /// Number of pooled rows handed out since the last DeleteComments; it is also the index of the
    /// next row to reuse.
    /// </summary>
    public int CommentsCounter = 0;
    public List<TaskCommentListObjectController> AllTaskCommentListObjectControllers = new List<TaskCommentListObjectController>();
    
    public void ToggleViewSystemMessages()
    {
        // Flipping the flag alone changes nothing on screen, so the active task's comments are
        // redrawn straight away.
        SetSystemCommentsState(!ViewSystemMessages);
        SetComments(TaskController.Instance.ActiveTask.AttachedComments);
    }

    public void SetSystemCommentsState(bool state)
    {
        ViewSystemMessages = state;
    }
    
    public void SetComments(List<TaskComment> comments)
    {
        DeleteComments();
        if (comments.Count == 0)
        {
            enabled = false;
        }
        // Comments go oldest first and each row is moved to the top, so the newest ends up first:
        // 9:00 is placed, then 10:00 goes above it.
        foreach (var comment in comments.OrderBy(comment => comment.CreatedIn))
        {
            if (comment.IsSystemMsg)
            {
                if (ViewSystemMessages)
                    InstantiateComment(comment);
            }
            else
            {
                if (!comment.IsDeleted)
                {
                    InstantiateComment(comment);
                }
            }
        }
    }

    public void InstantiateComment(TaskComment comment)
    {
        TaskCommentListObjectController taskCommentListPrefab;
        // Reuse pooled row number CommentsCounter when the pool has one; for example, 3 pooled
        // rows and counter 3 means a fourth row is created and added.
        if (AllTaskCommentListObjectControllers.Count > CommentsCounter)
        {
            taskCommentListPrefab = AllTaskCommentListObjectControllers[CommentsCounter];
        }
        else
        {
            taskCommentListPrefab = Instantiate(CommentListObjectPrefab,CommentListContent).GetComponent<TaskCommentListObjectController>();
            AllTaskCommentListObjectControllers.Add(taskCommentListPrefab) ;
        }
        CommentsCounter++;
        taskCommentListPrefab.transform.SetAsFirstSibling();
        taskCommentListPrefab.gameObject.SetActive(true);
        taskCommentListPrefab.SetData(comment);
    }

    public void DeleteComments()
    {
        // Resetting the counter makes the next SetComments reuse the pool from the first row.
        CommentsCounter = 0;
        foreach (var taskCommentListObjectController in AllTaskCommentListObjectControllers)
        {
            taskCommentListObjectController.Clear();
            taskCommentListObjectController.gameObject.SetActive(false);
        }
    }
}
