/// <summary>
/// Leaderboard collection scope and time-span options as fixed integer codes.
/// </summary>
public enum GCCollectionType {
    FRIENDS = 0,
    GLOBAL = 1
}

public enum GCBoardTimeSpan {
    TODAY = 0,
    WEEK = 1,
    ALL_TIME = 2
}
