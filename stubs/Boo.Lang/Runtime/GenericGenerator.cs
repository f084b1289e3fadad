// Stand-in for Boo's runtime: Boo.Lang.GenericGenerator<T>, the base of the classes a Boo generator compiles to.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	/// <summary>
	/// A sequence whose items come from the enumerator the compiled subclass returns; each
	/// GetEnumerator starts the generator afresh.
	/// </summary>
	[Serializable]
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
