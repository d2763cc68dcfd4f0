/*
 * Spawns the drifter prefab at a random x/z within this object's collider bounds, at height -1, on
 * Start and again each time an exiting Drifter-tagged object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class DrifterWorld : MonoBehaviour {
	public GameObject prefabDrifter;
	public virtual void Start () {
		CreateDrifter ();
	}
	public virtual void CreateDrifter () {
		// Reseeds Unity's shared random generator from the tick count on every spawn.
		Random.InitState (System.Environment.TickCount);
		Collider clCol = GetComponent<Collider>();
		var b = clCol.bounds;
		GameObject drifter = Instantiate(prefabDrifter, new Vector3(
			Random.Range(b.min.x, b.max.x), -1, Random.Range(b.min.z, b.max.z)),
			Quaternion.identity);
	}
	public virtual void OnTriggerExit (Collider other) {
		if (other.tag == "Drifter") {
			Destroy (other.gameObject);
			CreateDrifter ();
		}
	}
    public virtual void Main(){}
}
