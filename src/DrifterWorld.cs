using UnityEngine;

[System.Serializable]
public class DrifterWorld : MonoBehaviour {
	public GameObject prefabDrifter;
	public override void Start () {
		CreateDrifter ();
	}
	public override void CreateDrifter () {
		Random.InitState (System.Environment.TickCount);
		Collider clCol = GetComponent<Collider>();
		var b = clCol.bounds;
		GameObject drifter = Instantiate(prefabDrifter, new Vector3(
			Random.Range(b.min.x, b.max.x), -1, Random.Range(b.min.z, b.max.z)),
			Quaternion.identity);
	}
	public override void OnTriggerExit (Collider other) {
		if (other.tag == "Drifter") {
			Destroy (other.gameObject);
			CreateDrifter ();
		}
	}
    public override void Main(){}
}
