using System;
using SELVEVIK.Data.Users;

namespace Frontline.Data
{
    /// <summary>
    /// What the rooms list shows of an immersive room: its name, owner, thumbnail and meeting time.
    /// The server's room list and the local copy of it hold this shape.
    /// </summary>
    [Serializable]
    public class ImmersiveRoomPropertiesShortData
    {
        public string RoomId;
        public string RoomName;
        public AppUserShort Owner;
        public string ThumbnailUrl;
        public bool IsPublic;

        /// <summary>
        /// Meeting times are in UTC; without an end date the meeting runs from its start onward.
        /// </summary>
        public DateTime MeetingStartDate;
        public DateTime MeetingEndDate;
        public bool HasEndDate;

        /// <summary>
        /// Marks an entry that stands in the list while the room is still loading; its item shows
        /// the loading panel and takes no clicks.
        /// </summary>
        public bool isLoading;
    }
}
