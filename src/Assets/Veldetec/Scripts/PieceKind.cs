/*
 * Names seven piece kinds; Normal, value zero, is the default.
 */
using UnityEngine;

[System.Serializable]
public enum PieceKind
{
	Normal,
	Small,
	Large,
	Black,
	Takenoko,
	Tall,
	Heavy
}
