/*
 * Lists four grab states; None, value zero, is the default.
 */
using UnityEngine;

[System.Serializable]
public enum GrabStatus
{
    None,
    Ready,
    Grab,
    Release,
}
