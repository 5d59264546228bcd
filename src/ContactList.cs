/*
 * Builds a list of contact items from the domain users that UserNetworkManager returns, one cloned
 * ContactListItem per user except the signed-in one, and filters that list by search text. Start
 * registers ClearList and GetContacts with MemoryHelper's low-memory callbacks.
 * AllContactsGameObjects tracks every clone so ClearList can destroy them. GetContacts clears the
 * list before adding, so a repeated fetch replaces the list instead of duplicating it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using SELVEVIK.Data.Users;
using SELVEVIK.Static;

public class ContactList : MonoBehaviour
{

    [SerializeField]
    public List<AppUser> AllContacts;
    [SerializeField]
    public ContactListItem ContactPrefab;
    [SerializeField]
    public List<ContactListItem> AllContactsGameObjects;
    [SerializeField]
    public GameObject ContentListHolder;
    
    public UnityEventString OnStartCall;

    public void CallUSer(Contact c)
    {
    }

    void Start()
    {
        SingletonMonoBehavior<MemoryHelper>.Instance.RegisterLowMemCbs(ClearList, GetContacts);
    }

    
    
    public void GetContacts()
    {
        
        // Only this one paged request, with arguments 1 and 50, is made. The Then callback
        // rebuilds the list once the users arrive.
        UserNetworkManager.GetAllDomainUsersPaged(1, 50).Then(domainUsers =>
        {
            ClearList();

            foreach (var user in domainUsers)
            {
                ContactListItem(user);
            }
            
        }).Finally(() => {

        });
    }
    
    public void SearchContacts(string input)
    {
        // Passing true also finds inactive children, so items hidden by an earlier search can be
        // shown again.
        var allContacts = ContentListHolder.GetComponentsInChildren<ContactListItem>(true).ToList();
        
        if (string.IsNullOrEmpty(input))
        {
            allContacts.ForEach(contactItem =>
            {
                contactItem.gameObject.SetActive(true);
            });    
            
            return;
        }
        
        allContacts.ForEach(contactItem =>
        {
            // Case-insensitive substring match on email or full name. For example, input "ANN"
            // keeps visible any contact whose email contains "ann".
            if (contactItem.Contact.Email.ToLower().Contains(input.ToLower()) || contactItem.Contact.GetFullName().ToLower().Contains(input.ToLower()))
            {
                contactItem.gameObject.SetActive(true);
            }
            else
            {
                contactItem.gameObject.SetActive(false);
            }
                
        });
    }
    
    public void ContactListItem(AppUser user)
    {
        
        // The signed-in user is skipped, so it never appears in the list.
        if (user.IsActiveUser())
        {
            return;
        }

        // Clones the template under the template's own parent, resets its local transform and
        // activates it, so the clone shows even if the template is inactive.
        GameObject go = Instantiate(ContactPrefab.gameObject, ContactPrefab.transform.parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        ContactListItem contactListItem = go.GetComponent<ContactListItem>();
        // Recorded here so ClearList can destroy it later.
        AllContactsGameObjects.Add(contactListItem);
        contactListItem.Init(user);
    }

    public void ClearList()
    {
        foreach (var item in AllContactsGameObjects)
        {
            Destroy(item.gameObject);
        }
        
        AllContactsGameObjects.Clear();
    }

    void Update()
    {

    }
}
