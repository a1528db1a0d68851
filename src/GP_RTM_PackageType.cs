/// <summary>
/// RTM package type.
/// 
/// @see GP_RealTimeMultiplayerManager.SendUnreliableMessageToOthers
/// @see GP_RealTimeMultiplayerManager.SendReliableMessageToOthers
/// </summary>
public enum GP_RTM_PackageType
{
    /// <summary>
    /// Value 0, the same number as GP_RTM_MessageType.Reliable.
    /// </summary>
    RELIABLE = 0,
    /// <summary>
    /// Value 1, the same number as GP_RTM_MessageType.Unreliable.
    /// </summary>
    UNRELIABLE  = 0x1
}
