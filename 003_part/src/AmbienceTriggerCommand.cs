/*
 * Serializable data for one ambience trigger, which AmbienceController.Command sends to the
 * controller at controllerIndex.
 */
using System;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class AmbienceTriggerCommand
{
	private AmbienceControllerIndex _controllerIndex;
	/// <summary>
	/// Starts at time 0 instead of the stored stop position.
	/// </summary>
	private bool _restart;
	private string _name;
	/// <summary>
	/// Zero turns the command into a stop request; otherwise this is the decibel target of the
	/// fade-in.
	/// </summary>
	private float _volume;
	private AmbiencePriority _priority;
	private int _audioPriority;
	private float _fadeInTime;
	/// <summary>
	/// Fade-out time used only by a secondary stop request.
	/// </summary>
	private float _cancelFadeOutTime;
	/// <summary>
	/// Zero means the whole clip for a primary track; otherwise the shorter of this and the clip
	/// length is used.
	/// </summary>
	private float _duration;
	/// <summary>
	/// When set, the name is blocked in the saved game once the track starts.
	/// </summary>
	private bool _onlyOnce;
	public AmbienceTriggerCommand()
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

	public bool restart {
		get {
			return _restart;
		}
		set {
			_restart = value;
		}
	}

	public string name {
		get {
			return _name;
		}
		set {
			_name = value;
		}
	}

	public float volume {
		get {
			return _volume;
		}
		set {
			_volume = value;
		}
	}

	public AmbiencePriority priority {
		get {
			return _priority;
		}
		set {
			_priority = value;
		}
	}

	public int audioPriority {
		get {
			return _audioPriority;
		}
		set {
			_audioPriority = value;
		}
	}

	public float fadeInTime {
		get {
			return _fadeInTime;
		}
		set {
			_fadeInTime = value;
		}
	}

	public float cancelFadeOutTime {
		get {
			return _cancelFadeOutTime;
		}
		set {
			_cancelFadeOutTime = value;
		}
	}

	public float duration {
		get {
			return _duration;
		}
		set {
			_duration = value;
		}
	}

	public bool onlyOnce {
		get {
			return _onlyOnce;
		}
		set {
			_onlyOnce = value;
		}
	}
}
