/*
 * Runs a computer-controlled castle. Whenever Castle raises onkeepchanged, it rebuilds two lists
 * of nearby castles sorted by distance and restarts a loop. Every five seconds the loop picks one
 * action: attack, upgrade, reinforce an ally or wait. It writes that choice to state and carries
 * it out through the castle's target, assignupgrade and cancel. Only castles whose playerid is 2
 * or higher go past the check in keepchange.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ai : MonoBehaviour {
	Castle mykeep;
	public List<Castle> enemykeeps=new List<Castle>();
	public List<Castle> mykeeps=new List<Castle>();
	public string state="idle";
	public float supportratio=2;
	public float attackratio=1.5f;
	public float upgraderatio=5;
	
	void OnEnable(){
		Castle.onkeepchanged+= keepchange;
	}
	void OnDisable(){
		Castle.onkeepchanged-= keepchange;
	}
	void Awake(){
		mykeep= GetComponent<Castle>();
		// give different tastes to enemies
		supportratio=Random.Range(supportratio*0.8f,supportratio*1.2f);
		attackratio=Random.Range(attackratio*0.8f,attackratio*1.2f);
		upgraderatio=Random.Range(upgraderatio*0.8f,upgraderatio*1.2f);
	}
	///fires when one of keeps have been conquered
	void keepchange(Castle val){
		// The running loop is stopped first, so castles below playerid 2 end with no loop after
		// this handler runs.
		StopCoroutine("decision");
		if(mykeep.playerid<2)return;
		mykeep.target=null;
		createlist();
		StartCoroutine("decision");
	}
	///sorts keeps according to their distance from AI
	void createlist(){
		enemykeeps.Clear();
		mykeeps.Clear();
		enemykeeps= new List<Castle>((FindObjectsOfType(typeof(Castle)) as Castle[]));
		enemykeeps.Remove(mykeep);
		for(int i=0; i<enemykeeps.Count; i++){
			// Castles farther than range + 5.6 are dropped. The i-- keeps the index on the element
			// that shifted into the removed slot.
			if(Vector3.Distance(transform.position, enemykeeps[i].transform.position)>mykeep.range+5.6f){
				enemykeeps.RemoveAt(i);
				i--; 
			}
		}
		// Nearest comes first, so the strict comparisons in minimumsoldier and maximumsoldier
		// resolve ties to the closest castle.
		enemykeeps.Sort(delegate(Castle i1, Castle i2){return Vector3.Distance(transform.position, i1.transform.position).CompareTo(Vector3.Distance(transform.position, i2.transform.position));}); // sorting is very useful for AI
		for(int i=0; i<enemykeeps.Count; i++){
			// Same-owner castles move to mykeeps, and every other owner id stays in enemykeeps.
			if(enemykeeps[i].playerid==mykeep.playerid){
				mykeeps.Add (enemykeeps[i]);
				enemykeeps.RemoveAt(i);
				i--;
			}
		}
	}

	IEnumerator decision(){
		mykeep.target=null;
		while(true){
			int allymin=minimumsoldier(mykeeps);
			int enemymin=minimumsoldier(enemykeeps);
			int enemymax=maximumsoldier(enemykeeps);
			// Empty lists yield index 0, so each mykeeps lookup is guarded by a Count check, and
			// every enemykeeps lookup comes after this Count==0 branch.
			if(enemykeeps.Count==0){ // if there are no enemies
				if(mykeeps.Count>0 && (allycount(allymin) < mycount()/2f || allycount(allymin) < supportratio)){
					// ally support
					state="gototarget";
					mykeep.target=mykeeps[allymin];
				}else if(mykeep.keeplevel < mykeep.keeplimit){
					// self upgrade
					state="upgrade";
					mykeep.assignupgrade();
				}else if(mykeeps.Count>0){
					// return back
					state="gototarget";
					mykeep.target=mykeeps[allymin];
				}
				//the levels and soldiers are quite high, attack
			}else if(mycount()>5 && enemycount(enemymin)+ 2*(2-(mykeep.keeplevel-enemykeeps[enemymin].keeplevel)) < mycount()/attackratio){
				state="attack";
				mykeep.target=enemykeeps[enemymin];
			}else if(mykeep.health<mykeep.keeplevel*10){
				state="upgrade";
				mykeep.assignupgrade();
			}else if(mycount() > mykeep.keeplevel*(10-attackratio*2)){
				state="attack";
				mykeep.target=enemykeeps[enemymin];
				//if the enemies are strong, wait for help
			}else if(enemycount(enemymax) > mycount()*1.5f){
				state="idle";
				mykeep.cancel();
				//else upgrade
			}else if(upgraderatio*mykeep.keeplevel < mycount() && mykeep.keeplevel < mykeep.keeplimit){
				state="upgrade";
				mykeep.assignupgrade();
				//else ally support
			}else if(mykeeps.Count>0  && allycount(allymin) < mycount()/supportratio){
				state="gototarget";
				mykeep.target=mykeeps[allymin];
			}else{
				state="idle";
				mykeep.cancel();
			}
			yield return new WaitForSeconds(5);

		}

	}

	public int mycount(){
		return mykeep.soldiercount;
	}
	public int allycount(int i){
		return mykeeps[i].soldiercount;
	}
	public int enemycount(int i){
		return enemykeeps[i].soldiercount;
	}

	int maximumsoldier(List<Castle> curkeeps){
		// Because of the strict >, ties keep the earlier, nearer castle. It returns 0 for an empty
		// list or when every count is 0.
		int count=0;
		int index=0;
		for(int i=0;i<curkeeps.Count; i++){
			if(curkeeps[i].soldiercount>count){
				count=curkeeps[i].soldiercount;
				index=i;
			}
		}
		return index;
	}
	int minimumsoldier(List<Castle> curkeeps){
		// Starting at 1000 means a castle holding 1000 or more soldiers is never chosen, and 0 is
		// returned if none is lower.
		int count=1000;
		int index=0;
		for(int i=0;i<curkeeps.Count; i++){
			if(curkeeps[i].soldiercount<count){
				count=curkeeps[i].soldiercount;
				index=i;
			}
		}
		return index;
	}
}
