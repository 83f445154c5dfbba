/*
 * On start, lifts the object to height 200 if its position is on screen.
 */
using UnityEngine;

public class destroyvis : MonoBehaviour
{
	private void Start()
	{
		if (new Rect(0f, 0f, Screen.width, Screen.height).Contains(Camera.main.WorldToScreenPoint(transform.position)))
		{
			transform.position = new Vector3(transform.position.x, 200f, transform.position.z);
		}
	}
}
