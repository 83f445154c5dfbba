/*
 * Scatters scenery over the area at Start. It lays a grid stepping by the mean of range.x and
 * range.y and jitters each point by a random offset in that range. Three passes place flowers
 * everywhere, then rocks, then trees, each parented to this object. Rocks and trees skip points
 * that fall within a rectangle around any Castle.
 */
using UnityEngine;

public class envbuilder : MonoBehaviour {
	public GameObject[] trees;
	public GameObject[] rocks;
	public GameObject[] flowers;
	public Castle[] keeps;
	public Rect area;
	public Vector2 range;
	public Vector2 distance;
	void Start(){createenv();}
	void createenv(){
		keeps = FindObjectsOfType<Castle>();
		// Example: range (1,3) gives a step of 2, and each item lands 1 to 3 units past its grid
		// point.
		float step = (range.x + range.y) /2; //if i place things as close as range area, it wont work
		// area.x and area.y are the starting X and Z, and width and height are the exclusive end
		// values.
		for(float w=area.x-range.x; w< area.width; w+= step){
			for(float h=area.y-range.x; h< area.height; h+= step){
				GameObject flower = (GameObject)Instantiate(flowers[Random.Range(0, flowers.Length)], new Vector3(w+Random.Range(range.x, range.y), 0, h+Random.Range(range.x, range.y)), Quaternion.identity);
				flower.transform.SetParent(transform);
			}
		}
		for(float w=area.x-range.x; w< area.width; w+= step){
			for(float h=area.y-range.x; h< area.height; h+= step){
				bool nearkeep=false;
				for(int i=0; i<keeps.Length; i++){
					// The excluded box spans 2*distance.x in X, starting distance.x + step left of
					// the keep, and distance.y in Z, ending at the keep's Z.
					if(new Rect(keeps[i].transform.position.x - distance.x - step, keeps[i].transform.position.z-distance.y, distance.x*2, distance.y).Contains(new Vector2(w,h))){
						nearkeep=true;
						break;
					}
				}
				if(nearkeep) continue;
				GameObject rock = (GameObject)Instantiate(rocks[Random.Range(0, rocks.Length)], new Vector3(w+Random.Range(range.x, range.y), 0, h+Random.Range(range.x, range.y)), Quaternion.identity);
				float siz=Random.Range(0.8f, 1.2f);
				rock.transform.localScale=new Vector3(siz,siz,siz);
				rock.transform.SetParent(transform);
			}
		}
		for(float w=area.x-range.x; w< area.width; w+= step){
			for(float h=area.y-range.x; h< area.height; h+= step){
				bool nearkeep=false;
				for(int i=0; i<keeps.Length; i++){
					if(new Rect(keeps[i].transform.position.x - distance.x - step, keeps[i].transform.position.z-distance.y, distance.x*2, distance.y).Contains(new Vector2(w,h))){
						nearkeep=true;
						break;
					}
				}
				if(nearkeep) continue;
				// Trees reuse the rock grid with independent jitter, so a tree and a rock can
				// share a cell.
				GameObject tree = (GameObject)Instantiate(trees[Random.Range(0, trees.Length)], new Vector3(w+Random.Range(range.x, range.y), 0, h+Random.Range(range.x, range.y)), Quaternion.identity);
				float siz=Random.Range(0.8f, 1.2f);
				tree.transform.localScale=new Vector3(siz,siz,siz);
				tree.transform.SetParent(transform);
			}
		}
	}
}
