/*
 * Drifts a sprite cloud. Every 0.1 seconds it moves by direction. When its x/z position leaves
 * boundries, changestyle respawns it at a random spot with a new scale of 0.8–1.2 times the
 * original and a new drift of up to 0.02 per axis per step.
 */
using UnityEngine;
using System.Collections;

public class cloud : MonoBehaviour {
	public Vector3 direction;
	public Rect boundries;
	public float startscale;
	void Start () {
		GetComponent<SpriteRenderer> ().enabled = true;
		startscale = transform.localScale.x;
		changestyle ();
		StartCoroutine (routine ());
	}
	IEnumerator routine(){
		while (true) {
						if (outofboundries()) {
								changestyle ();
						}
						transform.position += direction;
						yield return new WaitForSeconds (0.1f);
				}
	}
	void changestyle(){
		float val = Random.Range (0.8f, 1.2f);
		transform.localScale = new Vector3 (startscale * val, startscale * val, startscale * val);
		direction=new Vector3(Random.Range(-0.02f,0.02f),0, Random.Range(-0.02f,0.02f));
		// The respawn area is ±100 and is not checked against boundries. A spot outside boundries
		// is simply replaced on the next tick.
		transform.position=new Vector3(Random.Range (-100f, 100f), Random.Range(8f,12f), Random.Range (-100f, 100f));
	}
	bool outofboundries(){
		if (!boundries.Contains (new Vector2 (transform.position.x, transform.position.z))) {
			return true;
		}
		return false;
	}
}
