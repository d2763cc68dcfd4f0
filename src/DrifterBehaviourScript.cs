using UnityEngine;

[System.Serializable]
public class DrifterBehaviourScript : MonoBehaviour {
	Vector3 direction;
	float maxSpeed = 0.02f;
	public virtual void Start () {
		direction = new Vector3 (Random.Range(-maxSpeed, maxSpeed), 0, Random.Range(-maxSpeed, maxSpeed));
	}
	public virtual void FixedUpdate () {
		float x = transform.position.x + direction.x;
		Vector3 temp = transform.position;
		temp.x = x;
		transform.position = temp;
		float z = transform.position.z + direction.z;
		temp = transform.position;
		temp.z = z;
		transform.position = temp;
	}
    public virtual void Main(){}
}
