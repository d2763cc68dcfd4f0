/*
 * Names five animation modes; KinokoAnimationIdle, value zero, is the default.
 */
using UnityEngine;

[System.Serializable]
public enum KinokoAnimationMode
{
    KinokoAnimationIdle,
    KinokoAnimationDrag,
    KinokoAnimationRotate,
    KinokoAnimationBalance,
    KinokoAnimationWink,
}
