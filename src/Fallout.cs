/*
 * Handles a Player-tagged collider entering this trigger: it ends the game, plays the fall-out
 * sound at cam2 when an AudioSource is attached, shows a half-second splash and destroys the
 * player.
 */
using UnityEngine;

[System.Serializable]
public class Fallout : MonoBehaviour {
	public Camera cam1;
	public Camera cam2;
	public AudioClip fallOutSound;
	public GameObject prefabSplash;
	public virtual void OnTriggerEnter (Collider other){
		if(other.tag == "Player"){
			// The gameOver flag keeps a later entry from ending the game a second time.
			if (!MainScript.gameOver)
				MainScript.DoGameOver ();
			if (GetComponent<AudioSource> ())
				AudioSource.PlayClipAtPoint (fallOutSound, cam2.transform.position);
			GameObject splash = Instantiate (
				                    prefabSplash, other.transform.position, Quaternion.identity);
			Destroy (splash, 0.5f);
			Destroy (other.gameObject);
		}
	}
    public virtual void Main(){}
}
