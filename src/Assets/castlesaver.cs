/*
 * A level editor. Right-clicking the floor places a flat marker; right-clicking anything else
 * destroys its root object. Left-dragging a placed marker moves it along the floor. SaveCastles
 * writes every castlesave's position and CastleId to PlayerPrefs in the format castlecreator
 * reads.
 */
using System.Globalization;
using UnityEngine;

public class castlesaver : MonoBehaviour {
	public GameObject place;
	Transform circle;
	RaycastHit hit;
	RaycastHit[] hits;
	public void SaveCastles(){
		castlesave[] data = FindObjectsOfType (typeof(castlesave)) as castlesave[];
		// Coordinates are rounded to one decimal, e.g. 3.14159 becomes 3.1. At least one
		// castlesave must exist because data[0] is read directly.
		string save = string.Empty + (Mathf.Round(data [0].transform.position.x*10)/10).ToString(CultureInfo.InvariantCulture) + "," + (Mathf.Round(data [0].transform.position.z*10)/10).ToString(CultureInfo.InvariantCulture) +","+data[0].CastleId;
		for (int i = 1; i < data.Length; i++) {
			save += "," + (Mathf.Round (data [i].transform.position.x*10)/10).ToString(CultureInfo.InvariantCulture) + "," + (Mathf.Round (data [i].transform.position.z*10)/10).ToString(CultureInfo.InvariantCulture) + "," + data[i].CastleId;
		}
		PlayerPrefs.SetString ("savedata", save);
		Application.LoadLevel (12);
	}
	void Update(){
		Ray camRay=Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Input.GetMouseButtonDown (1)) {
			if(Physics.Raycast(camRay, out hit, 1000)){
				if(hit.transform.name=="Floor"){
					// The marker is rotated 90 degrees about X to lie flat. It sits at 0.01
					// height, just above the floor.
					Instantiate(place, new Vector3(hit.point.x, 0.01f,hit.point.z), Quaternion.Euler(new Vector3(90,0,0)));
				}else{
					Destroy(hit.transform.root.gameObject);
				}
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			if(Physics.Raycast(camRay, out hit, 1000)){
				if(hit.transform.name=="Circle(Clone)"){
					circle=hit.transform;
				}
			}
		}
		if (Input.GetMouseButton (0)) {
			// All hits are scanned so the floor is found behind the dragged marker. If no floor is
			// hit, the marker moves to the origin.
			hits= Physics.RaycastAll(camRay, 1000);
			Vector3 newpos=Vector3.zero;
			for(int i=0; i<hits.Length; i++){
				if(hits[i].transform.name=="Floor"){
					newpos=hits[i].point;
				}
			}
			if(circle){
				circle.position=new Vector3(newpos.x,0.01f,newpos.z);
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			circle=null;
		}
		// The input axes pan the main camera one unit per frame at full deflection.
		Camera.main.transform.position += new Vector3 (Input.GetAxis ("Horizontal"), 0, Input.GetAxis ("Vertical"));
	}
}
