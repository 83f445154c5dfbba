using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using DG.Tweening;
public class gamemenu : MonoBehaviour {
	public Image backgr;
	public RectTransform[] menus;
	public int curmenu;
	bool working;
	public bool showach=true;
	public GameObject Achievements;

	public void Start(){
		if (showach) {
			StartCoroutine (showachievements());
		}
	}
	/// <summary>
	/// After one second, fades the achievements panel in over one second, keeps it visible for
	/// about two more, fades it out and deactivates it.
	/// </summary>
	IEnumerator showachievements(){
		yield return new WaitForSeconds (1);
		Achievements.SetActive (true);
		Achievements.GetComponent<CanvasGroup> ().DOFade (1, 1);
		yield return new WaitForSeconds (3);
		Achievements.GetComponent<CanvasGroup> ().DOFade (0, 1);
		yield return new WaitForSeconds (1);
		Achievements.SetActive (false);
	}
	//when you win
	public void won(){
		sound.Instance.play (10); //win sound
		// Stores whole seconds since the level loaded under a key equal to the level's index, e.g.
		// 83.7 seconds in level 4 saves 83 under "4". Any earlier value is overwritten.
		PlayerPrefs.SetInt (string.Empty + Application.loadedLevel, (int)Time.timeSinceLevelLoad);
		// Sends the device identifier, level index and elapsed seconds as a custom analytics
		// event.
		Analytics.CustomEvent ("Won", new Dictionary<string, object> {
			{ "UserId", string.Empty+SystemInfo.deviceUniqueIdentifier },
			{ "Level", string.Empty+Application.loadedLevel },
			{ "Time", (int)Time.timeSinceLevelLoad}
		});
		StartCoroutine (wone ());
	}
	IEnumerator wone(){
		yield return new WaitForSeconds (2);
		// Two seconds after a win, menu 1 opens. A loss opens menu 2 after the same delay.
		openmenu (1); //end menu
	}
	public void lost(){
		sound.Instance.play (11); //lose sound
		Analytics.CustomEvent ("Lost", new Dictionary<string, object> {
			{ "UserId", string.Empty+SystemInfo.deviceUniqueIdentifier },
			{ "Level", string.Empty+Application.loadedLevel },
			{ "Time", (int)Time.timeSinceLevelLoad}
		});
		StartCoroutine (loste ());
	}
	IEnumerator loste(){
		yield return new WaitForSeconds (2);
		openmenu (2);
	}
	//animations for menu in dotween
	public void openmenu(int val){
		backgr.enabled = true;
		// The menu starts at 1% size and springs to full size over 0.5 seconds. curmenu records it
		// so the close, retry and exit coroutines shrink the same panel.
		menus [val].transform.localScale = new Vector3 (0.01f, 0.01f, 0.01f);
		menus [val].gameObject.SetActive (true);
		menus [val].transform.DOScale (1, 0.5f).SetEase (Ease.OutBack);
		curmenu = val;
	}
	/// <summary>
	/// Calls are ignored while working is true. closemenue sets the flag for the whole shrink
	/// animation.
	/// </summary>
	public void closemenu(){ if (working)return; StartCoroutine (closemenue());}
	IEnumerator closemenue(){
		working = true;
		yield return menus [curmenu].transform.DOScale (0.01f, 0.5f).SetEase (Ease.InBack).WaitForCompletion ();
		menus [curmenu].gameObject.SetActive (false);
		backgr.enabled = false;
		working = false;
	}
	public void retry(){ if (working)return; StartCoroutine (retrye());}
	IEnumerator retrye(){
		yield return menus [curmenu].transform.DOScale (0.01f, 0.5f).SetEase (Ease.InBack).WaitForCompletion ();
		menus [curmenu].gameObject.SetActive (false);
		// Waits for the fade to black before reloading the current level.
		yield return StartCoroutine (fader.Instance.fade(true));
		Application.LoadLevel (Application.loadedLevel);
	}
	public void exit(){
		if (working)return;
		// Reports the quit, with the same fields as the win and loss events, before leaving.
		Analytics.CustomEvent ("Quit", new Dictionary<string, object> {
			{ "UserId", string.Empty+SystemInfo.deviceUniqueIdentifier },
			{ "Level", string.Empty+Application.loadedLevel },
			{ "Time", (int)Time.timeSinceLevelLoad}
		});
		StartCoroutine (exite());
	}
	IEnumerator exite(){
		yield return menus [curmenu].transform.DOScale (0.01f, 0.5f).SetEase (Ease.InBack).WaitForCompletion ();
		menus [curmenu].gameObject.SetActive (false);
		yield return StartCoroutine (fader.Instance.fade(true));
		// After shrinking the menu and fading out, loads scene 0.
		Application.LoadLevel (0);
	}
}
