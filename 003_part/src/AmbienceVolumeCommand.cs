/*
 * Serializable data for AmbienceController.Command, which sets the primary or secondary channel
 * target to value on the controller at controllerIndex.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class AmbienceVolumeCommand
{
	private AmbienceControllerIndex _controllerIndex;
	private float _value;
	private AmbiencePriority _channel;
	public AmbienceVolumeCommand()
	{
	}

	public AmbienceControllerIndex controllerIndex {
		get {
			return _controllerIndex;
		}
		set {
			_controllerIndex = value;
		}
	}

	public float value {
		get {
			return _value;
		}
		set {
			_value = value;
		}
	}

	public AmbiencePriority channel {
		get {
			return _channel;
		}
		set {
			_channel = value;
		}
	}
}
