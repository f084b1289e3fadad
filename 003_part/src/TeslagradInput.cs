/*
 * Keeps the game's key-binding sets as static state and answers input queries against the active
 * one. There are two presets and a custom set loaded from SettingsConfig, and
 * ChangeControllerSetTo points activeKeyBindings at one of them. KeyBindings wraps an array, so
 * that copy shares its array with the chosen set, and later edits through activeKeyBindings change
 * that set too. GetKey reads a binding's primary slot, then its alternative slot, from either the
 * keyboard or a joystick axis.
 */
using UnityEngine;
using System;

[Serializable]
public class TeslagradInput { 
	
	
	#region static stuff
	#region variables 
	[NonSerialized]
	public static ControllerSet currentControllerSet;
	
	/// <summary>
	/// The preset bindings use WASD for movement and the arrow keys for suit and polarity. SuitPositive
	/// and SuitNegative stay None, which leaves the suit toggle off.
	/// </summary>
	[NonSerialized]
	public static readonly KeyBindings standardKeyBindings = new KeyBindings((int)KeyCode.A,
																			 (int)KeyCode.D,
																			 (int)KeyCode.W,
																			 (int)KeyCode.S,
																			 (int)KeyCode.Space,
																			 (int)KeyCode.UpArrow,
																			 (int)KeyCode.DownArrow,
																			 (int)KeyCode.RightArrow,
																			 (int)KeyCode.LeftArrow,
																			 (int)KeyCode.Escape,
																			 (int)KeyCode.Tab,
																			 (int)KeyCode.None, 
																			 (int)KeyCode.None);
													
													
													
	/// <summary>
	/// Swaps the standard preset's key groups: the arrow keys move, while W, S, D and A take blink,
	/// suit, positive and negative.
	/// </summary>
	[NonSerialized]
	public static readonly KeyBindings standardAltKeyBindings = new KeyBindings((int)KeyCode.LeftArrow,
																				(int)KeyCode.RightArrow,
																				(int)KeyCode.UpArrow,
																				(int)KeyCode.DownArrow,
																				(int)KeyCode.Space,
																				(int)KeyCode.W,
																				(int)KeyCode.S,
																				(int)KeyCode.D,
																				(int)KeyCode.A,
																				(int)KeyCode.Escape,
																				(int)KeyCode.Tab,
																				(int)KeyCode.None, 
																				(int)KeyCode.None);

	//we not gonna touch dat, but if you find a non inspector way to display this keyobject, you're welcome
	public KeyBindings activeControllerSet;
	
	/// <summary>
	/// The starting custom set is the standard keys plus PageDown and PageUp for SuitPositive and
	/// SuitNegative. Awake and ChangeControllerSetTo replace it with saved bindings.
	/// </summary>
	[NonSerialized]
	public static KeyBindings customKeyBindings = new KeyBindings((int)KeyCode.A,
																  (int)KeyCode.D,
																  (int)KeyCode.W,
																  (int)KeyCode.S,
																  (int)KeyCode.Space,
																  (int)KeyCode.UpArrow,
																  (int)KeyCode.DownArrow,
																  (int)KeyCode.RightArrow,
																  (int)KeyCode.LeftArrow,
																  (int)KeyCode.Escape,
																  (int)KeyCode.Tab,
																  (int)KeyCode.PageDown,
																  (int)KeyCode.PageUp);
																
	/// <summary>
	/// Starts as the standard preset and shares its array, so SetThisKey and UseSuitToggle write
	/// into standardKeyBindings until another set is chosen.
	/// </summary>
	[NonSerialized]
	public static KeyBindings activeKeyBindings = standardKeyBindings;
	#endregion
	#region config
	
	[NonSerialized]
	static TeslagradInput _config;
	
	public static TeslagradInput config {
		get {
			if (_config == null) _config = new TeslagradInput();
			
			return _config;
		}
	}
	
	public TeslagradInput() {
		activeControllerSet = standardKeyBindings;
	}
	
	/// <summary>
	/// The load callback restores currentControllerSet and customKeyBindings but leaves
	/// activeKeyBindings as it is. ChangeControllerSetTo is what switches the active set.
	/// </summary>
	public static void Awake() {
		
		SettingsConfig.Load((s) => {
		                    	currentControllerSet = s.controllerChoice;
		                    	customKeyBindings = new KeyBindings(s.customControls);
		                    });
		
	}
	#endregion
	
	
	
	/// <summary>
	/// The Custom case rebuilds its set from SettingsConfig.GetKeyBindings instead of reusing
	/// customKeyBindings. A value matching none of the three cases updates currentControllerSet but
	/// leaves activeKeyBindings unchanged.
	/// </summary>
	public static void ChangeControllerSetTo(ControllerSet cSet) {
		currentControllerSet = cSet;
		if (currentControllerSet == ControllerSet.Standard)
			activeKeyBindings = standardKeyBindings;
		else if (currentControllerSet == ControllerSet.StandardAlt)
			activeKeyBindings = standardAltKeyBindings;
		else if (currentControllerSet == ControllerSet.Custom) {
			var temp = SettingsConfig.GetKeyBindings();
			
			customKeyBindings = new KeyBindings(temp);
			
			activeKeyBindings = customKeyBindings;	
		}
	}
	
