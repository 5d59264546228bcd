/*
 * Holds a user's profile, permissions and session details, serialized with Json.NET, and derives
 * display and search text from the names and email. Online state is read from lastOnlineTime,
 * compared with the UTC clock over a 30-second window and kept out of serialization. The initials
 * helpers reuse one StringBuilder per instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace SELVEVIK.Data.Users
{
    [Serializable]
    public class AppUser
    {
        /// <summary>
        /// Mapped to "_id" in JSON and left out when null, so a user without an id is sent without
        /// the key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "_id")]
        public string id;

        public string UserName = "";
        public string Name = "";
        public string LastName = "";
        public string Email = "";
        public string Password = "";
        public string PreferredLanguage = "";
        public string Phone = "";
        public string Company = "";
        public string Fax = "";
        public string Workspace = "";
        public string AvatarModelUrl = "";
        public string AvatarBackground;

        /// <summary>
        /// NullValueHandling.Ignore also skips a JSON null on read, leaving the field at its
        /// initializer: 0 for this int, and true for IsRightHanded below.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int UserBodyType;

        public int UserType;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public bool IsRightHanded = true;

        public List<string> permissionsKeys = new ();

        [NonSerialized] public DateTime lastOnlineTime = DateTime.MinValue;

        [JsonIgnore] public bool EmailConfirmed;

        public bool IsGuest;
        public string LastOpenedProject;

        public string deviceType;

        public bool SkipValidationForSignup;
        public string ValidationId;

        public string DeviceGuid;

        public string UserIcon = "";
        public string LastProject = "";

        [JsonIgnore] public string UserToken = "";

        public bool? AllowPerformanceData;
        public bool canSeeCad;
        public bool IsWorkspaceOwner;

        private StringBuilder stringBuilder = new();
        private string        searchString;

        private const           int OnlineTimeOut = 30;
        /// <summary>
        /// True while the last sighting is under 30 seconds old, e.g. 25 seconds ago gives true and
        /// 31 gives false; the MinValue start gives false.
        /// </summary>
        public bool IsOnline => lastOnlineTime > DateTime.UtcNow.AddSeconds(-OnlineTimeOut);
        /// <summary>
        /// False until lastOnlineTime moves off its MinValue start, which tells a user never seen
        /// apart from one who went offline.
        /// </summary>
        public bool HasOnlineData => lastOnlineTime != DateTime.MinValue;

        public string SearchString
        {
            get
            {
                // Built once and cached; later changes to the names or Email are not reflected
                // while the cache is non-empty. With Name "Ann", LastName "Lee" and an empty Email
                // it is "Ann Lee".
                if (string.IsNullOrEmpty(searchString))
                {
                    searchString = GetFullName() + Email;
                }
                return searchString;
            }
        }

        public string GetGuestName()
        {
            if (!string.IsNullOrEmpty(Email))
            {
                return Email;
            }
            else
            {
                return "Guest";
            }
        }

        public string GetFullNameOrGuest()
        {
            if (string.IsNullOrEmpty(Email))
            {
                return "Guest";
            }
            return GetFullName();
        }

        /// <summary>
        /// With firstNameFull false, "Ann" and "Lee" give "A. Lee", and an empty Name gives "Lee";
        /// the default joins both with a space even when one is empty.
        /// </summary>
        public string GetFullName(bool firstNameFull = true)
        {
            if (firstNameFull)
            {
                return Name + " " + LastName;
            }

            if (Name.Length > 0)
            {
                return Name[0] + ". " + LastName;
            }

            return LastName;
        }

        /// <summary>
        /// Guests take a separate rule; otherwise the first letters of Name and LastName are joined
        /// and upper-cased, e.g. "ann" and "lee" give "AL", and two empty or null names give "NA".
        /// </summary>
        public string GetInitials()
        {
            if (IsGuest)
            {
                return GetGuestInitials();
            }

            if (string.IsNullOrEmpty(Name) && string.IsNullOrEmpty(LastName))
                return "NA";

            // The shared builder still holds the previous result, so it is cleared before each
            // use.
            stringBuilder.Clear();

            if (Name.Length > 0)
            {
                stringBuilder.Append(Name[0]);
            }

            if (LastName.Length > 0)
            {
                stringBuilder.Append(LastName[0]);
            }

            return stringBuilder.ToString().ToUpper();
        }

        private string GetGuestInitials()
        {
            if (string.IsNullOrEmpty(Name))
                return "G";

            stringBuilder.Clear();

            var space = Name.IndexOf(' ');

            // Uses the letter after the first space only when that space is neither first nor
            // last, e.g. "guest two" gives "GT" and "guest " gives "G".
            if (space > 0 && space < Name.Length - 1)
            {
                stringBuilder.Append(Name[0]);
                stringBuilder.Append(Name[space + 1]);
            }
            else
            {
                stringBuilder.Append(Name[0]);
            }

            return stringBuilder.ToString().ToUpper();
        }

        public bool IsContain(string input)
        {
            // Case-insensitive substring match against Email or the space-joined full name.
            return Email.ToLower().Contains(input.ToLower()) || GetFullName().ToLower().Contains(input.ToLower());
        }

        public bool HavePermission(string permission)
        {
            // A null permissions list means no permissions rather than an error.
            return permissionsKeys != null && permissionsKeys.Contains(permission);
        }

        public override bool Equals(object other)
        {
            // Equality is by id alone, so two users with null ids compare equal; any non-AppUser
            // argument gives false.
            var appUser = other as AppUser;

            return appUser != null && appUser.id == id;
        }
    }
}
