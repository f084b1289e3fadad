/*
 * Ends the scrolling intro once: when the end house nears screen centre, or on a menu request or
 * the editor Space key, Trigger stops the house spawners and ground scrollers and calls
 * OnGameStart on each active house under the scene root. Awake publishes this instance and its
 * root through statics.
 */
using UnityEngine;
[System.Serializable]
public class IntroMenuTrigger : MonoBehaviour {

	public bool instaStop;
	public bool hotkeysOn;
	
	//This will speed up the last house to stop
	public float endHouseSpeed = 12.5f;
	
	public RandomHouse[] houseControllers;
	public GroundTextureScroller[] allScrollers;
	public HouseInfo endHouse;
	
	public GameObject[] objectsThatActivate;
	
	public float speedOfFastForward = 6f;
	
	[System.NonSerialized]
	[HideInInspector]
	public static IntroMenuTrigger trigger;
	
	[System.NonSerialized]
	[HideInInspector]
	public static GameObject scene;
	
	bool hasStopped;
	
	bool moveHouse;
	
	bool trigFromMenu;
	
	public void Awake (){
		trigger = this;
		scene = this.transform.root.gameObject;
	}
	
	public void Update (){
		
		if(Camera.main){
	
		// Fires when the end house's x is under the screen-centre world x plus 15, the point taken
		// at the house's own z.
		if(endHouse.transform.position.x < Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth/2, Camera.main.pixelHeight/2, endHouse.transform.position.z)).x + 15)
			if(!hasStopped)
				Trigger();

		if(moveHouse)
			endHouse.transform.Translate(endHouseSpeed*Time.deltaTime, 0, 0);
		
		// && binds tighter than ||, so a menu request alone passes this test, while Space needs
		// both hotkeysOn and the editor.
		if(Input.GetKeyDown(KeyCode.Space) && hotkeysOn && Application.isEditor|| trigFromMenu){
		
			if(!hasStopped){
				trigFromMenu = false;
				
				ActivateObjects();
				
				if(instaStop){
					Trigger();
				}else{
					// Without instaStop the end house slides at endHouseSpeed until the distance
					// check above calls Trigger.
					moveHouse = true;
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.RightArrow) && hotkeysOn && Application.isEditor){
			Time.timeScale = speedOfFastForward;
		}else if(Input.GetKeyDown(KeyCode.LeftArrow) && hotkeysOn && Application.isEditor){
			Time.timeScale = -1;
		}else if(Input.GetKeyUp(KeyCode.RightArrow) && hotkeysOn && Application.isEditor || Input.GetKeyUp(KeyCode.LeftArrow) && hotkeysOn && Application.isEditor){
			Time.timeScale = 1;
		}
		
		}
	}
	
	public void Trigger (){
		// hasStopped keeps both the distance check and later requests from running this again.
		hasStopped = true;
		moveHouse = false;
		
		for (int i = 0; i < houseControllers.Length; ++i)
			houseControllers[i].StopAllHouses();
		
		for (int i = 0; i < allScrollers.Length; ++i)
			allScrollers[i].speed = 0;
		
		HouseInfo[] allHouses = GetAllHouses();
		for (int i = 0; i < allHouses.Length; ++i)
			allHouses[i].OnGameStart();
	}
	
	public void ActivateObjects (){
		
		for (int i = 0; i < objectsThatActivate.Length; ++i)
			if(objectsThatActivate[i])
				objectsThatActivate[i].SetActive(true);
			
	}
	
	public void TriggerFromMenu (){
		trigFromMenu = true;
	}
	
	public HouseInfo[] GetAllHouses (){
		return this.transform.root.gameObject.GetComponentsInChildren<HouseInfo>();
	}
}
