/*
 * Native dialog outcomes, numbered from YES at 0 through DECLINED at 4 in declaration order.
 */
using UnityEngine;


public enum IOSDialogResult {
        YES,
        NO,
        RATED,
        REMIND,
        DECLINED,
};
