/*
 * Sends a stop command to each ambience controller selected in a bit mask when a player enters
 * this trigger. The mask holds one bit per AmbienceControllerIndex value. Setting the mask
 * rebuilds a comma-separated label of the selected controller names.
 */
using UnityEngine;

[System.Serializable]
public class AmbienceStopper : MonoBehaviour {

	[HideInInspector]
	public AmbienceControllerIndex controller;

	[SerializeField]
	public string displayLabel;

	[SerializeField]
	int _controllers;

	[SerializeField]
	bool usingControllers;

	/// <summary>
	/// On first read, unless the mask was set before, the single legacy controller field is merged
	/// into the mask; after that only the mask counts.
	/// </summary>
	public int controllers {
		get {
			if (!usingControllers) {
				usingControllers = true;
				// For example, a legacy controller value of 2 sets bit value 4, while any bits
				// already in the mask are kept.
				_controllers |= 1 << (int) this.controller;
			}
			return _controllers;
		}
		set {
			_controllers = value;
			usingControllers = true;

			// The label is rebuilt from scratch, so a mask of 0 leaves it empty.
			displayLabel = string.Empty;
			bool needsComma = false;
			var values = System.Enum.GetValues(typeof(AmbienceControllerIndex));
			var names = System.Enum.GetNames(typeof(AmbienceControllerIndex));
			for (int i = 0; i < values.Length && i < names.Length; i++) {
				var controllerIndex = (AmbienceControllerIndex) values.GetValue(i);
				var controllerName = names[i];
				// Bits are tested by enum value rather than list position, and names are appended
				// in GetValues order.
				if ((_controllers & 1 << (int) controllerIndex) != 0) {
					if (needsComma)
						displayLabel += ",";
					displayLabel += controllerName;
					needsComma = true;
				}
			}
		}
	}

	public float cancelFadeOutTime = 3.0f;
	public AmbienceStopperAction action;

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

	public void OnTriggerEnter(Collider other) {
		if (other.GetComponent<Player>()) {
			AmbiencePriority priority;
			// KillBoth sends the stop at Secondary priority; any other action sends it at Primary.
			if (this.action == AmbienceStopperAction.KillBoth)
				priority = AmbiencePriority.Secondary;
			else
				priority = AmbiencePriority.Primary;

			foreach (object controllerIndex in System.Enum.GetValues(typeof(AmbienceControllerIndex))) {
				// Reading controllers here may also merge the legacy single-controller field into
				// the mask.
				if (((1 << (int) controllerIndex) & this.controllers) != 0) {
					// The command carries an empty name, zero volume and zero fade-in and
					// duration; only cancelFadeOutTime comes from this component.
					var command = new AmbienceTriggerCommand();
					command.controllerIndex = (AmbienceControllerIndex) controllerIndex;
					command.name = string.Empty;
					command.volume = 0;
					command.priority = priority;
					command.fadeInTime = 0;
					command.cancelFadeOutTime = this.cancelFadeOutTime;
					command.duration = 0;
					command.onlyOnce = false;
					AmbienceController.Command(command);
				}
			}
		}
	}

	public void OnDrawGizmos() {
	}
}
