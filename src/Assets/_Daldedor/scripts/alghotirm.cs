/*
 * Pressing Down Arrow computes the formation offset for value, using the same square-ring math as
 * soldier.calculateformation. Example: value 2 gives ring 2 and offset (1, 0).
 */
using UnityEngine;

public class alghotirm : MonoBehaviour
{
	public float value;

	private void calculate()
	{
		float ring = Mathf.Ceil(Mathf.Sqrt(value));
		float ringstart = (ring - 1f) * (ring - 1f) + 1f;
		float half = Mathf.Floor(ring / 2f);
		float side = 1f;
		if (ring % 2f == 1f)
		{
			side = -1f;
		}
		float ringend = ring * ring;
		float span = (ringend - ringstart) / 2f;
		Vector2 offset;
		if (value <= span + ringstart)
		{
			offset = new Vector2(half * side, value - ringstart);
		}
		else
		{
			offset = new Vector2((half + (span + ringstart - value)) * side, span);
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			calculate();
		}
	}
}
