/*
 * Names of the events raised as play proceeds, covering the game loop, score and combo,
 * achievements, kitty movement, box and fruit contact, course and cake falls, UI panels, store and
 * Play service setup, and tutorial steps. Dummy holds 0, so the first real event, SessionStart, is
 * 1. Every later value follows declaration order, so inserting a member shifts every number after
 * it.
 */
using UnityEngine;

namespace Dratetix
{
  public enum EventName
  {
    /// <summary>
    /// A placeholder at 0, so a default EventName value names no real event.
    /// </summary>
    Dummy = 0,

    // Game logic loop
    SessionStart,     // EventName.SessionStart=1
    GameReady,        // EventName.GameReady
    GameStarted,      // EventName.GameStarted
    GamePaused,       // EventName.GamePaused
    GamePausedForTutorial,
    GameResumed,      // EventName.GameResumed
    GameOver,         // EventName.GameOver
    ResetEnd,         // EventName.ResetEnd
    InterludeBegin,   // EventName.InterludeBegin
    InterludeEnd,     // EventName.InterludeEnd

    // Score & Combo
    GainScore,        // EventName.GainScore
    UpdateScore,      // EventName.UpdateScore
    GainCombo,        // EventName.GainCombo
    LoseCombo,        // EventName.LoseCombo


    // Achievement and fruit related events
    KittyUnlocked,    // EventName.KittyUnlocked
    AchievementUnlocked,

    // Watch other's broadcast for achievement unlock events
    RemoteAchievementUnlocked,

    // When ever environment is updated
    EnvironmentUpdate,  // EventName.EnvironmentUpdate

    SoundToggled,
    PlaybackTransit,
    RecorderReady,

    LogoDisplayed,
    TitleLateInit,

    ObjectButtonDown,
    ObjectButtonUp,

    // Kitty events
    KittyCreated,
    KittyDropped,
    KittyLanded,
    KittyFall,
    /// <summary>
    /// Kitty events mostly come in Begin and End pairs that mark the start and finish of one
    /// action, such as a charge, run, slide or box hit.
    /// </summary>
    KittyChargeBegin,
    KittyChargeEnd,
    KittyRunBegin,
    KittyRunEnd,
    KittySlideBegin,
    KittySlideEnd,
    KittySlideIntoBox,
    KittySlideThroughBox,
    KittyEatFruit,      // Kitty eat the fruit
    KittyHitBoxBegin,
    KittyHitBoxEnd,
    KittyJumpBegin,
    KittyFallen,
    KittyMissBox,
    KittyPreTransitionBegin,
    KittyPreTransitionEnd,
    KittyTransitionBegin,
    KittyTransitionEnd,
    KittyFallIntoBox,
    KittyLandOnCake,
    KittyRotateAngles,
    KittyRotateFwdAngles,
    KittyRotateBakAngles,



    // Cake course events
    CourseReady,
    CourseAssembled,
    CourseFallen,     // Course Falls
    CakeFallen,

    // Boxes
    BoxLanded,
    BoxReady,
    BoxBumpedEnd,        // Receive Hit, end bumping...
    BoxCrashKittyBegin,
    BoxCrashKittyEnd,

    // Fruits
    FruitLanded,
    FruitReady,
    FruitReadyToRemove,

    // Floatings
    FloatTextExpired,   // FloatText is cleaned out from the hierarchy
    FloatScoreExpired,  // FloatScore is cleaned out from the hierarchy

    // Activity occured in ui panel
    SwitchKittyBegin,
    SwitchKittyEnd,

    /// <summary>
    /// Readiness events for in-app purchase, the ads removal check and the Play service.
    /// </summary>
    IAPInitialized,
    AdsRemovalChecked,
    PlayServiceInitialized,
    PlayServiceDisconnected,
    AchievementsLoaded,
    PreShowAds,


    /// <summary>
    /// Settings panel toggle and update notifications, matching the tutorial panel pair at the end
    /// of the list.
    /// </summary>
    onSettingsPnlToggled,
    onSettingsPnlUpdated,

    /// <summary>
    /// Tutorial flow: each step has a Begin event, and TutorialEnd closes the sequence.
    /// </summary>
    RunTutorBegin,
    SlideTutorBegin,
    JumpTutorBegin,
    GoalTutorBegin,
    TutorialEnd,
    SlideTutorShown,
    JumpTutorShown,
    FirstJumpBox,
    IntroCompleted,
    IntroLevelUp,
    PreviousTip,
    NextTip,
    onTutPnlToggled,
    onTutPnlUpdated
  }
}
