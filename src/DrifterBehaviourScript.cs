/*
 * Moves the object horizontally by a fixed, randomly chosen step on every physics update.
 */
using UnityEngine;

[System.Serializable]
public class DrifterBehaviourScript : MonoBehaviour {
	Vector3 direction;
	float maxSpeed = 0.02f;
	public virtual void Start () {
		// X and z each fall between -0.02 and 0.02 and y stays zero, so a diagonal step can reach
		// about 0.028 units.
		direction = new Vector3 (Random.Range(-maxSpeed, maxSpeed), 0, Random.Range(-maxSpeed, maxSpeed));
	}
	public virtual void FixedUpdate () {
		Vector3 temp = transform.position;
		temp.x = transform.position.x + direction.x;
		transform.position = temp;
		temp = transform.position;
		temp.z = transform.position.z + direction.z;
		transform.position = temp;
	}
    public virtual void Main(){}
}
