/*
 * Commands that drive the game, grouped as game flow, kitty and course actions, tutorial and panel
 * toggles, ads, leaderboards, achievements, Play service, purchases, sharing and debugging. Only
 * NoOperation is pinned to 0, so every other value is its position in the declaration, and
 * inserting a member shifts every number after it.
 */
namespace Dratetix
{
  public enum Command
  {
    // Generic controls
    NoOperation=0,
    StartGame,
    GameOver,
    RestartGame,
    PauseGame,
    PauseForTutorial,
    ResumeGame,
    BackToTitle,
    Escape,

    // Game operations
    MoveCameraForCourse,
    CreateKitty,
    SetKittySkin,
    DropKitty,
    BeginKittyCharge,
    BeginKittyRun,
    BeginKittySlide,
    KittyJump,
    MoveKittyOverTime,
    ChangeKittyFacing,
    UnlockKitty,
    AppendCourse,

    UpdateDifficulty,
    CreateBox,
    DropBox,
    CreateFruit,
    DropFruit,
    EatFruit,
    RemoveFruit,

    ShowPromptNice,
    ShowPromptSweet,

    // Tutorial operations that modify the actual game
    NextKitty,
    PrevKitty,
    cmdToggleSettingsPnl,
    ToggleSound,
    cmdShowCreditsPnl,
    cmdToggleTutPnl,
    cmdToggleTutorial,
    cmdTutBtnUpdate,

    ShowAds,
    ShowLeaderboard,
    ShowAchievement,

    // Achievements & Leaderboards
    UpdateAchievementProgress,
    ClaimAchievementReward,

    // Google Play Services
    ConnectPlayService,
    DisconnectPlayService,

    /// <summary>
    /// Ads removal can be toggled, bought, or applied directly by disabling ads.
    /// </summary>
    TurnOnOffAdsRemoval,
    PurchaseAdsRemoval,
    DisableAds,

    // Social
    ShareHighscore,
    ShareVideo,

    // Workflow testing and debugging
    PlayVideo,// Command.PlayVideo
    ToggleRecording
  }
}
