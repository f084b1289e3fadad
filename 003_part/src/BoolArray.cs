/*
 * Stores flags packed eight per byte in a serialized byte array, indexed by bit position. Reads
 * past the end return false, writes past the end grow the array with zero bytes first, and the
 * bytes round-trip as Base64 through ToString and AssignByString.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BoolArray
{
	[SerializeField]
	byte[] _data;

	public BoolArray ()
	{
		_data = new byte[0];
	}

	public bool this [int index] {
		get {
			// Index 11 maps to byte 1, bit 3; an index beyond the stored bytes reads as false and
			// does not grow the array.
			int arrayIndex = index / 8;
			if (arrayIndex >= _data.Length)
				return false;
			int bitMask = index % 8;
			return (_data [arrayIndex] & (1 << bitMask)) != 0;
		}
		set {
			int arrayIndex = index / 8;
			int bitMask = index % 8;
			if (_data == null)
				_data = new byte[arrayIndex + 1];
			else if (arrayIndex >= _data.Length)
				_data = (byte[])RuntimeServices.AddArrays (typeof (byte), _data, new byte[arrayIndex + 1 - _data.Length]);
			if (value)
				_data [arrayIndex] |= (byte)(1 << bitMask);
			else
				_data [arrayIndex] = (byte)(_data [arrayIndex] & ~(1 << bitMask));
		}
	}

	public int NumTrue ()
	{
		int sum = 0;
		for (int arrayIndex = 0, length = _data.Length; arrayIndex < length; arrayIndex++) {
			for (int bitMask = 0; bitMask < 8; bitMask++) {
				if ((_data [arrayIndex] & (1 << bitMask)) != 0)
					sum++;
			}
		}
		return sum;
	}

	public void Clear ()
	{
		_data = new byte[0];
	}

	public override string ToString ()
	{
		return Convert.ToBase64String (_data);
	}

	public void AssignByString (string s)
	{
		_data = Convert.FromBase64String (s);
	}
}
