/*
 * Moves the game camera. A left-button drag that starts off any keeplayer object pans a target
 * position, newpos. A vertical right-button drag on desktop, or a two-touch pinch on mobile,
 * produces a zoom delta. datacalc turns that delta into height and forward motion, clamps newpos
 * to rect and eases the real camera toward it each frame. In the editor, keys also change time
 * scale, load scenes and toggle a coordinates label.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class cam : MonoBehaviour {
	Vector3 newpos;
	Vector3 newposstart;
	Vector3 startpos;
	float startmouse;
	public float movespeed=0.1f;
	/// <summary>
	/// The fields serve as bounds: x and y are the minimum and maximum X, and width and height are
	/// the minimum and maximum Z.
	/// </summary>
	public Rect rect=new Rect(-80,80,-110,70);
	public LayerMask keeplayer;
	public bool holded;
	public bool holded2;
	void Awake(){
		Application.targetFrameRate=40;
		DOTween.Init ();
	}
	IEnumerator Start(){
		yield return new WaitForFixedUpdate ();
		Vector3 keeppos=GameObject.FindWithTag ("Player1").transform.position;
		// Starts 20 units above and 20 units behind, in -Z, the object tagged Player1.
		transform.position=new Vector3 (keeppos.x, 20, keeppos.z-20);
		newpos = transform.position;
	}
	void Update(){
		controls ();
		if (Application.isEditor) {
			if(Input.GetKey(KeyCode.Space)){
				Time.timeScale=5;
			}else{
				Time.timeScale=1;
			}
			if(Input.GetKey(KeyCode.Alpha1)){
				Application.LoadLevel(0);
			}
			if(Input.GetKey(KeyCode.Alpha2)){
				Application.LoadLevel(1);
			}
			if(Input.GetKey(KeyCode.Alpha3)){
				GameObject.Find("Coordinates").GetComponent<UnityEngine.UI.Text>().enabled=true;
			}
			if(Input.GetKey(KeyCode.Alpha4)){
				GameObject.Find("Coordinates").GetComponent<UnityEngine.UI.Text>().enabled=false;
			}
		}
	}
	void controls(){
		Ray camRay=Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// A press only starts panning when the cursor misses keeplayer objects, so clicking a keep
		// does not drag the view.
		if (!Physics.Raycast (camRay, out hit, 1000, keeplayer)) {
			if(Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1)){
				holded=true;
				startpos=new Vector3(Input.mousePosition.x, 0, Input.mousePosition.y);
				newposstart=newpos;
			}
		}
		if (holded && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(1)) {
			// The offset is inverted and divided by 20. For example, dragging 100 pixels right
			// moves newpos 5 units toward -X.
			Vector3 dis=new Vector3(startpos.x-Input.mousePosition.x, 0, startpos.z-Input.mousePosition.y)/20;
			newpos=dis+ newposstart;
				
		}
		if(holded){
			if(Input.GetMouseButtonUp(0) || Input.GetMouseButton(1)){
				holded=false;
			}
		}
		if(Application.isMobilePlatform){
			controlsmobile();
		}else{
			controlsdesktop();
		}
		
	}

	void controlsmobile(){
		float delta=0;
		if (Input.GetMouseButton(0) && Input.GetMouseButtonDown(1)) {
			holded2=true;
			// Stores the distance between the first two touches. Each later frame's delta is the
			// change in that distance, so spreading the fingers gives a positive delta.
			startmouse=Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			newposstart=newpos;
		}
		if (holded2 && Input.GetMouseButton(0) && Input.GetMouseButton(1)) {
			delta= Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position)-startmouse;
			startmouse=Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		}
		if(holded2){
			if(Input.GetMouseButtonUp(1)){
				holded2=false;
			}
		}
		datacalc (delta);
	}
	void controlsdesktop(){
		
		float delta=0;
		if (Input.GetMouseButtonDown(1) && !Input.GetMouseButtonDown(0)) {
			holded2=true;
			startmouse=Input.mousePosition.y;
		}
		if (holded2 && Input.GetMouseButton(1) && !Input.GetMouseButtonDown(0)) {
			// Delta is the mouse's vertical movement since the last frame, and upward movement is
			// positive.
			delta=-(startmouse-Input.mousePosition.y);
			startmouse=Input.mousePosition.y;
		}
		if(holded){
			if(Input.GetMouseButtonUp(1)){
				holded2=false;
			}
		}
		datacalc (delta);
	}
	void datacalc(float delta){
		newpos += -Vector3.up * delta * 0.05f;
		// Inside heights 7 to 40, a positive delta lowers the camera and moves it forward equally.
		// For example, delta 20 gives 1 unit down and 1 unit forward. At the limits, only the
		// height is clamped.
		if(newpos.y>7 && newpos.y<40){
			newpos+=Vector3.forward * delta * 0.05f;
		}else{
			newpos=new Vector3(newpos.x,Mathf.Clamp(newpos.y,7,40),newpos.z);
		}
		newpos = new Vector3 (Mathf.Clamp (newpos.x, rect.x, rect.y), newpos.y, Mathf.Clamp (newpos.z, rect.width, rect.height));
		// Covers 20% of the remaining distance each frame. The pitch follows the current height
		// plus 30, so at height 20 the camera tilts 50 degrees.
		transform.position = Vector3.Lerp (transform.position, newpos, 0.2f);
		transform.eulerAngles =new Vector3 (transform.position.y + 30, 0, 0);
	}
}
