using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ambience sets by the name triggers and commands use, kept as two lists of the same length
/// so the asset can store them: keys[i] names sets[i].
/// </summary>
[Serializable]
public class AmbienceDatabase
{
	public List<string> keys = new List<string>();
	public List<AmbienceSet> sets = new List<AmbienceSet>();

	/// <summary>
	/// Throws KeyNotFoundException for a name that is not there.
	/// </summary>
	public AmbienceSet this[string name] {
		get {
			AmbienceSet set;
			if (!TryGetValue(name, out set))
				throw new KeyNotFoundException(name);
			return set;
		}
	}

	public bool TryGetValue(string name, out AmbienceSet set)
	{
		int index = keys.IndexOf(name);
		set = index >= 0 && index < sets.Count ? sets[index] : null;
		return set != null;
	}
}
