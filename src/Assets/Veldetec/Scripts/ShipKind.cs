/*
 * Names four ship kinds; Normal, value zero, is the default.
 */
using UnityEngine;

[System.Serializable]
public enum ShipKind
{
	Normal,
	Small,
	Light,
	VerySmall
}
