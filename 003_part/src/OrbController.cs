/*
 * Collectible trigger for one orb; on start it destroys itself if the save marks that orb found.
 * On the first player entry it grants the orb's Steam achievement, saves the find, plays the
 * pickup sound on an idle pooled source, presses its button and disables itself. After the
 * settings and save load, it may flash the map popups, then shows the orb popup.
 */
using UnityEngine;
 
[System.Serializable]
[RequireComponent (typeof (AudioSourcePool))]
public class OrbController : PBTrigger {
	public Orb orb;

	private bool disabled;
	
	private ObjectSounds localSoundConfig;
	private AudioSourcePool audioSources;
	
	public override void Awake () {
		base.Awake();
		this.localSoundConfig = SoundConfig.config.other;
		this.audioSources = this.GetComponent<AudioSourcePool> ();
		// Adds a pool when GetComponent finds none.
		if (!this.audioSources) this.audioSources = this.gameObject.AddComponent<AudioSourcePool> ();
	}
	
	public void Start() {
		SavedGame.Load(delegate (SavedGameState s) {
			if (s.orbsFound[(int)orb]) {
				Object.Destroy(gameObject);
			}
		});
	}
	
	public void OnTriggerEnter (Collider other) {
		if (!this.disabled) {
			Player player = other.GetComponent<Player> ();
			
			if (player) {
				Steam.Achievement(OrbRegister.GetAchievement(orb));
				SavedGame.SaveOrbFound(orb);
				SoundConfig.play(
					this.audioSources.GetIdle(),
					this.localSoundConfig.orbPickup,
					SoundPriority.NearbyObject(this.transform.position)
				);
				
				this.PushButton();
				// Later enters do nothing, even before the object is gone.
				this.disabled = true;
				
				SettingsConfig.Load(delegate (SettingsConfigState s) {
					SavedGame.Load(delegate (SavedGameState sg) {
						// Map hints appear only while at most three orbs are found and the map was
						// never shown; the key hint is also skipped for custom controls.
						if (sg.orbsFound.NumTrue() <= 3 && !TeslaTowerMap.everShown) {
							Popup.FlashMap(PopupTest.Time);
							if (s.controllerChoice != ControllerSet.Custom) Popup.FlashMapKeys(PopupTest.Time);
						}
						
						OrbPopup.Show(this.orb);
					});
				});
			}
		}
	}
}
