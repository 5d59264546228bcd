/*
 * Shows a user's avatar image or initials, and the full name when a name label is assigned, and
 * forwards OnClick to callbacks registered through Init. When IsMainUser is set, Start fills the
 * icon from the active application user, but only if that user exists and has a non-empty Name.
 */
using SELVEVIK;
using SELVEVIK.Data.Users;
using SELVEVIK.ExtensionFuncs;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class UserIconUi : MonoBehaviour
{
    public AppUser UserRef;
    public Image userImage;
    public TextMeshProUGUI UserInitials;
    public TextMeshProUGUI UserName;
  
    public bool GetImage;
    public bool IsMainUser;

    void Start()
    {
        SetMainUser();
    }

    public void SetMainUser()
    {
        if (IsMainUser && ApplicationConfig.ActiveUser != null)
            if (ApplicationConfig.ActiveUser.Name.IsNullOrEmpty() == false)
                Init(ApplicationConfig.ActiveUser);
    }

    private UnityEvent onClickEvent = new UnityEvent();

    public void Init(AppUser userDetails, UnityAction cb = null)
    {
        UserRef = userDetails;
        UserRef.SetAvatar(userImage,UserInitials);

        if (UserName)
        {
            UserName.text = UserRef.GetFullName();
            
        }
        // Each non-null callback is added alongside those from earlier Init calls, and OnClick
        // invokes all of them.
        if (cb != null) 
            onClickEvent.AddListener(cb);
        
    }

    public void OnClick()
    {
        onClickEvent.Invoke();
    }
}
