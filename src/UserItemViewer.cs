/*
 * Shows one user's name and an icon loaded from its URL, and raises the item-clicked event with
 * that user's data when the button is pressed.
 */
using Frontline.ScriptableData.Events;
using SELVEVIK.Data.Users;
using SELVEVIK.Tools;
using UnityEngine;
using UnityEngine.UI;

public class UserItemViewer : MonoBehaviour
{
    [SerializeField]
    private AppUserShort userData;
    [SerializeField]
    private FrontlineButton userButton;
    [SerializeField]
    private FrontlineText titleText;
    [SerializeField]
    private FrontlineCustomImage userImage;

    [Header("Events")]
    [SerializeField]
    private ScriptableEventInvoker<AppUserShort> onItemClickedEvent;

    public void Initialize(AppUserShort data)
    {
        titleText.text = data.Name;
        
        Functions.LoadImageFromUrl(data.UserIcon, sprite =>
        {
            // The loader passes a tuple whose first item is the sprite.
            userImage.sprite = sprite.Item1;
        });
        
        // Removing before adding keeps a single click handler even if Initialize runs again on the
        // same item.
        userButton.clicked -= OnItemClicked;
        userButton.clicked += OnItemClicked;
        
        userData = data;
    }
    
    private void OnItemClicked()
    {
        onItemClickedEvent.Invoke(userData);
    }
}
