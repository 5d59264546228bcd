/*
 * Shows the single assignee chosen on the create-task form, or a placeholder icon and select
 * prompt when none is set; GetUsers hands that choice on as a list of zero or one user.
 */
using System.Collections.Generic;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CreateTaskAssignedController : MonoBehaviour
{
    public GameObject Name;
    public GameObject Select;
    public TextMeshProUGUI NameText;
    public Image Icon;
    public TextMeshProUGUI Initials;
    public AppUser User;

    public void SetUser(AppUser newUser)
    {
        User = newUser;
        // Null clears the choice: the select prompt returns and the initials are blanked so the
        // placeholder icon shows alone.
        if (User == null)
        {
            Select.SetActive(true);
            Name.SetActive(false);
            Icon.sprite = TaskController.Instance.NoUserIcon;
            Icon.color = Color.white;
            Initials.text = "";
            return;
        }

        Select.SetActive(false);
        Name.SetActive(true);

        NameText.text = User.GetFullName(true);
        Functions.SetAvatar(User,Icon,Initials);
    }

    public List<SELVEVIK.Data.Users.AppUser> GetUsers()
    {
        if (User == null)
            return new List<SELVEVIK.Data.Users.AppUser>();
        var tmp = new List<SELVEVIK.Data.Users.AppUser>();
        tmp.Add(User);
        return tmp;
    }
}
