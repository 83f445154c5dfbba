/*
 * Deactivates its own GameObject on its first Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class disablethis : MonoBehaviour {
	void Start () {
		gameObject.SetActive (false);
	}
}
