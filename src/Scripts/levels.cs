/*
 * Sets up one level button from PlayerPrefs. A saved time under the level's number unlocks the
 * level and earns stars, and a saved time for the previous level makes it playable. It also stores
 * the three star thresholds under "time" plus the level once.
 */
using UnityEngine;
using UnityEngine.UI;

public class levels : MonoBehaviour
{
    public bool open = false;
    public bool playable = false;
    public int level = 1;
    public int[] times;
    public int curtime = 0;

    public Image[] stars;
    public Image closed;
    public Image locked;
    public Button button;

    void Start()
    {
        if (PlayerPrefs.HasKey("" + level))
        {
            open = true;
            playable = true;

            curtime = PlayerPrefs.GetInt("" + level);

            // Each threshold the saved time beats enables one star; with times 60, 90, 120, a time
            // of 80 lights stars[1] and stars[0] but not stars[2].
            if (curtime < times[0])
            {
                stars[2].enabled = true;
            }
            if (curtime < times[1])
            {
                stars[1].enabled = true;
            }
            if (curtime < times[2])
            {
                stars[0].enabled = true;
            }
        }
        if (PlayerPrefs.HasKey("" + (level - 1)))
        {
            playable = true;
        }

        if (open || playable)
        {
            button.enabled = true;
        }

        if (!open)
        {
            closed.enabled = true;
        }
        if (!playable)
        {
            locked.enabled = true;
        }


        if (!PlayerPrefs.HasKey("time" + level))
        {
            PlayerPrefs.SetString("time" + level, "" + times[0] + "," + times[1] + "," + times[2]);
        }
    }

}
