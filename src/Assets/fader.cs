/*
 * Fades a full-screen image. Start makes it opaque black and fades it out over 1.3 seconds.
 * fade(true) fades back to black and can be yielded on, so callers load a scene only after the
 * screen is dark.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
public class fader : MonoBehaviour {
	private static fader _ins;
	public static fader Instance{
		get{
			if(_ins==null){
				// The first fader found is cached. Awake also claims the slot if it is still
				// empty.
				_ins=FindObjectOfType<fader>();
			}
			return _ins;
		}
	}
	void Awake(){
		if (_ins == null) {
			_ins=this;
		}
	}
	public Image img;
	public void Start(){
		img.color = new Color(0, 0, 0, 1);
		StartCoroutine(Instance.fade (false));
	}
	public IEnumerator fade(bool val){
		if (val) {
			yield return img.DOFade (1, 1.3f).SetEase (Ease.Linear).WaitForCompletion ();
		}
		else {
			yield return img.DOFade (0, 1.3f).SetEase (Ease.Linear).WaitForCompletion ();
		}
	}
}
