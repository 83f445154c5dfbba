using DG.Tweening;
using UnityEngine;

public class turnandjump : MonoBehaviour
{
	private UnityEngine.UI.Image img;

	private void Awake()
	{
		img = GetComponent<UnityEngine.UI.Image>();
	}

	public void work()
	{
		img.enabled = true;
		base.transform.localEulerAngles = Vector3.zero;
		base.transform.localScale = new Vector3(0.075f, 0.075f, 0.075f);
		base.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 6f, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
		base.transform.DOScale(0.083f, 0.75f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
	}

	public void stop()
	{
		img.enabled = false;
		DOTween.Kill(base.transform);
	}
}
