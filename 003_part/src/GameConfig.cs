/*
 * Lazily loads one shared GameConfig asset from Resources at Standard/GameConfig, which gives code
 * access to the death screen, fade, popups, player, charge impact and effect prefabs set on it.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class GameConfig : ScriptableObject
{
	[NonSerialized]
	static GameConfig gc;

	public CameraScreen deathScreen;

	public Fade fadeScreen;

	public Popup popup;

	public OrbPopup orbPopup;

	public Player player;

	public ChargeImpact chargeImpact;

	public GameObject positiveRadioWave;

	public GameObject negativeRadioWave;

	public GameObject soldierParticles;

	public static GameConfig config {
		get {
			if (!gc)
				gc = (GameConfig)Resources.Load ("Standard/GameConfig", typeof (GameConfig));
			return gc;
		}
	}
}
