/*
 * Static helpers for immersive room data. They check against UTC whether a meeting is running,
 * check ownership by owner id, and combine the two into join permission. They also cache the room
 * list locally through ES3 under a single key and keep supported platforms as bit flags in an
 * integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontline.Data;
using Frontline.ScriptableData.Variables;
using SELVEVIK.Data.Users;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using static Frontline.Data.ImmersiveRoomProperties;

namespace SELVEVIK.Modules.ImmersiveRoom
{
    public static class ImmersiveRoomUtils
    {
        public static bool IsMeetingInProgress(this ImmersiveRoomProperties roomProperties)
        {
            return IsMeetingInProgress(roomProperties as ImmersiveRoomPropertiesShortData);
        }

        public static bool IsMeetingInProgress(ImmersiveRoomPropertiesShortData roomProperties)
        {
            DateTime dateTimeNow = DateTime.UtcNow;
            
            // Both bounds are inclusive, and the dates are compared directly with UtcNow. Without
            // an end date, the meeting counts as running from its start onward.
            if (roomProperties.HasEndDate)
                return dateTimeNow >= roomProperties.MeetingStartDate &&
                       dateTimeNow <= roomProperties.MeetingEndDate;

            return dateTimeNow >= roomProperties.MeetingStartDate;
        }

        public static bool CanJoinRoom(this ImmersiveRoomProperties data, ScriptableVariable<AppUser> activeUser)
        {
            // Owners may join at any time; everyone else only between the start and the end.
            return ValidateOwnership(data, activeUser) || HasRoomMeetingStarted(data);
        }

        public static bool HasRoomMeetingStarted(this ImmersiveRoomProperties data)
        {
            return data.MeetingStartDate <= DateTime.UtcNow &&
                   (!data.HasEndDate || DateTime.UtcNow <= data.MeetingEndDate);
            
        }

        public static bool ValidateOwnership(this ImmersiveRoomProperties data, ScriptableVariable<AppUser> activeUser)
        {
            // A room with no owner compares null with the user's id, which is false unless that id
            // is also null.
            return data.Owner?.id == activeUser.Value.id;
        }

        public static bool ValidateOwnership(ImmersiveRoomProperties data, AppUser activeUser)
        {
            return data.Owner?.id == activeUser.id;
        }

        public static Option<List<ImmersiveRoomPropertiesShortData>> LoadRoomsLocally()
        {
            try
            {
                // Any exception from ES3 is logged and returned as None instead of being thrown.
                return ES3.Load<List<ImmersiveRoomPropertiesShortData>>("AllImmersiveRooms");
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return Option.None;
            }
        }

        public static void SaveRoomsLocally(List<ImmersiveRoomPropertiesShortData> allRooms)
        {
            try
            {
                ES3.Save("AllImmersiveRooms", allRooms);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static Option<ImmersiveRoomPropertiesShortData> GetLocalRoom(string roomId)
        {
            try
            {
                // Bind runs the lookup only when a list was loaded; when no room id matches,
                // FirstOrDefault gives null, and that null is what gets converted to the returned
                // Option.
                return LoadRoomsLocally().Bind(GetRoomById(roomId));
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return Option.None;
            }
        }

        private static Func<List<ImmersiveRoomPropertiesShortData>, Option<ImmersiveRoomPropertiesShortData>> GetRoomById(string roomId)
        {
            return rooms => { return rooms.FirstOrDefault(room => room.RoomId == roomId); };
        }

        public static void AddSupportedPlatform(this ImmersiveRoomProperties roomProperties, SupportedPlatformsTypes platform)
        {
            // Each platform is one bit at its enum value: adding platform 2 to flags 1 (binary
            // 001) gives 1 | 4 = 5 (binary 101). Adding the same platform twice changes nothing.
            roomProperties.SupportedPlatforms |= (1 << (int)platform);
        }
        
        public static bool HasSupportedPlatform(this ImmersiveRoomProperties roomProperties, SupportedPlatformsTypes platform)
        {
            // Shifts the platform's bit down to position 0 and tests for oddness: flags 5 with
            // platform 2 gives 5 >> 2 = 1, which is odd, so true; platform 1 gives 2, which is
            // even, so false.
            return ((roomProperties.SupportedPlatforms >> (int)platform) % 2 == 1);
        }

        public static bool HasAnySupportedPlatform(this ImmersiveRoomProperties roomProperties)
        {
            return roomProperties.SupportedPlatforms > 0;
        }
    }
}
