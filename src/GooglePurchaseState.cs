  
/*
 * Purchase outcome codes, as Play Billing reports them: purchased 0, canceled 1, refunded 2.
 */
using UnityEngine;


public enum GooglePurchaseState
{
  PURCHASED=0,
  CANCELED=1,
  REFUNDED=2
}
