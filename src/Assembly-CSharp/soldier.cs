/*
 * Runs one soldier. register ties it to a home Castle, and a coroutine then picks one behaviour
 * every quarter second, by priority: fight the first enemy in range, die if the home is gone, walk
 * to the gather point while the home upgrades, march to the home's target keep, or stand in
 * formation. Each prepare method runs only when the state changes; it turns off the
 * NavMeshObstacle, enables the agent and sets speed and animation, while the matching go method
 * only refreshes the destination. onsoldierchanged announces when a soldier appears and vanishes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class soldier : MonoBehaviour
{
	public delegate void changesoldier(soldier val, bool appear);

	public int health = 1;

	public Castle home;

	public NavMeshAgent nav;

	private float dist;

	public int place;

	public GameObject[] heads;

	public GameObject[] weapons;

	public GameObject[] shields;

	public RectTransform dot;

	public Material[] clothes;

	public List<soldier> enemies = new List<soldier>();

	public string state = "idle";

	public bool knight;

	public static event changesoldier onsoldierchanged;

	public void Start()
	{
		heads[Random.Range(0, heads.Length)].SetActive(true);
		weapons[Random.Range(0, weapons.Length)].SetActive(true);
		if (shields.Length > 0)
		{
			shields[Random.Range(0, shields.Length)].SetActive(true);
		}
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in GetComponentsInChildren<SkinnedMeshRenderer>())
		{
			// clothes is indexed by playerid - 1, so home must already be set through register
			// before Start runs.
			skinnedMeshRenderer.material = clothes[home.playerid - 1];
		}
		// The soldier pops in, growing from 3% to full size over 0.3 s.
		transform.localScale = new Vector3(0.03f, 0.03f, 0.03f);
		transform.DOScale(1f, 0.3f);
		GetComponent<Collider>().enabled = true;
		StartCoroutine("routine");
	}

	public void register(Castle val)
	{
		val.soldiers.Add(this);
		// place is this soldier's index in its home's list; calculateformation uses it, and it is
		// passed to Castle.remove.
		place = val.soldiers.Count - 1;
		home = val;
		// Each player gets its own layer, at its id plus 11.
		gameObject.layer = home.playerid + 11;
		onsoldierchanged(this, true);
	}

	private IEnumerator routine()
	{
		while (true)
		{
			if (enemies.Count > 0)
			{
				// Destroyed enemies are dropped, and so are enemies whose collider is off, which
				// stopcharacter does during a fight or death; continue retries at once without
				// waiting.
				if (!enemies[0] || !enemies[0].GetComponent<Collider>().enabled)
				{
					enemies.RemoveAt(0);
					continue;
				}
				if (distance(enemies[0].transform.position) > 1f)
				{
					if (state != "goingtoenemy")
					{
						state = "goingtoenemy";
						gotoenemyprepare();
					}
					gotoenemy(enemies[0]);
				}
				else
				{
					attack(enemies[0]);
				}
			}
			else if (!home)
			{
				destroyimmediate();
			}
			else if (home.state == "upgrading")
			{
				dist = distance(home.gatherpoint.position);
				// Between 1 and 5 units away no new order is given, so the agent keeps its last
				// destination.
				if (dist > 5f)
				{
					if (state != "goingtoupgrade")
					{
						gotoupgradeprepare();
					}
					state = "goingtoupgrade";
					gotoupgrade();
				}
				else if (dist < 1f && state != "upgrade")
				{
					upgradekeep();
					state = "upgrade";
				}
			}
			else if (home.target)
			{
				dist = distance(home.target.gatherpoint.position);
				if (dist > 5f)
				{
					if (state != "goingtokeep")
					{
						gotokeepprepare();
					}
					gotokeep();
					state = "goingtokeep";
				}
				else if (home.target.playerid == home.playerid)
				{
					if (state != "changehome")
					{
						changehome();
					}
					state = "changehome";
				}
				else if (dist > 1f)
				{
					if (state != "goingtoattackkeep")
					{
						gotokeepprepare();
					}
					gotokeep();
					state = "goingtoattackkeep";
				}
				else
				{
					if (state != "attacktokeep")
					{
						attackkeep();
					}
					state = "attacktokeep";
				}
			}
			else
			{
				Vector3 placement = calculateformation();
				dist = distance(placement);
				if (dist > 0.5f)
				{
					if (state != "gohome")
					{
						gohomeprepare();
					}
					gohome(placement);
					state = "gohome";
				}
				else
				{
					if (state != "idle")
					{
						idle();
					}
					state = "idle";
				}
			}
			yield return new WaitForSeconds(0.25f);
		}
	}

	private void changehome()
	{
		home.remove(place);
		home = home.target;
		register(home);
	}

	public void idle()
	{
		nav.Stop();
		nav.enabled = false;
		GetComponent<NavMeshObstacle>().enabled = true;
		GetComponent<Animation>().CrossFade("idle-03");
		transform.DORotate(new Vector3(0f, 180f, 0f), 0.5f);
	}

	public void gotoupgradeprepare()
	{
		GetComponent<NavMeshObstacle>().enabled = false;
		nav.enabled = true;
		nav.speed = 1.5f;
		GetComponent<Animation>().CrossFade("walk-01");
		nav.Resume();
	}

	public void gotoupgrade()
	{
		nav.destination = home.gatherpoint.position;
	}

	public void attack(soldier val)
	{
		// Both soldiers take a snapshot of health first, so each fight uses pre-fight values.
		// Example: in 3 against 1, the weaker soldier sees 3 >= 1 and dies, and the stronger keeps
		// 3 - 1 = 2; with equal health both die.
		int ownhealth = health;
		int enemyhealth = val.health;
		val.StartCoroutine(val.destroyattack(this, ownhealth));
		StartCoroutine(destroyattack(val, enemyhealth));
	}

	public void attackkeep()
	{
		home.target.healthchange(home.playerid, health, this);
	}

	public void upgradekeep()
	{
		home.upgradenow(health, this);
	}

	public IEnumerator destroyattack(soldier val, int hlt)
	{
		state = "attacking";
		stopcharacter();
		yield return StartCoroutine(attacksequence(val));
		// hlt is the opponent's health from the start of the fight.
		if (hlt >= health)
		{
			destroyend();
		}
		else
		{
			health -= hlt;
			startcharacter();
		}
	}

	private void destroyend()
	{
		destroystuff();
		Destroy(gameObject);
	}

	private void destroystuff()
	{
		onsoldierchanged(this, false);
		if (home)
		{
			home.remove(place);
		}
		smoking();
		if (dot)
		{
			Destroy(dot.gameObject);
		}
	}

	private void smoking()
	{
		if (home)
		{
			Instantiate(home.smoke, transform.position + new Vector3(0f, 0.5f, 0f), transform.rotation);
		}
	}

	private void stopcharacter()
	{
		StopCoroutine("routine");
		// With the collider disabled, other soldiers' routines drop this soldier as an enemy.
		GetComponent<Collider>().enabled = false;
		if (nav.enabled)
		{
			nav.Stop();
		}
		nav.enabled = false;
		GetComponent<NavMeshObstacle>().enabled = true;
	}

	private void startcharacter()
	{
		GetComponent<Collider>().enabled = true;
		GetComponent<NavMeshObstacle>().enabled = false;
		nav.enabled = true;
		StartCoroutine("routine");
	}

	public void destroyimmediate()
	{
		stopcharacter();
		destroyend();
	}

	private IEnumerator attacksequence(soldier val)
	{
		transform.DORotate(new Vector3(0f, Quaternion.LookRotation(val.transform.position - transform.position).eulerAngles.y, 0f), 0.3f);
		// Random.Range with ints excludes the upper bound, so it picks attack-01 to attack-08.
		int anim = Random.Range(1, 9);
		GetComponent<Animation>().CrossFade("attack-0" + anim);
		float length = GetComponent<Animation>()["attack-0" + anim].clip.length;
		float rand = Random.Range(0f, length);
		// The clip length is split at a random point, so the hit sound lands somewhere inside the
		// animation while the total wait still equals the clip length.
		yield return new WaitForSeconds(length - rand);
		sound.Instance.playatplace(Random.Range(1, 9), transform.position);
		yield return new WaitForSeconds(rand);
	}

	public void gotokeepprepare()
	{
		GetComponent<NavMeshObstacle>().enabled = false;
		nav.enabled = true;
		nav.speed = 2.5f;
		GetComponent<Animation>().CrossFade("walk-01");
		nav.Resume();
	}

	public void gotokeep()
	{
		nav.destination = home.target.gatherpoint.position;
	}

	public void gohomeprepare()
	{
		GetComponent<NavMeshObstacle>().enabled = false;
		nav.enabled = true;
		nav.speed = 2.5f;
		GetComponent<Animation>().CrossFade("walk-01");
		nav.Resume();
	}

	public void gohome(Vector3 val)
	{
		nav.destination = val;
	}

	public void gotoenemyprepare()
	{
		GetComponent<NavMeshObstacle>().enabled = false;
		nav.enabled = true;
		nav.speed = 4f;
		GetComponent<Animation>().CrossFade("run-02");
		nav.Resume();
	}

	public void gotoenemy(soldier val)
	{
		nav.destination = val.transform.position;
	}

	/// <summary>
	/// Places soldiers on growing square rings behind the gather point. Index n lies on ring
	/// ceil(sqrt(n)), which fills a column and then a row, and odd rings go to negative x. Example:
	/// place 1 gives index 2, ring 2, offset (1,0), world (2, 0, -6); place 3 gives index 4, offset
	/// (0,1), world (0, 0, -8).
	/// </summary>
	private Vector3 calculateformation()
	{
		int index = place + 1;
		float ring = Mathf.Ceil(Mathf.Sqrt(index));
		float ringstart = (ring - 1f) * (ring - 1f) + 1f;
		float half = Mathf.Floor(ring / 2f);
		float side = 1f;
		if (ring % 2f == 1f)
		{
			side = -1f;
		}
		float ringend = ring * ring;
		float span = (ringend - ringstart) / 2f;
		Vector2 offset;
		if (index <= span + ringstart)
		{
			offset = new Vector2(half * side, index - ringstart);
		}
		else
		{
			offset = new Vector2((half + (span + ringstart - index)) * side, span);
		}
		return new Vector3(offset.x * 2f, 0f, offset.y * -2f - 6f) + home.gatherpoint.position;
	}

	private float distance(Vector3 pos)
	{
		return Vector3.Distance(transform.position, pos);
	}

	private void OnTriggerEnter(Collider other)
	{
		soldier component = other.GetComponent<soldier>();
		// Only soldiers of another player become enemies, and each is added only once.
		if (component && component.home.playerid != home.playerid && !enemies.Contains(component))
		{
			enemies.Add(component);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		soldier component = other.GetComponent<soldier>();
		if (component && component.home.playerid != home.playerid && enemies.Contains(component))
		{
			enemies.Remove(component);
		}
	}
}
