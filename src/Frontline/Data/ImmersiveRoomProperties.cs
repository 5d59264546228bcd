using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Teldazo.Data;

namespace Frontline.Data
{
    /// <summary>
    /// The whole setting of an immersive room: the short data the rooms list shows, plus its
    /// environment, connected digital twin, access rules and what participants may do inside.
    /// </summary>
    [Serializable]
    public class ImmersiveRoomProperties : ImmersiveRoomPropertiesShortData
    {
        /// <summary>
        /// Each platform is one bit of <see cref="SupportedPlatforms"/>.
        /// </summary>
        public enum SupportedPlatformsTypes
        {
            Windows,
            Linux,
            Android,
            IOS,
            WebGL,
            HoloLens,
            Ios = IOS
        }

        public string RoomDescription;
        public string RoomPassword;
        public string Workspace;
        public DateTime CreationDate;
        public string EnvironmentAddress;
        public string LocalThumbnailPath;

        public string ConnectedDigitalTwinId;
        public string ConnectedDigitalTwinProjectId;
        public int SupportedPlatforms;

        public bool IsRestrictedAccess;
        public ImmersiveRoomAdmissionType AdmissionType;
        public List<string> InvitedUsers = new List<string>();

        public bool IsChatAllowed;
        public bool IsAddMediaAllowed;
        public bool IsEditMediaAllowed;
        public bool IsPointerAllowed;
        public bool IsInvitationsAllowed;
        public bool IsMicrophonesDisabled;
        public bool IsForceParticipantsView;

        /// <summary>
        /// The permissions panel's name for <see cref="IsRestrictedAccess"/>.
        /// </summary>
        [JsonIgnore]
        public bool IsRoomRestrictedAccess
        {
            get => IsRestrictedAccess;
            set => IsRestrictedAccess = value;
        }
    }
}
