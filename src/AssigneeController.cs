/*
 * A list row that shows one AppUser's name, email and avatar, and reports taps and delete requests
 * back through the callbacks given to SetData.
 */
using System;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SELVEVIK.Tools;

public class AssigneeController : MonoBehaviour
{

    public TextMeshProUGUI Name;
    public TextMeshProUGUI Email;

    public Image Avatar;
    public TextMeshProUGUI Initials;
    public SELVEVIK.Data.Users.AppUser user;

    public Action<AssigneeController> onSelect;
    public Action<AssigneeController> onDelete;

    public Button DeleteBtn;
    public Image IsSelectedImg;
    public Image bgImg;
    public Toggle SelectedToggle;

    bool selected = false;

    private void Awake()
    {
        // Wired once here. The button calls whatever onDelete SetData stored last, and does
        // nothing while it is null.
        DeleteBtn.onClick.AddListener(OnDelete);
    }

    public void SetData(AppUser user, Action<AssigneeController> OnSelect, Action<AssigneeController> onDelete = null ,bool isSelected = false)
    {
        this.onSelect = OnSelect;
        this.user = user;
        Name.text = user.GetFullName(true);
        Email.text = user.Email;
        Functions.SetAvatar(user, Avatar, Initials);

        // The delete button shows only when a delete callback is given, so rows without one can't
        // be removed.
        DeleteBtn.gameObject.SetActive(onDelete != null);
        this.onDelete = onDelete;

        this.selected = isSelected;
    
    }


    void UpdateSelectedLook()
    {
        IsSelectedImg.gameObject.SetActive(selected);
        bgImg.gameObject.SetActive(selected);
    }

    /// <summary>
    /// Passes the row itself, so the caller can read its user.
    /// </summary>
    public void OnClick()
    {
        onSelect?.Invoke(this);
    }
    public void OnDelete() // to connect to buton
    {
        onDelete?.Invoke(this);    
    }

}
