/// <summary>
/// Participant statuses let you see a participant's status in a room.
/// 
/// @see GPRTM_Participant
/// </summary>
public enum GP_RTM_ParticipantStatus
{
    /// <summary>
    /// Numbered 0 through 6, so a raw status integer from the platform casts directly to a member.
    /// </summary>
    STATUS_NOT_INVITED_YET = 0,
    STATUS_INVITED = 0x1,
    STATUS_JOINED = 0x2,
    STATUS_DECLINED = 0x3,
    STATUS_LEFT = 0x4,
    STATUS_FINISHED = 0x5,
    STATUS_UNRESPONSIVE = 0x6
}
