/*
 * Keys for tracked stats. Lifetime totals and kitty unlock flags come first, then per-round values
 * begin at Score. Only TotalGameOver is pinned to 0, so each key's number is its position in the
 * declaration.
 */
using UnityEngine;

namespace Dratetix
{
  public enum PropertyName
  {
    TotalGameOver=0,
    TotalFruitEaten,
    TotalAppleEaten,
    TotalBananaEaten,
    TotalKiwiEaten,
    TotalOrangeEaten,
    TotalPapayaEaten,
    TotalPineappleEaten,
    TotalWatermelonEaten,
    TotalCakePassed,
    TotalCatUnlocked,
    ChocoUnlocked,
    VanillaUnlocked,
    MrWhiteUnlocked,
    HolaUnlocked,
    PuddinUnlocked,
    LuckyUnlocked,
    SushiUnlocked,
    PanUnlocked,
    BatcatUnlocked,
    GingerUnlocked,
    MiltonUnlocked,
    TotalBoxEntered,
    TotalSlideBoxEntered,
    TotalWingedBoxEntered,
    Achievements,

    // config only
    Score,
    /// <summary>
    /// Score is 26 and BoxEntered is 27, counting from TotalGameOver at 0.
    /// </summary>
    BoxEntered,
    WingedBoxEntered,
    SlideBoxEntered,
    JumpBoxEntered,
    WingedJumpBoxEntered,
    FruitEaten,
    Combo,
    KittyId,
    DistanceToCenter
  }
}
