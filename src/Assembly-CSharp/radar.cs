/*
 * Draws a minimap in which each keep gets a diamond and each soldier a dot. Markers are created
 * when Castle.onkeepchanged or soldier.onsoldierchanged fires, and they are coloured by owner.
 * calculatepos maps world x and z into the panel's anchored space, using factors built once in
 * Awake. Soldier dots move every half second and the camera marker every physics step, while keep
 * diamonds are placed once when they are added.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class radar : MonoBehaviour
{
	private Transform camerat;
	public RectTransform camerasign;
	public GameObject dot;
	public GameObject diamond;
	private Rect size;
	public List<Castle> keeps = new List<Castle>();
	public List<soldier> soldiers = new List<soldier>();

	private void Awake()
	{
		// size is reused as four numbers: x and y become scale factors and width and height the
		// world x and z centres. All four come from the camera component's rect spans, which are
		// widened by 5% and 10%.
		size = new Rect(GetComponent<RectTransform>().sizeDelta.x, GetComponent<RectTransform>().sizeDelta.y, 0f, 0f);
		Rect rect = Camera.main.transform.GetComponent<cam>().rect;
		size.x = size.x / ((rect.y - rect.x) * 1.05f);
		size.y = size.y / ((rect.height - rect.width) * 1.1f);
		size.width = (rect.x + rect.y) / 2f;
		size.height = (rect.width + rect.height) / 2f;
	}

	private void OnEnable()
	{
		Castle.onkeepchanged += keepchange;
		soldier.onsoldierchanged += soldierchange;
	}

	private void OnDisable()
	{
		Castle.onkeepchanged -= keepchange;
		soldier.onsoldierchanged -= soldierchange;
	}

	private void Start()
	{
		camerat = Camera.main.transform;
		StartCoroutine("updatemap");
		StartCoroutine("updatecamera");
	}

	private IEnumerator updatemap()
	{
		while (true)
		{
			for (int i = 0; i < soldiers.Count; i++)
			{
				soldiers[i].dot.anchoredPosition = calculatepos(soldiers[i].transform.position);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	private IEnumerator updatecamera()
	{
		while (true)
		{
			camerasign.anchoredPosition = calculatepos(camerat.position);
			yield return new WaitForFixedUpdate();
		}
	}

	public void keepchange(Castle val)
	{
		// A keep that is already shown only has its diamond recoloured after an ownership change.
		if (keeps.Contains(val))
		{
			val.dot.transform.GetComponent<Image>().color = val.colors[Mathf.Abs(val.playerid)];
			return;
		}
		GameObject newdot = (GameObject)Instantiate(diamond, transform.position, transform.rotation);
		keeps.Add(val);
		val.dot = newdot.GetComponent<RectTransform>();
		newdot.GetComponent<Image>().color = val.colors[val.playerid];
		newdot.transform.SetParent(transform);
		// Sibling index 0 draws a new marker beneath the panel's existing children.
		newdot.transform.SetSiblingIndex(0);
		val.dot.anchoredPosition = calculatepos(val.transform.position);
	}

	public void soldierchange(soldier val, bool appear)
	{
		if (appear)
		{
			if (soldiers.Contains(val))
			{
				return;
			}
			GameObject newdot = (GameObject)Instantiate(dot, transform.position, transform.rotation);
			soldiers.Add(val);
			val.dot = newdot.GetComponent<RectTransform>();
			newdot.GetComponent<Image>().color = val.home.colors[val.home.playerid];
			newdot.transform.SetParent(transform);
			newdot.transform.SetSiblingIndex(0);
			val.dot.anchoredPosition = calculatepos(val.transform.position);
		}
		else
		{
			// The dot's object is not destroyed here; the soldier destroys its own dot when it
			// dies.
			soldiers.Remove(val);
		}
	}

	private Vector2 calculatepos(Vector3 pos)
	{
		return new Vector2((pos.x - size.width) * size.x, (pos.z - size.height) * size.y);
	}
}
