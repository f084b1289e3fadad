/*
 * Per-prefab house settings, plus an optional character that walks sideways and then plays a fixed
 * sprite animation; OnGameStart switches on a chosen object.
 */
using UnityEngine;
[System.Serializable]
public class HouseInfo : MonoBehaviour {
	
	public float lengthOfHouse = 0;
	public HouseFreq howOftenDoesItAppear;
	protected float _houseLength;
	protected int _frequencyOfAppearance;
	public bool isHome;
	public exSpriteAnimation person;
	public float personMoveSpeed;
	public float personMoveDistance;
	public GameObject objectToTurnOffOnAwake;
	public GameObject objectToTurnOnWhenGameStart;
	
	bool movePerson;
	
	public void Awake (){
		if(objectToTurnOffOnAwake)
			objectToTurnOffOnAwake.SetActive(false);
		
		// Negating makes a positive inspector speed move the person toward negative x and count
		// personMoveDistance down.
		personMoveSpeed = -personMoveSpeed;
		_frequencyOfAppearance = (int)howOftenDoesItAppear;
		_houseLength = lengthOfHouse;
	}
	
	public void Update (){
		if(movePerson && person){
			float movement = personMoveSpeed*Time.deltaTime;
			person.transform.Translate(movement, 0, 0);
			personMoveDistance += movement;
			// Example: speed 2 and distance 3 end the walk after about 1.5 s, when the remaining
			// distance drops below zero.
			if(personMoveDistance < 0){
				movePerson = false;
				person.Play("fatherSquatDance");
			}
		}
	}
	
	public void OnGameStart (){
		if(objectToTurnOnWhenGameStart)
			objectToTurnOnWhenGameStart.SetActive(true);
	}
	
	[System.Serializable]
	public enum HouseFreq{
		AlmostNever,
		Rare,
		NotSoOften,
		Normal,
		Often,
		Alot,
		AllTheTime
	}

	public float houseLength {
		get {
			return _houseLength;
		}
		set {
			_houseLength = value;
		}
	}

	public int frequencyOfAppearance {
		get {
			return _frequencyOfAppearance;
		}
		set {
			_frequencyOfAppearance = value;
		}
	}
}
