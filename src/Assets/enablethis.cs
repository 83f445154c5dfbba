/*
 * Activates its own GameObject, which converts to true while it exists.
 */
using UnityEngine;
using UnityEngine.UI;
public class enablethis : MonoBehaviour {
	void Start () {
		gameObject.SetActive (gameObject);
	}
}
