/*
 * Plain field container for one virtual room's settings, with no logic or validation;
 * VirtualRoomResponseData holds it as room beside the room's procedure when getRoomData reads a
 * room.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.VirtualRooms
{
	public class VirtualRoomData
	{
        public string RoomIdentifier;
        public string RoomName;
        public bool PasswordRequired;
        public bool RequireAdmission;
        public string OwnerRef;
        public List<string> Admins;
        public bool AllowVideo;
        public string Password;
        public string ProcedureRef;
        public DateTime DateCreated;
        public DateTime StartDate;
        public string Data;
        public string ProcedureWorkspace;
        public string RoomToken;
    }
}
