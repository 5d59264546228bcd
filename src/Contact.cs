/*
 * Plain data holder joining a contact's ids, owner, status and user details.
 */
using SELVEVIK.Data.Users;

public class Contact
    {
        public string ContactGuid;
        public string ContactOwner;
        public string ContactId;
        public ContactStatus ContactStatus;
        public AppUser UserDetails;
    }
