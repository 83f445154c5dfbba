/*
 * work shows the image and loops two tweens: a full linear spin every 6 s and a scale pulse
 * between 0.075 and 0.083. stop hides the image and kills both tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class turnandjump : MonoBehaviour
{
	private Image img;

	private void Awake()
	{
		img = GetComponent<Image>();
	}

	public void work()
	{
		img.enabled = true;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = new Vector3(0.075f, 0.075f, 0.075f);
		transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 6f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
		transform.DOScale(0.083f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
	}

	public void stop()
	{
		img.enabled = false;
		DOTween.Kill(transform);
	}
}
