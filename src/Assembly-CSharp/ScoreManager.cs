/*
 * Tracks the match every half second. It shows the elapsed level time, totals the soldiers in each
 * player's known keeps into counter by player id, flags players who reach totalcap, and ends the
 * game through the menu object. Keeps are collected from Castle.onkeepchanged while this component
 * is enabled. Player 1's keep count decides the outcome: with none left the game is lost, and with
 * every keep owned it is won; finished makes either call happen only once. Player 1's displayed
 * soldier count is tweened toward its new total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
	[Serializable]
	public class savingdata
	{
		public int soldiercount;

		public bool limitreached;
	}

	public List<Castle> keeps = new List<Castle>();

	public int totalcap = 100;

	private float timer;

	public savingdata[] counter;

	public Text soldiercounter;

	public Text timertext;

	private int temphealth;

	private bool finished;

	private static ScoreManager _ins;

	public static ScoreManager Instance
	{
		get
		{
			if (_ins == null)
			{
				_ins = FindObjectOfType<ScoreManager>();
			}
			return _ins;
		}
	}

	private void Awake()
	{
		if (_ins == null)
		{
			_ins = this;
		}
	}

	private void OnEnable()
	{
		Castle.onkeepchanged += keepchange;
	}

	private void OnDisable()
	{
		Castle.onkeepchanged -= keepchange;
	}

	public void keepchange(Castle val)
	{
		if (!keeps.Contains(val))
		{
			keeps.Add(val);
		}
	}

	private void Start()
	{
		StartCoroutine(routine());
	}

	private IEnumerator routine()
	{
		yield return new WaitForSeconds(0.5f);
		while (true)
		{
			timer = Time.timeSinceLevelLoad;
			int minutes = Mathf.FloorToInt(timer / 60f);
			// Example: 125.4 s gives minutes 2 and seconds 5, shown as "02 : 05".
			int seconds = (int)(timer - minutes * 60f);
			timertext.text = string.Format("{0:00} : {1:00}", minutes, seconds);
			// Index 0 is not reset, and only ids from 1 up are totalled, so counter needs a slot
			// for every player id that appears.
			for (int j = 1; j < counter.Length; j++)
			{
				counter[j].soldiercount = 0;
				counter[j].limitreached = false;
			}
			int keepcount = 0;
			for (int i = 0; i < keeps.Count; i++)
			{
				if (!finished && keeps[i].playerid == 1)
				{
					keepcount++;
				}
				if (keeps[i].playerid >= 1)
				{
					counter[keeps[i].playerid].soldiercount += keeps[i].soldiercount;
				}
			}
			if (!finished)
			{
				if (keepcount == 0)
				{
					finished = true;
					GameObject.Find("menu").GetComponent<gamemenu>().lost();
				}
				else if (keepcount == keeps.Count)
				{
					finished = true;
					GameObject.Find("menu").GetComponent<gamemenu>().won();
				}
			}
			for (int i = 0; i < keeps.Count; i++)
			{
				if (keeps[i].playerid >= 1 && totalcap <= counter[keeps[i].playerid].soldiercount)
				{
					counter[keeps[i].playerid].limitreached = true;
				}
			}
			if (temphealth != counter[1].soldiercount)
			{
				// temphealth is animated over 0.45 s and each tween step rewrites the text, so the
				// number counts toward the new total instead of jumping.
				DOTween.To(() => temphealth, x => temphealth = x, counter[1].soldiercount, 0.45f).OnUpdate(changehealth);
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	private void changehealth()
	{
		soldiercounter.text = string.Empty + temphealth;
	}
}
