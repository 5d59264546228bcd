/*
 * Enumerates seven admission values, with None as the default zero value.
 */
namespace Teldazo.Data
{
    public enum ImmersiveRoomAdmissionType { None, ForGuestsOnly, ForEveryone, AccessPermitted, GuestUsers, OwnerIncluded, MicrophoneDisable }
}
