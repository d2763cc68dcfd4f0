/*
 * Holds per-stage tables as three static methods, each returning a new UnityScript Array of 80
 * boxed values: a time, a score and a ship kind. The tables are parallel, so one index selects one
 * stage across all three. Going by the grouping comments in the ship table, each run of five is
 * one stage group, so index 7 gives 45f, 15000 and ShipKind.Light.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class InitSettingsOfStages : MonoBehaviour {
	/// <summary>
	/// Entries are boxed floats, so a reader must cast each one to float. Because each call builds
	/// a fresh Array, a caller's edits never reach later calls.
	/// </summary>
	public static Array InitTimeOfStages () {
		return new Array(new object[] {
			15f, 20f, 20f, 25f, 25f, 40f, 25f, 45f, 90f, 120f, 
			150f, 125f, 60f, 60f, 90f, 30f, 90f, 120f, 180f, 90f, 
			25f, 25f, 40f, 135f, 45f, 70f, 70f, 70f, 130f, 150f, 
			20f, 25f, 55f, 55f, 30f, 30f, 40f, 30f, 150f, 140f, 
			60f, 15f, 50f, 60f, 40f, 40f, 135f, 45f, 60f, 150f, 
			60f, 15f, 50f, 60f, 40f, 150f, 135f, 45f, 60f, 40f, 
			40f, 30f, 45f, 150f, 60f, 45f, 40f, 105f, 200f, 60f,
			30f, 50f, 120f, 30f, 30f, 45f, 50f, 180f, 45f, 150f
		});
	}
	/// <summary>
	/// Entries here are boxed ints, not floats, so casting one straight to float fails at runtime.
	/// Keep the count at 80 so the table stays aligned with the other two.
	/// </summary>
	public static Array InitScoreOfStages () {
		return new Array(new object[] {
			7000, 6000, 11000, 7200, 10000, 26000, 11000, 15000, 55000, 75000,
			100000, 85000, 18000, 16000, 28000, 9000, 60000, 90000, 100000, 28000,
			12000, 11800, 17000, 75000, 17000, 22000, 22000, 22000, 75000, 90000,
			13000, 10500, 20000, 50000, 14000, 13500, 15000, 13000, 100000, 100000,
			22000, 12000, 17500, 25000, 10000, 15000, 70000, 20000, 16000, 75000,
			22000, 12000, 17500, 25000, 10000, 75000, 70000, 20000, 16000, 15000,
			9000, 18000, 13500, 80000, 15000, 15000, 13500, 25000, 85000, 15000,
			12000, 15000, 75000, 10000, 10000, 13500, 17500, 100000, 17500, 80000
			});
	}
	/// <summary>
	/// Holds boxed ShipKind values. Adding or removing a single entry shifts every later stage out
	/// of step with the time and score tables.
	/// </summary>
	public static Array InitShipOfStages () {
		return new Array(new object[] {
			//stage1.1~5
			ShipKind.Small ,ShipKind.Small ,ShipKind.Small ,ShipKind.Small ,ShipKind.Small,
			//stage2.1~5
			ShipKind.Normal ,ShipKind.Light, ShipKind.Light, ShipKind.Normal, ShipKind.Normal ,
			//stage3.1~5
			ShipKind.Normal ,ShipKind.Normal ,ShipKind.Small ,ShipKind.Small ,ShipKind.VerySmall ,
			//stage4.1~5
			ShipKind.VerySmall ,ShipKind.Normal ,ShipKind.Normal ,ShipKind.Normal ,ShipKind.Light,
			ShipKind.Small, ShipKind.Small, ShipKind.Small, ShipKind.Normal, ShipKind.Small,
			ShipKind.Light, ShipKind.Small, ShipKind.Light, ShipKind.Normal, ShipKind.Normal,
			ShipKind.Small, ShipKind.Small, ShipKind.Small, ShipKind.Normal, ShipKind.Small,
			ShipKind.Light, ShipKind.Small, ShipKind.Light, ShipKind.Normal, ShipKind.Normal,
			ShipKind.Light, ShipKind.VerySmall, ShipKind.Small, ShipKind.Small, ShipKind.Light,
			ShipKind.Small, ShipKind.Normal, ShipKind.Small, ShipKind.Light, ShipKind.Normal,
			ShipKind.Small, ShipKind.VerySmall, ShipKind.VerySmall, ShipKind.Small, ShipKind.Light,
			ShipKind.Normal, ShipKind.Normal, ShipKind.Small, ShipKind.Light, ShipKind.Small,
			ShipKind.VerySmall, ShipKind.Light, ShipKind.Small, ShipKind.Normal, ShipKind.Small,
			ShipKind.Small, ShipKind.VerySmall, ShipKind.Light, ShipKind.Normal, ShipKind.Small,
			ShipKind.Small, ShipKind.Small, ShipKind.Normal, ShipKind.VerySmall, ShipKind.VerySmall,
			ShipKind.Light, ShipKind.Light, ShipKind.Normal, ShipKind.Light, ShipKind.Normal
		});
	}
    public virtual void Main(){}
}
