/// <summary>
/// Room status provides an easy way of determining if the RTM is ready to use or not. 
/// For more information about the room status types, 
/// please see the RoomStatus section of 
/// <a href='https://developer.android.com/google/play-services/lib-log.html#roomstatus'>Setting Up Status Codes</a>.
/// 
/// @see GetRoomStatus
/// </summary>
public enum GP_RTM_RoomStatus
{
    /// <summary>
    /// Value -1, which lies outside the 0 to 3 range of real room statuses.
    /// </summary>
    ROOM_VARIANT_DEFAULT = -1,
    ROOM_STATUS_INVITING = 0,
    ROOM_STATUS_AUTO_MATCHING = 0x1,
    ROOM_STATUS_CONNECTING = 0x2,
    /// <summary>
    /// Value 3 is the state in which the room can be used for messaging.
    /// </summary>
    ROOM_STATUS_ACTIVE = 0x3
}
