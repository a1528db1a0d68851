/*
 * In-app purchase contract for ads removal: initialize, buy, or restore an earlier purchase.
 */
using Dratetix;
using UnityEngine;

namespace Dratetix
{
  /// <summary>
  /// Interface for dratetix billing.
  /// </summary>
  public interface IPurchaseAdsRemoval
  {
    void initialize();
    void purchase();
    void restorePurchase();
  }
}
