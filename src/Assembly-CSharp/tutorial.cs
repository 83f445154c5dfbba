/*
 * Types tutorial pages into txt one at a time. The first page appears after 1.5 s, and change then
 * steps curval by ±1 within the array bounds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class tutorial : MonoBehaviour
{
	public Text txt;

	public string[] texts;

	public int curval;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(1.5f);
		startwritings(curval);
	}

	private void startwritings(int val)
	{
		DOTween.Kill(txt);
		txt.text = string.Empty;
		// Periods become line breaks, and the array entry itself is overwritten.
		texts[val] = texts[val].Replace(".", "\n");
		txt.DOText(texts[val], 1.5f);
	}

	public void change(int val)
	{
		sound.Instance.play(12);
		if ((val != 1 || curval != texts.Length - 1) && (val != -1 || curval != 0))
		{
			curval += val;
			startwritings(curval);
		}
	}
}
