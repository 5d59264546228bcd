using System;
using SELVEVIK.Data.Users;
using UnityEngine;

namespace Frontline.Data
{
    /// <summary>
    /// One person in a call or an immersive room: who they are, on which device, and their state in
    /// the participants list (host, dialing, waiting for admission, last ping).
    /// </summary>
    [Serializable]
    public class Participant
    {
        public string UserId;
        public string Name;
        public string LastName;
        public string Email;
        public string UserIcon;
        public string AvatarBackground;
        public bool IsGuest;
        public string GuestName;

        public string DeviceID;
        public string DeviceType;

        public bool IsHost;
        public bool IsWaitingForApproval;
        public DateTime LastPingDate;

        public bool IsDialing;
        public float DialingSeconds;
        public string DialingText;

        public string FullName => Name + " " + LastName;

        /// <summary>
        /// With AddDeviceType, the participant is on this device and carries its device type.
        /// </summary>
        public static Participant CopyFromUser(AppUser user, bool AddDeviceType = true)
        {
            return new Participant
                   {
                       UserId           = user.id,
                       Name             = user.Name,
                       LastName         = user.LastName,
                       Email            = user.Email,
                       UserIcon         = user.UserIcon,
                       AvatarBackground = user.AvatarBackground,
                       IsGuest          = user.IsGuest,
                       GuestName        = user.IsGuest ? user.Name : string.Empty,
                       DeviceID         = user.DeviceGuid,
                       DeviceType       = AddDeviceType ? GetDeviceType() : null
                   };
        }

        /// <summary>
        /// The type of this device, as the participant pings report it.
        /// </summary>
        public static string GetDeviceType()
        {
            return SystemInfo.deviceType.ToString();
        }

        public string GetInitials() => ((AppUser)this).GetInitials();

        public string GetFullNameOrGuest() => ((AppUser)this).GetFullNameOrGuest();

        /// <summary>
        /// Another user, on their own device: no device type.
        /// </summary>
        public static explicit operator Participant(AppUser user) => CopyFromUser(user, false);

        public static explicit operator Participant(AppUserShort user) => CopyFromUser(user, false);

        /// <summary>
        /// The user in short form, as room events name them (id and device).
        /// </summary>
        public static explicit operator AppUserShort(Participant participant) => (AppUser)participant;

        /// <summary>
        /// The user the participant is, for what draws users (avatar, initials, name).
        /// </summary>
        public static implicit operator AppUser(Participant participant)
        {
            return new AppUser
                   {
                       id               = participant.UserId,
                       Name             = participant.Name ?? "",
                       LastName         = participant.LastName ?? "",
                       Email            = participant.Email ?? "",
                       UserIcon         = participant.UserIcon ?? "",
                       AvatarBackground = participant.AvatarBackground,
                       IsGuest          = participant.IsGuest,
                       DeviceGuid       = participant.DeviceID
                   };
        }
    }
}
