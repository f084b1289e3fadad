/*
 * Spawns random house prefabs at startPoint on a jittered timer and moves every tracked house
 * along x by speedOfHouses each fixed step, destroying those that pass left of endPoint. With
 * lengthMatters set, a new spawn waits until the newest house has moved its own length away from
 * startPoint. StopAllHouses freezes both spawning and movement.
 */
using UnityEngine;
using Boo.Lang;
[System.Serializable]
public class RandomHouse : MonoBehaviour {

	public HouseInfo[] housePrefabs;
	public float timeBetweenHouseSpawns;
	public float randomSpawnTimeMargin;
	public int speedOfHouses;
	public Transform startPoint;
	public Transform endPoint;
	public bool lengthMatters;
	public HouseInfo[] startingHouses;
	
	private float timeSinceLastHouse;
	private System.Random random;
	private List<GameObject> houseObjects;
	private List<House> activeHouses;
	private bool canMakeHouse = true;
	private GameObject newestHouse;
	private float newestHouseLength;
	
	private bool stopAllHouses;
	
	public void Awake (){
		timeSinceLastHouse = Time.time;
		random = new System.Random();
		
		activeHouses = new List<House>();
		for (int i = 0; i < startingHouses.Length; ++i) {
			House house = new House();
			house.gameObject = startingHouses[i].gameObject;
			// Starting houses keep their scene position; only a displacement is recorded for them.
			house.displacement = Random.Range(0, 0.1f);
			activeHouses.Add(house);
		}
		
		
	}
	
	public void FixedUpdate (){
		
		if(!stopAllHouses){
		
		if((Time.time - timeSinceLastHouse) > timeBetweenHouseSpawns && canMakeHouse)
		{
			// The next gap is timeBetweenHouseSpawns shifted by -margin/2 plus a whole number from
			// 0 to (int)(margin+1)-1: margin 4 gives -2 to +2 s, margin 3.5 gives -1.75 to +1.25
			// s.
			timeSinceLastHouse = Time.time -randomSpawnTimeMargin/2+ random.Next(0,(int)(randomSpawnTimeMargin+1));
			int rIndex = random.Next(0, housePrefabs.Length);
			float rZOffset = Random.Range(0, 0.1f);
			GameObject newHouse = Instantiate(housePrefabs[rIndex].gameObject, startPoint.position+ new Vector3(0, 0, rZOffset), housePrefabs[rIndex].gameObject.transform.rotation) as GameObject;
			newHouse.transform.parent = this.transform;
			House newHouseInfo = new House();
			newHouseInfo.gameObject = newHouse;
			newHouseInfo.displacement = rZOffset;
			activeHouses.Add(newHouseInfo);
			newestHouse = newHouse;
			newestHouseLength = housePrefabs[rIndex].lengthOfHouse;
			if(lengthMatters)
				canMakeHouse = false;
		}
		
		if(activeHouses.Count > 0){
			List<House> needsRemoving = new List<House>();
			foreach(House house in activeHouses){
				// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the speed is in
				// units per second.
				house.gameObject.transform.Translate(new Vector3(speedOfHouses*Time.deltaTime, 0, 0));
				
				if(house.gameObject.transform.position.x < endPoint.position.x)
					needsRemoving.Add(house);
				
				if(house.gameObject == newestHouse)
						if((startPoint.position.x - house.gameObject.transform.position.x) > newestHouseLength){
							canMakeHouse = true;
						}
						
			}
			
			// Removals are applied after the loop so activeHouses is not changed while it is being
			// enumerated.
			if(needsRemoving.Count>0)
				foreach(House remove in needsRemoving){
					
					activeHouses.Remove(remove);
					Destroy(remove.gameObject);
				}
		}
		}
	}

	public void StopAllHouses (){
		stopAllHouses = true;
	}
}
