/*
 * Lightweight user record for display, convertible to and from AppUser by implicit operators that
 * copy the same eight fields. It repeats AppUser's name helpers, but its initials rule differs.
 */
using System;
using Newtonsoft.Json;

namespace SELVEVIK.Data.Users
{
    [Serializable]
    public class AppUserShort
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "_id")]
        public string id;

        public string UserName = "";
        public string Name = "";
        public string LastName = "";
        public string Email = "";
        public string UserIcon = "";
        public bool IsGuest;
        public string DeviceGuid;
        public string AvatarBackground;

        /// <summary>
        /// UserName is not copied and stays "", and a null AppUser throws NullReferenceException.
        /// </summary>
        public static implicit operator AppUserShort(AppUser other)
        {
            return new AppUserShort
                   {
                       id              = other.id,
                       Name            = other.Name,
                       LastName        = other.LastName,
                       IsGuest         = other.IsGuest,
                       Email           = other.Email,
                       DeviceGuid      = other.DeviceGuid,
                       UserIcon        = other.UserIcon,
                       AvatarBackground = other.AvatarBackground
                   };
        }

        public static implicit operator AppUser(AppUserShort other)
        {
            // Everything not copied, including UserName, permissions and lastOnlineTime, keeps its
            // initializer, so the result reports IsOnline and HasOnlineData as false.
            return new AppUser()
                   {
                       id              = other.id,
                       Name            = other.Name,
                       LastName        = other.LastName,
                       IsGuest         = other.IsGuest,
                       Email           = other.Email,
                       DeviceGuid      = other.DeviceGuid,
                       UserIcon        = other.UserIcon,
                       AvatarBackground = other.AvatarBackground,
                   };
        }

        public string GetFullNameOrGuest()
        {
            // An empty or null Email means "Guest" whatever the names are.
            if (string.IsNullOrEmpty(Email))
                return "Guest";

            return GetFullName();
        }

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

        public string GetInitials()
        {
            // Unlike AppUser, guests get no special case and only two empty strings give "NA"; a
            // null name adds nothing, so "" and "lee" give "L" and two nulls give an empty string.
            if ((Name == "") && (LastName == ""))
                return "NA";

            return
                (!string.IsNullOrEmpty(Name) ? Name[0].ToString().ToUpper() : "") + (!string.IsNullOrEmpty(LastName) ? LastName[0].ToString().ToUpper() : "");
        }
    }
}
