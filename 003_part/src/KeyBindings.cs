/*
 * Holds one integer key code per InputType value in a flat array. Alternative codes sit 14 slots
 * after the primary ones. Reads past the end of the array return 0 and writes there are ignored.
 * ToIntArray hands out a copy.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public struct KeyBindings {
	
	private int[] _bindings;
	
	public  KeyBindings(int mL, int mR, int mU, int mD, int ju, int bl, int su, int po, int ne, int me, int ma, int sP, int sN) {
		//bit nasty, converting shit to array, but whatever
		
		
		
		var numBindings = 	Enum.GetValues(typeof(InputType)).Length;
		
		_bindings = new int[numBindings];
		
		_bindings[(int)InputType.MoveLeft]         = mL;
		_bindings[(int)InputType.MoveRight]        = mR;
		_bindings[(int)InputType.MoveUp]           = mU;
		_bindings[(int)InputType.MoveDown]         = mD;
		_bindings[(int)InputType.Jump]             = ju;
		_bindings[(int)InputType.Blink]            = bl;
		_bindings[(int)InputType.Suit]             = su;
		_bindings[(int)InputType.Positive]         = po;
		_bindings[(int)InputType.Negative]         = ne;
		_bindings[(int)InputType.Menu]             = me;
		_bindings[(int)InputType.Map]              = ma;
		// SwitchScreens has no constructor argument and always starts as 0.
		_bindings[(int)InputType.SwitchScreens]    = 0;
		_bindings[(int)InputType.SuitPositive]     = sP;
		_bindings[(int)InputType.SuitNegative]     = sN;
		
		
		// The slots from MoveLeftAlt onward are zeroed, so a set built by this constructor has no
		// alternative keys.
		for (var i = (int)InputType.MoveLeftAlt; i < numBindings; i++)
			_bindings[i] = 0;
	}
	
	
	public  KeyBindings(int[] b) {
		_bindings = new int[Enum.GetValues(typeof(InputType)).Length];
		// b must not be longer than the InputType count. A shorter array leaves the remaining
		// slots at 0.
		for (var i = 0; i < b.Length; i++)
			_bindings[i] = b[i];
	}
	
	public int jump {
		get {
			return _bindings[(int)InputType.Jump];
		}
	}
	
	public int jumpAlt {
		get {
			return _bindings[(int)InputType.JumpAlt];
		}
	}
	
	public int menu {
		get {
			return _bindings[(int)InputType.Menu];
		}
	}
	
	[IndexerName("bindings")]
	public int this[int index] {
		get {
			if (index < _bindings.Length)
				return _bindings[index];
			else return 0;
		}
		
		set {
			if (index < _bindings.Length)
				_bindings[index] = value;
		}
	}
	
	
	//also a bit nasty, but faster and way more code readable than using the native 'this'.
	public int get_alternative_bindings(int index) {
		// The alternative slot is the primary index plus 14, so index 4 reads slot 18. If that
		// slot lies past the array, 0 is returned.
		if (index + 14 < _bindings.Length)
			return _bindings[index + 14];
		else return 0;
	}
	
	public void set_alternative_bindings(int index, int value) {
		if (index + 14 < _bindings.Length)
			_bindings[index + 14] = value;
	}
	
	public int[] ToIntArray() {
		// A clone is returned, so callers can change or store the result without altering this
		// binding set.
		return (int[])_bindings.Clone();
	}
	
	public int numBindings {
		get {
			return _bindings.Length;
		}
	}
	
}
