using UnityEngine;

public class destroyvis : MonoBehaviour
{
	private void Start()
	{
		if (new Rect(0f, 0f, Screen.width, Screen.height).Contains(Camera.main.WorldToScreenPoint(base.transform.position)))
		{
			base.transform.position = new Vector3(base.transform.position.x, 200f, base.transform.position.z);
		}
	}
}
