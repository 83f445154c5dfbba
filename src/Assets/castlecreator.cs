/*
 * Rebuilds castles from the PlayerPrefs string savedata, which holds comma-separated triples of x,
 * z and owner id. For each triple it instantiates keepobj at ground level, sets its playerid,
 * enables its Castle and appends a line to the datas label.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
public class castlecreator : MonoBehaviour {
	public GameObject keepobj;
	public Text datas;

	void Awake(){
		string d = PlayerPrefs.GetString ("savedata");
		string[] data = d.Split (","[0]);
		string ds = string.Empty;
		// An empty or comma-free string splits into one element, and then nothing is built.
		if (data.Length == 1)
			return;
		for (int i = 0; i < data.Length; i+=3) {
			// Uses the invariant culture so the '.' decimals written by castlesaver parse on any
			// locale.
			Vector3 pos = new Vector3 (float.Parse(data [i], CultureInfo.InvariantCulture), 0, float.Parse(data [i + 1], CultureInfo.InvariantCulture));
			GameObject keep = (GameObject)Instantiate (keepobj, pos, transform.rotation);
			Castle cur = keep.GetComponent<Castle> ();
			cur.playerid = int.Parse (data [i+2]);
			cur.enabled = true;
			ds += string.Empty + float.Parse (data [i], CultureInfo.InvariantCulture) + " : " + float.Parse (data [i + 1], CultureInfo.InvariantCulture) +" : "+ int.Parse ( data [i + 2])+ "\n";
		}
		datas.text = ds;
	}
}
