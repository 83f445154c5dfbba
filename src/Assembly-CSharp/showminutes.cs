/*
 * Shows three saved times for the current level. They are read from the PlayerPrefs key "time"
 * plus the level index, stored as a comma-separated string of whole seconds. If the key is
 * missing, nothing changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class showminutes : MonoBehaviour
{
	public Text[] achievements;

	private int minutes;

	private int seconds;

	private int[] times = new int[3];

	private void Start()
	{
		if (PlayerPrefs.HasKey("time" + Application.loadedLevel))
		{
			string[] parts = PlayerPrefs.GetString("time" + Application.loadedLevel).Split(char.Parse(","));
			times[0] = Int32.Parse(parts[0]);
			times[1] = Int32.Parse(parts[1]);
			times[2] = Int32.Parse(parts[2]);
			// Example: 125 seconds gives minutes 2 and seconds 5, shown as 02:05.
			minutes = Mathf.FloorToInt(times[0] / 60f);
			seconds = (int)(times[0] - minutes * 60f);
			achievements[0].text = string.Format("{0:00}:{1:00}", minutes, seconds);
			minutes = Mathf.FloorToInt(times[1] / 60f);
			seconds = (int)(times[1] - minutes * 60f);
			achievements[1].text = string.Format("{0:00}:{1:00}", minutes, seconds);
			minutes = Mathf.FloorToInt(times[2] / 60f);
			seconds = (int)(times[2] - minutes * 60f);
			achievements[2].text = string.Format("{0:00}:{1:00}", minutes, seconds);
		}
	}
}
