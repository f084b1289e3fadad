/*
 * Plain holder pairing a house object with the small random z offset RandomHouse records as its
 * displacement.
 */
using UnityEngine;

[System.Serializable]
public class House {
	
	protected GameObject _gameObject;
	protected float _displacement;

	public GameObject gameObject {
		get {
			return _gameObject;
		}
		set {
			_gameObject = value;
		}
	}

	public float displacement {
		get {
			return _displacement;
		}
		set {
			_displacement = value;
		}
	}
}