	/// <summary>
	/// Only reports the next set in the cycle Standard, StandardAlt, Custom, Standard. An unknown
	/// value yields the enum's zero value. Nothing changes until the result is passed to
	/// ChangeControllerSetTo.
	/// </summary>
	public static ControllerSet NextControllerSet() {
		
		return currentControllerSet == ControllerSet.Standard ? ControllerSet.StandardAlt :
			   currentControllerSet == ControllerSet.StandardAlt ? ControllerSet.Custom :
			   currentControllerSet == ControllerSet.Custom ? ControllerSet.Standard :
			   new ControllerSet();
	}
	
	/// <summary>
	/// Writes into whichever set activeKeyBindings shares its array with. Indices past the array
	/// are ignored by the indexer.
	/// </summary>
	public void SetThisKey(InputType func, int code) {
		activeKeyBindings[(int)func] = code;
	}
	
	/// <summary>
	/// Stores a copy of bindings as customKeyBindings without making it active.
	/// </summary>
	public void SetKeyBindings(int[] bindings) {
		customKeyBindings = new KeyBindings(bindings);
	}
	#region SuitToggle stuff
	/// <summary>
	/// Toggle mode means the active set binds Suit to some key. Both presets bind Suit, so they
	/// start in toggle mode.
	/// </summary>
	public static bool IsUsingSuitToggle() {
		return activeKeyBindings[(int)InputType.Suit] != (int)KeyCode.None;
	}
	
	/// <summary>
	/// Toggle mode binds the suit to DownArrow and clears SuitPositive. Otherwise SuitPositive and
	/// SuitNegative go to PageDown and PageUp. All alternatives are cleared in both cases.
	/// </summary>
	public static void UseSuitToggle(bool useToggle) {
		if (useToggle) {
			activeKeyBindings[(int)InputType.SuitPositive] = (int)KeyCode.None;
			// Index plus 14 is the alternative slot, the same offset that get_alternative_bindings
			// uses.
			activeKeyBindings[(int)InputType.SuitPositive + 14] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.SuitNegative] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.SuitNegative + 14] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.Suit] = (int)KeyCode.DownArrow;
			activeKeyBindings[(int)InputType.Suit + 14] = (int)KeyCode.None;
		}
		else {
			activeKeyBindings[(int)InputType.SuitPositive] = (int)KeyCode.PageDown;
			activeKeyBindings[(int)InputType.SuitPositive + 14] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.SuitNegative] = (int)KeyCode.PageUp;
			activeKeyBindings[(int)InputType.SuitNegative + 14] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.Suit] = (int)KeyCode.None;
			activeKeyBindings[(int)InputType.Suit + 14] = (int)KeyCode.None;
		}
		// With toggle mode off, Suit is now None, so this cancels any suit toggle on the player
		// controller.
		TurnOffSuitToggleIfNecessary();
	}
	
	public static void TurnOffSuitToggleIfNecessary() {
		if (activeKeyBindings[(int)InputType.Suit] == (int)KeyCode.None && PlayerInputController.controller) PlayerInputController.controller.CancelSuitTogggle();
	}
	#endregion
	#region input Stuff
	public static bool GetKey(InputType type) {
		return GetKey(type, false);
	}
	
	/// <summary>
	/// A primary lookup ORs in the alternative slot through one recursive call, which does not
	/// recurse again. Codes 7000 to 7049 are joystick axis directions; any other code is read as a
	/// KeyCode.
	/// </summary>
	public static bool GetKey(InputType type, bool typeIsAlternative) {
		bool b = false;
		int k;
		
		if (typeIsAlternative) k = activeKeyBindings.get_alternative_bindings((int)type);
		else k = activeKeyBindings[(int)type];
		
		if (k >= 7000 && k < 7050) b = DigitalInput(k);
		else b = Input.GetKey((KeyCode)k);
		
		return typeIsAlternative ? b : (b || GetKey(type, true));
	}
	
	/// <summary>
	/// Even codes need the raw axis above 0.4 and odd codes below -0.4. For example, 7004 is Joy2
	/// above 0.4 and 7005 is Joy2 below -0.4.
	/// </summary>
	private static bool DigitalInput(int axisNumber) {
		bool ascending = axisNumber%2 == 0;
		
		string axis = GetAxisName(axisNumber);
		
		float raw = Input.GetAxisRaw(axis);
		
		return ascending && raw > 0.4f ||
			   !ascending && raw < -0.4f;
	}
	#region for diagnostics and debugging
	/// <summary>
	/// Subtracts 7000 and halves offsets 0 to 19, so two codes share each axis name: 7000 and 7001
	/// give Joy0, and 7019 gives Joy9. Any other offset returns null.
	/// </summary>
	public static string GetAxisName(int number) {
		number -= 7000;
		var i = 0;
		while (i < 20) {
			int temp = i;
			i++;

			if (number == temp)
				return "Joy" + (temp/2);
		}
		return null;
	}
	#endregion
	#endregion
	#region joystick declaration
	[NonSerialized]
	public static string[] joysticks = {"Joy2", 
	                                    "Joy3", 
	                                    "Joy4",
	                                    "Joy5",
	                                    "Joy6",
	                                    "Joy7",
	                                    "Joy0",
	                                    "Joy1",
	                                    "Joy8",
	                                    "Joy9"};
	#endregion
	#endregion
}
