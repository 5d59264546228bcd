/*
 * Fills a list from the server with one item per conversation or per domain user, skipping the
 * active user, and shows Loading while a request is pending. SearchContacts hides and shows
 * existing contact items in place by a case-insensitive match on email or full name. The items
 * call back through the static Instance, which passes the chosen contact or conversation to
 * ChatManager.
 */
using SELVEVIK.Data.Users;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELVEVIK.Static;

public class ContactsManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last ContactsManager to wake becomes the shared instance.
    /// </summary>
    public static ContactsManager Instance;
    public GameObject ContactPrefab;
    public RectTransform ContentList;
    public GameObject Loading;

    public ChatManager Chat;

    void Awake()
    {
        Instance = this;
    }

    public void GetConversationsFromServer()
    {
        Loading.SetActive(true);
        // The list is cleared only when results arrive, so old items stay visible until they are
        // replaced. Finally hides Loading once the request settles.
        ChatNetworkManager.GetMyConversations().Then(conversations =>
        {
            ClearList();
            foreach (var conversation in conversations)
            {
                ConversationListItem(conversation.GetOtherUser());
            }
        })
        .Finally(() => Loading.SetActive(false));
    }
    public void GetContactsFromServer()
    {
        Loading.SetActive(true);
        UserNetworkManager
            .GetAllDomainUsersPaged(1,50)
            .Then(users =>
        {
            ClearList();
            foreach (var user in users)
            {
                ContactListItem(user);
            }
        })
        .Finally(() => Loading.SetActive(false));
    }

    public void SearchContacts(string input)
    {
        // Passing true includes inactive items, so items hidden by an earlier search can be shown
        // again.
        var children = ContentList.GetComponentsInChildren<ContactListItem>(true).ToList();

        //if search is empty... activate all
        if (input.IsNullOrEmpty())
        {
            children.ForEach(contactItem => contactItem.gameObject.SetActive(true));
        }
        else
        {
            children.ForEach(contactItem =>
            {
                // Both sides are lowercased, so input "ann" matches the email "Ann@x".
                if (contactItem.Contact.Email.ToLower().Contains(input.ToLower()) || contactItem.Contact.GetFullName(true).ToLower().Contains(input.ToLower()))
                {
                    contactItem.gameObject.SetActive(true);
                }
                else
                {
                    contactItem.gameObject.SetActive(false);
                }
            });
        }
    }

    public void ConversationListItem(AppUser user)
    {
        //Don't from own contact list
        if (user.IsActiveUser())
        {
            return;
        }

        // Uses the same ContactPrefab but takes its ConversationListItem component, and builds a
        // two-user conversation of this user and the active user.
        var conversation = GameObject.Instantiate(ContactPrefab, ContentList).GetComponent<ConversationListItem>();
        conversation.Init(new ConversationSchema
        {
            Users = new List<AppUser>
            {
                user,
                ApplicationConfig.ActiveUser
            }
        });
    }

    public void ContactListItem(AppUser user)
    {
        //Don't from own contact list
        if (user.IsActiveUser())
        {
            return;
        }

        var newUser = GameObject.Instantiate(ContactPrefab, ContentList);
        // Resets the local transform so the new item sits at the parent's origin with no rotation
        // and unit scale.
        newUser.transform.localPosition = Vector3.zero;
        newUser.transform.localEulerAngles = Vector3.zero;
        newUser.transform.localScale = Vector3.one;

        newUser.SetActive(true);
        newUser.GetComponent<ContactListItem>().Init(user);
    }

    public void ClearList()
    {
        foreach (Transform t in ContentList)
        {
            // Destroy takes effect at the end of the frame, so the old children still exist for
            // the rest of this frame.
            Destroy(t.gameObject);
        }
    }

    public void StartChatWith(AppUser contact)
    {
        Chat.StartChatWith(contact);
    }

    public void StartChat(ConversationSchema conversation)
    {
        Chat.StartChat(conversation);
    }
}
