/*
 * Starts or stops ambience on one controller when a player enters this trigger, unless it is
 * disabled. Trig chooses the path from the effective volume: zero sends a stop command, and any
 * other value sends a start command. The start command carries this component's name, priority,
 * fades and duration. The effective volume is the ambience database entry's default when
 * volumeSource asks for it and the entry is found; otherwise it is the volume field.
 */
using UnityEngine;

[System.Serializable]
public class AmbienceTrigger : MonoBehaviour {

	public bool disabled;
	public string ambienceName;
	public AmbienceControllerIndex controller;
	public AmbienceTriggerVolumeType volumeSource;
	public float volume;
	public AmbiencePriority priority;
	public float fadeInTime;
	public float cancelFadeOutTime;
	public float duration;
	public bool restart;
	public bool onlyOnce;
	public AmbienceStopperAction stopperAction;
	public bool customDuration;
	public bool isMusic;

	[System.NonSerialized]
	string _displayLabel;
	public string displayLabel {
		get {
			if (string.IsNullOrEmpty(this._displayLabel))
				this._displayLabel = new System.Text.StringBuilder().Append(System.Enum.GetName(typeof(AmbienceControllerIndex), this.controller)).ToString();
			return this._displayLabel;
		}
	}

	[System.NonSerialized]
	public Transform _localTransform;
	public Transform localTransform {
		get {
			if (!_localTransform)
				_localTransform = transform;
			return _localTransform;
		}
	}

	[System.NonSerialized]
	public Matrix4x4 appliedMat4x4;
	[System.NonSerialized]
	public Vector2[] corners;
	[System.NonSerialized]
	public Vector3 boxSize;
	[System.NonSerialized]
	public Vector3 boxPosition;
	[System.NonSerialized]
	public BoxCollider boxCollider;
	[System.NonSerialized]
	public bool noBoxCollider;

	public float activeVolume {
		get {
			// For example, with DatabaseDefault and a found set whose default is 0.6, the result
			// is 0.6 even when volume is 0. An empty name or a missing entry falls back to volume.
			return volumeSource == AmbienceTriggerVolumeType.DatabaseDefault && !string.IsNullOrEmpty(ambienceName) && ambienceSet != null ? ambienceSet.defaultVolume : volume;
		}
	}

	AmbienceSet _ambienceSet;
	public AmbienceSet ambienceSet {
		get {
			// A failed lookup leaves the cache null, so the lookup is retried on each read;
			// FindAmbienceSet repeats the lookup even after a hit.
			if (_ambienceSet == null)
				AmbienceConfig.config.database.TryGetValue(ambienceName, out _ambienceSet);
			return _ambienceSet;
		}
	}

	public void FindAmbienceSet() {
		AmbienceConfig.config.database.TryGetValue(ambienceName, out _ambienceSet);
	}

	public void OnDrawGizmos() {
	}

	public void TrigStop(bool as_volume_changer) {
		AmbiencePriority priority;
		// When acting as a volume changer, the stop always goes out at Secondary priority.
		if (as_volume_changer || this.stopperAction == AmbienceStopperAction.KillBoth)
			priority = AmbiencePriority.Secondary;
		else
			priority = AmbiencePriority.Primary;
		var command = new AmbienceTriggerCommand();
		command.controllerIndex = this.controller;
		command.name = string.Empty;
		command.volume = 0;
		command.priority = priority;
		command.fadeInTime = 0;
		command.cancelFadeOutTime = this.cancelFadeOutTime;
		command.duration = 0;
		command.onlyOnce = false;
		AmbienceController.Command(command);
	}

	public void TrigStart(bool as_volume_changer) {
		var command = new AmbienceTriggerCommand();
		command.controllerIndex = this.controller;
		// Restart is suppressed when the trigger is used only as a volume changer.
		command.restart = this.restart && !as_volume_changer;
		command.name = this.ambienceName;
		command.volume = this.activeVolume;
		command.priority = this.priority;
		command.audioPriority = this.isMusic ? SoundPriority.Music : SoundPriority.Ambience;
		command.fadeInTime = this.fadeInTime;
		command.cancelFadeOutTime = this.cancelFadeOutTime;
		command.duration = this.duration;
		command.onlyOnce = this.onlyOnce;
		AmbienceController.Command(command);
	}

	public void Trig()
	{
		Trig(false);
	}

	public void Trig(bool as_volume_changer)
	{
		// The comparison is exact, so only a volume of exactly zero takes the stop path.
		if (activeVolume == 0)
			TrigStop(as_volume_changer);
		else
			TrigStart(as_volume_changer);
	}

	public void OnTriggerEnter(Collider other) {
		if (this.disabled)
			return;
		if (other.GetComponent<Player>())
			Trig(false);
	}
}
