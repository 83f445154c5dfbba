/*
 * Runs one keep: it holds the owning side, level, health and a production meter, spawns soldiers,
 * merges idle soldiers into knights, and takes damage, repairs, upgrades and captures from
 * incoming points. Start derives health, range, tag and colours from the inspector level and
 * owner, then FixedUpdate fills production each physics step and spends it on a villager or on one
 * upgrade point, depending on state. The checksoldiers coroutine runs once a second to merge
 * soldiers and refresh soldiercount, which in turn slows production. Points arrive through
 * healthchange or upgradenow, each taking an optional soldier whose leftover points are written
 * back onto it. The player script drives orders through assigntarget, assignupgrade and cancel,
 * while the button and menu helpers act only when playerid is 1.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Castle : MonoBehaviour
{
    /// <summary>
    /// Full health is keeplevel*10; Start overwrites this for owned keeps, and at level 0 health is
    /// measured against 10.
    /// </summary>
    public int health = 10;//krepost health
    /// <summary>
    /// 0 is neutral; a negative value -n marks a level 0 keep that side n is capturing, and colours
    /// are indexed by the absolute value.
    /// </summary>
    public int playerid = 1;//owning player
    public int keeplimit = 3;//max krepost level
    public int keeplevel = 1;//current keep level
    /// <summary>
    /// Scaled in FixedUpdate by (keeplevel*2)^0.85, so a level 0 keep produces nothing.
    /// </summary>
    public float plusproduction = 0.02f;//how much to get per tick

    public Image arrow;//arrow goes from krepost to other krepost
    public Image circle;//krepost selection circle
    public Image healthcircle;//radial progress
    public Image productioncircle;//radial progress
    public Image upgradecircle;//radial progress
    public Image rangecircle;//maximum range of assault

    /// <summary>
    /// remove keeps each soldier's place equal to its index in this list, and checksoldiers sums
    /// their health.
    /// </summary>
    public List<soldier> soldiers = new List<soldier>();

    /// <summary>
    /// Raised from Start, upgradenow and healthchange after the keep's level or owner is set;
    /// listeners receive this keep.
    /// </summary>
    public delegate void changekeep(Castle val);
    public static event changekeep onkeepchanged;

    public Castle target;
    /// <summary>
    /// Fills from 0 toward 1; reaching 1 spends it and resets it to 0.
    /// </summary>
    public float production = 0f;
    public Transform gatherpoint;

    /// <summary>
    /// One of idle, attacking or upgrading; in this class only upgrading changes how FixedUpdate
    /// spends a full meter.
    /// </summary>
    public string state = "idle";
    /// <summary>
    /// Points gathered toward the next level; the level-up needs (keeplevel+1)*10, for example 20
    /// to go from level 1 to 2.
    /// </summary>
    public int upgradesoldiers = 0;
    /// <summary>
    /// Recomputed as keeplevel*7.5+12.5: 12.5 at level 0, 20 at 1, 27.5 at 2, 35 at 3; player.cs
    /// compares drag distances with it.
    /// </summary>
    public float range = 40;

    [Space(15)]
    public GameObject soldierobj;
    public GameObject KnightPrefab;
    public GameObject[] keeps;
    public Color[] colors;
    public GameObject smoke;
    public RectTransform dot;

    [Space(15)]
    public Transform buttons;
    public GameObject cancelbutton;
    public GameObject upgradebutton;
    public Text keeptext;
    /// <summary>
    /// True for 0.1 s while openmenu starts its tweens, during which openclosecastle ignores new
    /// calls.
    /// </summary>
    public bool menuopen = false;
    /// <summary>
    /// Sum of the soldiers' health rather than their number, refreshed once a second by
    /// checksoldiers.
    /// </summary>
    public int soldiercount = 0;

    void Start()
    {
        // Owned keeps start at level 1 or more, with full health and the matching keep model; any
        // other keep is forced to level 0.
        if (playerid > 0)
        {
            if (keeplevel == 0)
            {
                keeplevel = 1;
            }
            health = keeplevel * 10;

            keeps[keeplevel - 1].SetActive(true);
        }
        else
        {
            keeplevel = 0;
        }

        keeptext.text = "" + keeplevel + "/" + keeplimit;
        gameObject.tag = "Player" + playerid;
        name = "Base" + playerid;

        healthcircle.color = new Color(colors[playerid].r, colors[playerid].g, colors[playerid].b, healthcircle.color.a);
        circle.color = new Color(colors[playerid].r, colors[playerid].g, colors[playerid].b, circle.color.a);

        // Shows upgrade progress as a fraction of the next level's cost.
        upgradecircle.fillAmount = upgradesoldiers * 1f / ((keeplevel + 1) * 10);
        onkeepchanged(this);

        range = (keeplevel * 7.5f) + 12.5f;

        // The range ring scales linearly with range, reaching 0.0505 at a range of 25; level 1
        // gives 0.0505*20/25 = 0.0404.
        rangecircle.transform.localScale = new Vector3(0.0505f * range / 25, 0.0505f * range / 25, 0.0505f * range / 25);

        if (playerid > 0)
        {
            rangecircle.enabled = true;
        }

        // The upgrade button stays usable while the keep can still level up or needs repair.
        if (keeplevel < keeplimit || health < (keeplevel * 10))
        {
            upgradebuttonprocess(true);
        }
        else
        {
            upgradebuttonprocess(false);
        }

        // A level 0 keep's health is shown against 10, the amount needed to capture it.
        if (keeplevel == 0)
        {
            healthcircle.fillAmount = health / 10f;
        }
        else
        {
            healthcircle.fillAmount = health / (keeplevel * 10f);
        }

        StartCoroutine(checksoldiers());
    }

    /// <summary>
    /// Loops forever, once a second: it merges three idle non-knight soldiers into one knight and
    /// then recomputes soldiercount.
    /// </summary>
    IEnumerator checksoldiers()
    {
        while (true)
        {
            var tempsoldiers = new List<soldier>();

            // Scans from the end of the list and stops as soon as three soldiers are collected.
            for (int i = soldiers.Count - 1; i > -1; i--)
            {
                if (soldiers[i].state == "idle" && (soldiers[i].knight == false))
                {
                    tempsoldiers.Add(soldiers[i]);
                }
                if (tempsoldiers.Count == 3)
                {
                    break;
                }
            }
            var place = new Vector3();
            if (tempsoldiers.Count == 3)
            {
                for (int i = 0; i < tempsoldiers.Count; i++)
                {
                    // The knight appears where the third collected soldier stood, which is the one
                    // with the lowest index of the three.
                    if (i == 2)
                    {
                        place = tempsoldiers[i].transform.position;
                    }
                    tempsoldiers[i].destroyimmediate();
                }

                createknight(place);
            }

            int count = 0;

            for (int i = 0; i < soldiers.Count; i++)
            {
                count += soldiers[i].health;
            }

            soldiercount = count;

            yield return new WaitForSeconds(1f);
        }
    }

    void FixedUpdate()
    {
        // Production pauses while the owner's ScoreManager counter reports its limit; Mathf.Abs
        // maps a keep being captured to the capturer's counter.
        if (!ScoreManager.Instance.counter[Mathf.Abs(playerid)].limitreached)
        {
            // Example: at level 1 with plusproduction 0.02 and no soldiers, 0.02*2^0.85 is about
            // 0.036, so the meter fills in about 28 steps; 40 soldier health points cut this to
            // 0.026.
            float newproduction = Mathf.Clamp(plusproduction * Mathf.Pow(keeplevel * 2, 0.85f) - (soldiercount * 0.00025f), 0f, 1f);

            production += newproduction;
        }

        // A full meter buys one upgrade point through upgradenow while upgrading, otherwise one
        // villager at gatherpoint.
        if (production >= 1f)
        {
            if (state == "upgrading")
            {
                upgradenow(1, null);
            }
            else
            {
                createvillager();
            }
            production = 0f;
        }
        production = Mathf.Clamp(production, 0f, 1f);
        productioncircle.fillAmount = production;
    }

    /// <summary>
    /// Sets an attack order on targetkeep, enables cancel, enables upgrade while something is left
    /// to upgrade or repair, and closes the menu.
    /// </summary>
    public void assigntarget(Castle targetkeep)
    {
        cancelbuttonprocess(true);
        if (keeplevel < keeplimit || health < (keeplevel * 10))
        {
            upgradebuttonprocess(true);
        }

        target = targetkeep;
        state = "attacking";

        openclosecastle(false);
    }

    public void assignupgrade()
    {
        // cancel runs first to drop any attack target and hide the arrow before the upgrade order
        // starts.
        cancel();
        cancelbuttonprocess(true);
        upgradebuttonprocess(false);
        state = "upgrading";
    }

    public void cancel()
    {
        cancelbuttonprocess(false);
        if (keeplevel < keeplimit || health < (keeplevel * 10))
        {
            upgradebuttonprocess(true);
        }

        arrow.enabled = false;
        target = null;
        state = "idle";

        openclosecastle(false);
    }

    /// <summary>
    /// Spends hlt points, first repairing health up to keeplevel*10, then adding to upgradesoldiers
    /// toward the next level; sld is destroyed once all its points are used, otherwise its health
    /// becomes the remainder. Example at level 1 with health 10, upgradesoldiers 18 and hlt 5: 2
    /// points finish the level (level 2, health 20, range 27.5), the other 3 go toward level 3, the
    /// soldier is destroyed and the circle shows 3/30.
    /// </summary>
    public void upgradenow(int hlt, soldier sld)
    {
        if (health < (keeplevel * 10))
        {
            // Points beyond the missing health carry on to the upgrade step; otherwise all of them
            // go to repair.
            if (hlt > ((keeplevel * 10) - health))
            {
                hlt -= ((keeplevel * 10) - health);
                health = keeplevel * 10;

            }
            else
            {
                health += hlt;
                hlt = 0;
                if (sld)
                {
                    sld.destroyimmediate();
                }
            }
            healthcircle.fillAmount = health / (keeplevel * 10f);

            sound.Instance.playwithpitch(9, transform.position, health * 3f);
        }

        if (upgradesoldiers < ((keeplevel + 1) * 10))
        {
            if (hlt > (((keeplevel + 1) * 10) - upgradesoldiers))
            {
                hlt -= (((keeplevel + 1) * 10) - upgradesoldiers);
                upgradesoldiers = (keeplevel + 1) * 10;
            }
            else if (keeplevel < keeplimit && hlt > 0)
            {
                upgradesoldiers += hlt;
                hlt = 0;
                if (sld)
                {
                    sld.destroyimmediate();
                }
            }

            // Level-up: swap the visible keep model, restore full health for the new level, and
            // recompute range and the range ring.
            if (upgradesoldiers == ((keeplevel + 1) * 10))
            {
                upgradesoldiers = 0;

                keeps[keeplevel - 1].SetActive(false);
                keeplevel++;
                keeptext.text = "" + keeplevel + "/" + keeplimit;
                keeps[keeplevel - 1].SetActive(true);

                health = keeplevel * 10;
                range = (keeplevel * 7.5f) + 12.5f;

                onkeepchanged(this);
                rangecircle.transform.localScale = new Vector3(0.0505f * range / 25, 0.0505f * range / 25, 0.0505f * range / 25);
            }

            // Points left after a level-up go toward the following level, if there is one.
            if (keeplevel < keeplimit && hlt > 0)
            {
                upgradesoldiers += hlt;
                hlt = 0;
                if (sld)
                {
                    sld.destroyimmediate();
                }
            }

            // Whatever was not spent stays on the soldier.
            if (sld)
            {
                sld.health = hlt;
            }

            sound.Instance.playwithpitch(9, transform.position, upgradesoldiers * 3f);

            upgradecircle.fillAmount = upgradesoldiers * 1f / ((keeplevel + 1) * 10);
        }

        // At the top level with full health nothing is left to spend, so the order ends and the
        // keep returns to idle.
        if (keeplevel == keeplimit && health == (keeplevel * 10))
        {
            cancel();
            cancelbuttonprocess(false);
            state = "idle";
        }
    }

    /// <summary>
    /// Shows or hides the selection circle and the button menu, only for player 1's keeps, and not
    /// while an earlier openmenu is still in its first 0.1 s.
    /// </summary>
    public void openclosecastle(bool val)
    {
        if (playerid != 1)
        {
            return;
        }
        if (menuopen)
        {
            return;
        }
        circle.enabled = val;

        StartCoroutine(openmenu(val));
    }

    public IEnumerator openmenu(bool val)
    {
        menuopen = true;

        // Stops tweens still running on buttons, but not on its parent, so a new open or close
        // replaces them.
        buttons.DOKill(false);
        if (val)
        {
            buttons.GetComponent<CanvasGroup>().DOFade(0.9f, 0.15f);
            buttons.parent.DOLocalMove(new Vector3(0, 0, -3.25f), 0.5f).SetEase(Ease.OutElastic);
            buttons.DOScale(1f, 0.15f);
            buttons.GetComponent<menulook>().SetLooking(true);
        }
        else
        {
            buttons.GetComponent<CanvasGroup>().DOFade(0, 0.5f);
            buttons.parent.DOLocalMove(new Vector3(0, 0, -1.25f), 0.5f);
            buttons.DOScale(0.01f, 0.5f);
            buttons.GetComponent<menulook>().SetLooking(false);
        }

        yield return new WaitForSeconds(0.1f);

        menuopen = false;
    }

    /// <summary>
    /// Enables the upgrade button in full colour, or disables it and greys it out.
    /// </summary>
    public void upgradebuttonprocess(bool val)
    {
        if (playerid != 1)
        {
            return;
        }
        if (val)
        {
            upgradebutton.GetComponent<Button>().enabled = true;
            upgradebutton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            upgradebutton.GetComponent<Button>().enabled = false;
            upgradebutton.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
        }
    }

    /// <summary>
    /// Does the same as upgradebuttonprocess, for the cancel button.
    /// </summary>
    public void cancelbuttonprocess(bool val)
    {
        if (playerid != 1)
        {
            return;
        }
        if (val)
        {
            cancelbutton.GetComponent<Button>().enabled = true;
            cancelbutton.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            cancelbutton.GetComponent<Button>().enabled = false;
            cancelbutton.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
        }
    }

    /// <summary>
    /// Applies hlt points from side val. Unless val is already capturing, the points wear down
    /// health, and at 0 the keep falls to level 0 and becomes -val. While the keep is -val, points
    /// raise health toward 10, and at 10 the capture completes for val at level 1. Both stages can
    /// run in one call: health 4 hit by hlt 7 leaves hlt 3 after the first stage, and the second
    /// stage sets health 3 and destroys the soldier.
    /// </summary>
    public void healthchange(int val, int hlt, soldier sld)
    {

        if (playerid != -val)
        {
            if (hlt > health)
            {
                hlt -= health;
                health = 0;
            }
            else
            {
                // A hit that doesn't break the keep also empties its production meter.
                health -= hlt;
                hlt = 0;
                production = 0f;
                if (sld)
                {
                    sld.destroyimmediate();
                }
            }
            // Damage makes repair possible, so upgrade is enabled.
            upgradebuttonprocess(true);

            // The keep falls: upgrade progress, production and the arrow are cleared, the keep
            // model is hidden, and the keep passes to the capturing side as -val.
            if (health <= 0)
            {
                upgradesoldiers = 0;
                upgradecircle.fillAmount = 0f;
                production = 0f;
                productioncircle.fillAmount = production;
                arrow.enabled = false;

                openclosecastle(false);

                if (keeplevel > 0)
                {
                    keeps[keeplevel - 1].SetActive(false);

                    keeplevel = 0;
                    keeptext.text = "" + keeplevel + "/" + keeplimit;
                }
                
                playerid = 0;

                playerid = -val;

                var newid = Mathf.Abs(playerid);

                onkeepchanged(this);

                healthcircle.color = new Color(colors[newid].r, colors[newid].g, colors[newid].b, healthcircle.color.a);
                circle.color = new Color(colors[newid].r, colors[newid].g, colors[newid].b, circle.color.a);

                rangecircle.enabled = false;
            }

            if (keeplevel == 0)
            {
                healthcircle.fillAmount = health / 10f;
            }
            else
            {
                healthcircle.fillAmount = health / (10f * keeplevel);
            }
        }

        // Capture stage: health counts toward 10, because the keep is at level 0 here.
        if (playerid == -val)
        {
            if (hlt > (10 - health))
            {
                hlt -= (10 - health);
                health = 10;

            }
            else if (hlt > 0)
            {
                health += hlt;
                hlt = 0;
                if (sld)
                {
                    sld.destroyimmediate();
                }
            }

            healthcircle.fillAmount = health / 10f;

            // Capture completes: the order is cleared and keeplevel goes from 0 to 1, so health 10
            // is already full health.
            if (health == 10)
            {
                state = "idle";
                target = null;
                playerid = val;

                gameObject.tag = "Player" + val;

                keeplevel++;

                keeptext.text = "" + keeplevel + "/" + keeplimit;

                keeps[keeplevel - 1].SetActive(true);

                if (keeplevel < keeplimit || health < (keeplevel * 10))
                {
                    upgradebuttonprocess(true);
                }
                else
                {
                    upgradebuttonprocess(false);
                }

                range = (keeplevel * 7.5f) + 12.5f;

                onkeepchanged(this);

                rangecircle.transform.localScale = new Vector3(0.0505f * range / 25, 0.0505f * range / 25, 0.0505f * range / 25);

                // Only positive ids show the range ring.
                if (playerid > 0)
                {
                    rangecircle.enabled = true;
                }
            }
        }

        // Leftover points after either stage are written back to the soldier.
        if (sld)
        {
            sld.health = hlt;
        }


        sound.Instance.playwithpitch(9, transform.position, health * 3f);
    }

    /// <summary>
    /// Spawns a villager at gatherpoint; createknight does the same for a knight at a given spot.
    /// </summary>
    void createvillager()
    {
        var newsoldier = (GameObject)Instantiate(soldierobj, gatherpoint.position, gatherpoint.rotation);

        createprocess(newsoldier);
    }

    void createknight(Vector3 pos)
    {
        var newsoldier = (GameObject)Instantiate(KnightPrefab, pos, gatherpoint.rotation);

        createprocess(newsoldier);
    }

    /// <summary>
    /// Common setup for a new unit: a smoke puff offset up and toward -z, the spawn sound, then
    /// registration with this keep before the soldier component is enabled.
    /// </summary>
    void createprocess(GameObject val)
    {
        Instantiate(smoke, val.transform.position + new Vector3(0, 0.5f, -0.75f), gatherpoint.rotation);
        sound.Instance.playatplace(0, val.transform.position);

        var newsoldier = val.GetComponent<soldier>();
        newsoldier.register(this);
        newsoldier.enabled = true;
    }

    /// <summary>
    /// Removes index val in constant time by moving the last soldier into that slot and updating
    /// its place, so order isn't kept. With 5 soldiers, remove(1) puts soldiers[4] at index 1 with
    /// place 1; removing the last index copies it onto itself and then drops it.
    /// </summary>
    public void remove(int val)
    {
        soldiers[val] = soldiers[soldiers.Count - 1];
        soldiers[val].place = val;
        soldiers.RemoveAt(soldiers.Count - 1);
    }
}
