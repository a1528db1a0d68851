/// <summary>
/// Game loop states numbered from Inactive at 0, so inserting a member renumbers every later one.
/// </summary>
public enum GameState {
 Inactive=    0,

    // Lead in states
    LeadIn,

    // Normal running state
    Running,
    ReadyPending,

    // Paused state
    Paused,
    PausedForTutorial,

    // Game/Round over states
    GameOver,
    CanRestart,
    Restarting,
    ResetSelf
}
